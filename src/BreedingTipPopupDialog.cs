/*
 * A small popup placed next to a gene button. It shows either the two parent pairs that breed a
 * gene or a collected notice, and it flips its background to the side where it fits.
 */
using UnityEngine;

public class BreedingTipPopupDialog : Dialog
{

	public GameObject BreedingTipContainer;
	public GameObject BredContainer;

	public UILabel breedingTipTitle;
	public UILabel bredTitle;
	public UILabel orLabel;

	public UISprite breedingTipBg;
	public UISprite breedingTipCollectedBg;
	public UISprite geneTopLeftImage;
	public UISprite geneTopRightImage;
	public UISprite geneBottomLeftImage;
	public UISprite geneBottomRightImage;

	/// <summary>
	/// Nothing in this class assigns it, so it stays 0 and the popup keeps the button's z.
	/// </summary>
	private float dialogPositionZ;
	private                                     float dialogPositionX = -0.22f;
	private float dialogPositionLeftX = 0.22f;
	private float dialogPositionY = 0.25f;

	private void Start()
	{
		
	}

	public void Show()
	{		
		base.Show();
	}

	public void Init(GameObject btnPos, int geneID, bool isCollectMode)
	{
		breedingTipTitle.text = StringsConstants.BREEDING_TIP;
		bredTitle.text = StringsConstants.COLLECTED;
		orLabel.text = StringsConstants.OR;

		// Exactly one of the two containers is active.
		if (isCollectMode) {
			BredContainer.SetActive(true);
			BreedingTipContainer.SetActive(false);
		} else {
			BredContainer.SetActive(false);
			BreedingTipContainer.SetActive(true);
		}
			

		// The four sprites are the first two parent pairs that util.Util.GetParentGenes returns
		// for geneID, named gene_<id>.
		geneTopLeftImage.spriteName = "gene_" + util.Util.GetParentGenes(geneID.ToString())[0].fathergeneID;
		geneTopRightImage.spriteName = "gene_" + util.Util.GetParentGenes(geneID.ToString())[0].mothergeneID;
		geneBottomLeftImage.spriteName = "gene_" + util.Util.GetParentGenes(geneID.ToString())[1].fathergeneID;
		geneBottomRightImage.spriteName = "gene_" + util.Util.GetParentGenes(geneID.ToString())[1].mothergeneID;

		Vector3 position;

		var btnPosX = btnPos.transform.position.x;
		var btnPosY = btnPos.transform.position.y;
		var btnPosZ = btnPos.transform.position.z;

		// The button is projected through the UI camera to screen space and back onto the plane at
		// 0, to find which side of x = 0 it lies on.
		Vector2 btnPosInUI = InputController.GetInstance().uiCamera.WorldToScreenPoint(new Vector3(btnPosX, btnPosY, btnPosZ));
		var btnPosWorldToPlane = util.Util.GetWorldPositionOnPlane(btnPosInUI, 0.00F);

		// On the negative side the popup sits 0.22 to the left of the button, unflipped. Otherwise
		// it sits 0.22 to the right with both backgrounds flipped; for example, a button at (1, 0,
		// 0) gives (1.22, 0.25, 0). Both cases add 0.25 to y.
		if (btnPosWorldToPlane.x < 0) {
			breedingTipBg.flip = UIBasicSprite.Flip.Nothing;
			breedingTipCollectedBg.flip = UIBasicSprite.Flip.Nothing;
			position = new Vector3 (btnPos.transform.position.x + dialogPositionX, btnPos.transform.position.y + dialogPositionY, btnPos.transform.position.z + dialogPositionZ);
		} else {
			breedingTipBg.flip = UIBasicSprite.Flip.Horizontally;
			breedingTipCollectedBg.flip = UIBasicSprite.Flip.Horizontally;
			position = new Vector3 (btnPos.transform.position.x + dialogPositionLeftX, btnPos.transform.position.y + dialogPositionY, btnPos.transform.position.z + dialogPositionZ);
		}

		// This positions the instance held in gameScene.breedingTipPopupDialog.
		gameScene.breedingTipPopupDialog.transform.position =  position;

		if(gameScene != null)
			gameScene.ShopDialogScript.ClearFlingerListScaleTween();
	}

	public override void InitDialogMode()
	{
		dialogModes.Add(MODE_TYPE_SUB_DIALOG);
	}

	private void Update()
	{

	}

}
