/*
 * Gives its button the blue look, with all sizes, depths and the font size taken from
 * BigButtonsUtilConstants. A change to those constants therefore restyles every button that uses
 * them.
 */
using UnityEngine;

/// <summary>
/// With ExecuteInEditMode, Start also runs in the editor, so the style appears in the scene view.
/// </summary>
[ExecuteInEditMode]
public class ButtonStyleBlueBig : MonoBehaviour {
	
	private const string buttonSpriteName = "btn_blue";
	private Color labelEffectColor = new Color32 (12, 87, 92, 255);

	// Use this for initialization
	void Start () {
		InitStyle ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void InitStyle()
	{
		InitButtonStyle ();
		InitLabelStyle ();
	}

	public void InitLabelStyle()
	{
		Transform labelTransform = transform.FindChild ("Label");
		if (labelTransform != null) {
			UILabel label = labelTransform.GetComponent<UILabel> ();
			if (label != null) {
				// Label depth comes from the shared constants, so it must stay above the button
				// depth for the text to draw over the background.
				label.width = BigButtonsUtilConstants.labelWidth;
				label.height = BigButtonsUtilConstants.labelHeight;
				label.depth = BigButtonsUtilConstants.labelDepth;
				label.effectStyle = UILabel.Effect.Shadow;
				label.effectDistance = new Vector2 (1f, 3f);
				label.fontSize = BigButtonsUtilConstants.labelFontSize;
				label.effectColor = labelEffectColor;
				label.transform.localPosition = new Vector3 (0, 6, 0);
			}
		}
	}
	
	public void InitButtonStyle()
	{
		// White for every state leaves the btn_blue art untinted in all button states.
		if (GetComponent<UIButton>() != null) {
			UIButton btn = GetComponent<UIButton> ();
			btn.defaultColor = Color.white;
			btn.hover = Color.white;
			btn.pressed = Color.white;
			btn.disabledColor = Color.white;
		}
		
		Transform background = transform.FindChild ("Background");
		// A missing Background child or UISprite is skipped; the sprite is recentred at the
		// origin.
		if (background != null) {
			UISprite sprite = background.GetComponent<UISprite> ();
			if (sprite != null) {
				sprite.transform.localPosition = new Vector3(0, 0, 0);
				sprite.width = BigButtonsUtilConstants.buttonWidth;
				sprite.height = BigButtonsUtilConstants.buttonHeight;
				sprite.spriteName = buttonSpriteName;
				sprite.depth = BigButtonsUtilConstants.buttonDepth;
			}
		} 
	}
}
