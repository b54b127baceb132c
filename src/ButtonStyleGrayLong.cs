/*
 * Styles its button grey using the btn_disabled sprite and a near-black shadow. Widths are fixed
 * at 250 for the background and 230 for the label, while height, depth and font size come from
 * BigButtonsUtilConstants.
 */
using UnityEngine;

/// <summary>
/// With ExecuteInEditMode, the grey style is applied in the editor too.
/// </summary>
[ExecuteInEditMode]
public class ButtonStyleGrayLong : MonoBehaviour {
	
	private const string buttonSpriteName = "btn_disabled";
	private Color labelEffectColor = new Color32 (25, 25, 25, 255);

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
				// At 230, the label is 20 narrower than the 250 background, so the text stays
				// inside the sprite.
				label.width = 230;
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
		// All tint states are white, so the grey sprite is shown unchanged in every state.
		if (GetComponent<UIButton>() != null) {
			UIButton btn = GetComponent<UIButton> ();
			btn.defaultColor = Color.white;
			btn.hover = Color.white;
			btn.pressed = Color.white;
			btn.disabledColor = Color.white;
		}
		
		Transform background = transform.FindChild ("Background");
		if (background != null) {
			UISprite sprite = background.GetComponent<UISprite> ();
			if (sprite != null) {
				sprite.transform.localPosition = new Vector3(0, 0, 0);
				// The width is fixed at 250 rather than the shared constant, while height and
				// depth still follow BigButtonsUtilConstants.
				sprite.width = 250;
				sprite.height = BigButtonsUtilConstants.buttonHeight;
				sprite.spriteName = buttonSpriteName;
				sprite.depth = BigButtonsUtilConstants.buttonDepth;
			}
		} 
	}

}
