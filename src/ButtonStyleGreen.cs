/*
 * Gives a button a fixed look by resizing and restyling its background sprite and its text label.
 * Start calls InitStyle, and ExecuteInEditMode makes that happen in the editor as well, so the
 * look shows while editing. InitStyle styles the background first and then the label; the two
 * steps touch different objects, and each step skips without error any child or component it
 * cannot find.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ButtonStyleGreen : MonoBehaviour
{
	private const int buttonWidth = 150;
	private const int buttonHeight = 60;
	/// <summary>
	/// Background depth 19 is one below the label's 20, so the text draws on top of the sprite.
	/// </summary>
	private const int buttonDepth = 19;

	private const int labelDepth = 20;
	private const int labelWidth = 140;
	private const int labelHeight = 46;
	private const int labelFontSize = 36;

	private const string buttonSpriteName = "btn_green";

	private Color labelEffectColor = new Color32 ( 12, 92, 24, 255 );

	// Use this for initialization
	void Start ()
	{
		InitStyle ();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void InitStyle ()
	{
		InitButtonStyle (); 
		InitLabelStyle ();
	}

	public void InitLabelStyle ()
	{
		// Only a direct child named exactly "Label" is looked up.
		Transform labelTransform = transform.FindChild ( "Label" );
		if ( labelTransform != null )
		{
			UILabel label = labelTransform.GetComponent <UILabel> ();
			if ( label != null )
			{
				label.width = labelWidth;
				label.height = labelHeight;
				label.depth = labelDepth;
				label.effectStyle = UILabel.Effect.Shadow;
				label.effectDistance = new Vector2 ( 1.0f, 3.0f );
				label.fontSize = labelFontSize;
				label.effectColor = labelEffectColor;
				// The label sits 6 units above the button centre, while the background is placed
				// at the centre.
				label.transform.localPosition = new Vector3 ( 0.0f , 6.0f, 0.0f );
		    }
		}
	}

	public void InitButtonStyle ()
	{
		// White in every state keeps the button's tint the same when it is hovered, pressed or
		// disabled.
		if ( GetComponent <UIButton> () != null )
		{
			UIButton button = GetComponent <UIButton> ();
			button.defaultColor = Color.white;
			button.hover = Color.white;
			button.pressed = Color.white;
			button.disabledColor = Color.white;
		}

		Transform backGroundTransform = transform.FindChild ( "Background" );
		if ( backGroundTransform != null )
		{
			UISprite sprite = backGroundTransform.GetComponent <UISprite> ();
			if ( sprite != null )
			{
				sprite.transform.localPosition = new Vector3 ( 0.0f, 0.0f, 0.0f );
				sprite.width = buttonWidth;
				sprite.height = buttonHeight;
				sprite.spriteName = buttonSpriteName;
				sprite.depth = buttonDepth;
			}
		}
	}
}
