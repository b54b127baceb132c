/*
 * Holds size and depth constants for big buttons. Label values derive from the button ones: width
 * 200-16=184, height 70-18=52, depth 19+1=20, one above the button.
 */
using UnityEngine;

public class BigButtonsUtilConstants : MonoBehaviour {

	public static readonly int buttonWidth = 200;
	public static readonly int buttonHeight = 70;
	public static readonly int buttonDepth = 19;
	public static readonly int labelDepth = buttonDepth + 1;
	public static readonly int labelWidth = buttonWidth - 16;
	public static readonly int labelHeight = buttonHeight - 18;
	public static readonly int labelFontSize = 40;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
