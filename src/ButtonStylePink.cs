/*
 * Gives a button a fixed look using the "btn_pink" sprite, with the same sizes, depths, offsets
 * and font size as ButtonStyleGreen. Start calls InitStyle, and in edit mode too through
 * ExecuteInEditMode. InitStyle styles the background and then the label. These two steps are
 * independent, and each one returns without error when its child or component is absent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ButtonStylePink : MonoBehaviour
{
	private const int buttonWidth = 150;
	private const int buttonHeight = 60;
	/// <summary>
	/// Depth 19 for the sprite and 20 for the label put the text in front of the background.
	/// </summary>
	private const int buttonDepth = 19;

	private const int labelDepth = 20;
	private const int labelWidth = 140;
	private const int labelHeight = 46;
	private const int labelFontSize = 36;

	private const string buttonSpriteName = "btn_pink";

	private Color labelEffectColor = new Color32 ( 92, 12, 18, 255 );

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
		// The lookup finds only a direct child with the exact name "Label".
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
				// Raises the text 6 units above the centre, where the background sprite sits.
				label.transform.localPosition = new Vector3 ( 0.0f , 6.0f, 0.0f );
		    }
		}
	}

	public void InitButtonStyle ()
	{
		if ( GetComponent <UIButton> () != null )
		{
			UIButton button = GetComponent <UIButton> ();
			// Using white for every state means the tint does not change with hover, press or
			// disable.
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
