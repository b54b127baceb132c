/*
 * Restyles a button with the "btn_red" sprite and takes every size, depth and font size from
 * BigButtonsUtilConstants. Start runs InitStyle, in the editor too through ExecuteInEditMode,
 * which styles the "Background" child and then the "Label" child. Each step leaves things as they
 * are when its child or component is absent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ButtonStyleRedBig : MonoBehaviour
{
	/// <summary>
	/// Public and static, so other code can read the sprite name and shadow colour without an
	/// instance; a Color cannot be const, so readonly is used.
	/// </summary>
	public static readonly string buttonSpriteName = "btn_red";

	public static readonly Color labelEffectColor = new Color32 ( 92, 12, 18, 255 );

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
		Transform labelTransform = transform.FindChild ( "Label" );
		if ( labelTransform != null )
		{
			UILabel label = labelTransform.GetComponent <UILabel> ();
			if ( label != null )
			{
				label.width = BigButtonsUtilConstants.labelWidth;
				label.height = BigButtonsUtilConstants.labelHeight;
				// The label stays in front only while labelDepth is greater than buttonDepth.
				label.depth = BigButtonsUtilConstants.labelDepth;
				label.effectStyle = UILabel.Effect.Shadow;
				label.effectDistance = new Vector2 ( 1.0f, 3.0f );
				label.fontSize = BigButtonsUtilConstants.labelFontSize;
				label.effectColor = labelEffectColor;
				// The label is lifted 6 units above the background, which is centred below.
				label.transform.localPosition = new Vector3 ( 0.0f , 6.0f, 0.0f );
		    }
		}
	}

	public void InitButtonStyle ()
	{
		if ( GetComponent <UIButton> () != null )
		{
			UIButton button = GetComponent <UIButton> ();
			// White for every state keeps the tint constant as the button changes state.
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
				sprite.width = BigButtonsUtilConstants.buttonWidth;
				sprite.height = BigButtonsUtilConstants.buttonHeight;
				sprite.spriteName = buttonSpriteName;
				sprite.depth = BigButtonsUtilConstants.buttonDepth;
			}
		}
	}
}
