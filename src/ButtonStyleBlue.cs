/*
 * Forces a standard blue look onto its button, both in the editor and at runtime. The child named
 * Background gets the btn_blue sprite at 150 by 60, and the child named Label gets a 36-point font
 * with a dark teal shadow.
 */
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Start run in the editor too, so the style is applied as soon as the
/// component loads in a scene.
/// </summary>
[ExecuteInEditMode]
public class ButtonStyleBlue : MonoBehaviour {
	private const int buttonWidth = 150;
	private const int buttonHeight = 60;
	private const int buttonDepth = 19;

	/// <summary>
	/// Label depth 20 sits above background depth 19, so the text draws over the sprite.
	/// </summary>
	private const int labelDepth = 20;
	private const int labelWidth = 140;
	private const int labelHeight = 46;
	private const int labelFontSize = 36;
	private Color labelEffectColor = new Color32 (12, 87, 92, 255);

	private const string buttonSpriteName = "btn_blue";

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
		


		// A missing Label child or UILabel is skipped. The label is raised 6 units above the
		// sprite's centre.
		Transform labelTransform = transform.FindChild ("Label");
		if (labelTransform != null) {
			UILabel label = labelTransform.GetComponent<UILabel> ();
			if (label != null) {
				label.width = labelWidth;
				label.height = labelHeight;
				label.depth = labelDepth;
				label.effectStyle = UILabel.Effect.Shadow;
				label.effectDistance = new Vector2(1f, 3f);
				label.fontSize = labelFontSize;
				label.effectColor = labelEffectColor;
				label.transform.localPosition = new Vector3(0,6,0);
			}
				
		}

	}

	public void InitButtonStyle()
	{
		// All four tint states are white, so the sprite shows its own colours whether idle,
		// hovered, pressed or disabled.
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
				sprite.width = buttonWidth;
				sprite.height = buttonHeight;
				sprite.spriteName = buttonSpriteName;
				sprite.depth = buttonDepth;
			}
		} 


	}

}
