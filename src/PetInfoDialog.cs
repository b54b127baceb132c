/*
 * Shows a bird's ten trait values as text and places the dialog next to the info button that
 * opened it. Depending on which side of the screen the button is on, the dialog swaps which arrow
 * and which close button are shown. Show refreshes the gameScene reference before use.
 */
using UnityEngine;
using data;
using manager;
using util;

public class PetInfoDialog : Dialog {
	
	public UISprite bg;
	public UILabel tail;
	public UILabel tall;
	public UILabel longTxt;
	public UILabel mouth;
	public UILabel ears;
	public UILabel eyes;
	public UILabel nose;
	public UILabel curvytail;
	public UILabel hairy;
	public UILabel pattern;
	public UISprite rightArrow;
	public UISprite leftArrow;
	
	public UIButton leftClose;
	public UIButton rightClose;
	
	// Use this for initialization
	void Start () {
	}
	
	public override void Show()
	{
		base.Show();
		gameScene = GameScene.instance;
	}
	
	public override void Hide()
	{
		base.Hide();
	}
	
	public void Init (ShopBirdData itmDataBird,UIButton infoBtn)
	{
		
		// Each trait in shopBirdDataProperties is shown through its ToString, with no formatting.
		tail.text = itmDataBird.shopBirdDataProperties.Tail.ToString();
		tall.text = itmDataBird.shopBirdDataProperties.Tall.ToString();
		longTxt.text = itmDataBird.shopBirdDataProperties.Long.ToString();
		mouth.text = itmDataBird.shopBirdDataProperties.Mouth.ToString();
		ears.text = itmDataBird.shopBirdDataProperties.Ears.ToString();
		eyes.text = itmDataBird.shopBirdDataProperties.Eyes.ToString();
		nose.text = itmDataBird.shopBirdDataProperties.Nose.ToString();
		curvytail.text = itmDataBird.shopBirdDataProperties.Curvytail.ToString();
		hairy.text = itmDataBird.shopBirdDataProperties.Hairy.ToString();
		pattern.text = itmDataBird.shopBirdDataProperties.Pattern.ToString();
	
		// Positioning runs after the labels are filled, so it uses the button that was passed in.
		SetDialogPosition(infoBtn);
	}
	
	public void SetDialogPosition(UIButton infoBtn)
	{
		gameScene = GameScene.instance;
		
		float buttonX = infoBtn.gameObject.transform.position.x;
		float buttonY = infoBtn.gameObject.transform.position.y;
		float buttonZ = infoBtn.gameObject.transform.position.z;
		
		// The button's world position is turned into a UI-camera screen point.
		// Util.GetWorldPositionOnPlane then converts that point, and the result is compared
		// against 0 to pick a side.
		Vector2 screenPos = (Vector2)InputController.GetInstance().uiCamera.WorldToScreenPoint(new Vector3(buttonX, buttonY, buttonZ));
		
		screenPos = Util.GetWorldPositionOnPlane(screenPos, 0f);
		
		// The button is on the negative-x side, so the dialog sits to its right. For example, -2
		// becomes -1.2, and the dialog also moves 0.8 down; the left arrow and right close button
		// are shown.
		if (screenPos.x < 0)
		{
			screenPos =new Vector2(screenPos.x + 0.8f, screenPos.y - 0.8f );
			rightArrow.gameObject.SetActive(false);
			leftArrow.gameObject.SetActive(true);
			leftClose.gameObject.SetActive(false);
			rightClose.gameObject.SetActive(true);
			
		}
		else{
			// Otherwise the dialog moves 6 units left and keeps its height; the right arrow and
			// left close button are shown.
			screenPos = new Vector2(screenPos.x + -6f, screenPos.y );
			rightArrow.gameObject.SetActive(true);
			leftArrow.gameObject.SetActive(false);
			leftClose.gameObject.SetActive(true);
			rightClose.gameObject.SetActive(false);

		}
		screenPos = new Vector2(screenPos.x, screenPos.y);
		
		// The point goes through the main camera to the screen and back through the UI camera,
		// giving a position in UI space.
		Vector2 screenPos2 = (Vector2)Camera.main.WorldToScreenPoint(screenPos);
		
		Vector2 worldPos = (Vector2)InputController.GetInstance().uiCamera.ScreenToWorldPoint(screenPos2);
		
		// Moves the dialog referenced by gameScene.petInfoDialog, not necessarily this component.
		gameScene.petInfoDialog.transform.position = worldPos;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
