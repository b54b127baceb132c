/*
 * Applies the same blue styling as ButtonStyleBlueBig, with sizes taken from
 * BigButtonsUtilConstants and a dark teal shadow. Its children are found by the names Label and
 * Background.
 */
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes the style apply in the editor as well as at runtime.
/// </summary>
[ExecuteInEditMode]
public class ButtonStyleBlueLong : MonoBehaviour {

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
				// The label is found by the child name Label and left alone if it or its UILabel
				// is missing. It is raised 6 units with a 1 by 3 shadow offset.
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
		// Every tint state is white, so the sprite keeps its own colours when hovered, pressed or
		// disabled.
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
				// The size and depth come from the shared constants, so this button resizes with
				// the other big button styles.
				sprite.width = BigButtonsUtilConstants.buttonWidth;
				sprite.height = BigButtonsUtilConstants.buttonHeight;
				sprite.spriteName = buttonSpriteName;
				sprite.depth = BigButtonsUtilConstants.buttonDepth;
			}
		} 
	}

}
