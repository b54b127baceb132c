/*
 * Shows the details of one bird, either an owned BirdData or a ShopBirdData, as a force-shown
 * dialog. InitBirdInfoView stores the item in one of two fields and clears the other, then fills
 * the labels. It then sets the gene sprite, the two breeding-tip couples and the rarity colours,
 * and each of these reads whichever field is set, birdData first. The picture loads lazily:
 * InitImageLoad raises a flag, the next Update asks AssetManager for the image, and
 * ImgDownloadComplete assigns the texture only if the delivered file matches the current URL. Show
 * first hides any open breeding-tip popup.
 */
using System;
using util;
using data;
using manager;
using UnityEngine;
using loader;

public class BirdInfoDialog : Dialog
{
	public UILabel title;
	public UILabel breedingTipLabel;
	public UILabel dogGeneLabel;
	public UILabel dogSpecieLabel;
	public UILabel dogNameLabel;
	public UILabel rarity;
	public UILabel description;
	public UITexture petTexture;
	public UISprite nameBg;
	public UILabel name;
	public UISprite geneImage;
	public UISprite tipFirstCoupleLeft;
	public UISprite tipFirstCoupleRight;
	public UISprite tipSecondCoupleLeft;
	public UISprite tipSecondCoupleRight;
	public UISprite BgDynamic;
	public UISprite dynamicSmallRoundBg;
	public UILabel orLabel;

	public Color commonColor;
	public Color uncommonColor;
	public Color epicColor;
	public Color legendaryColor;
	public Color rareColor;

	public Color TitleCommonColor;
	public Color TitleUncommonColor;
	public Color TitleEpicColor;
	public Color TitleLegendaryColor;
	public Color TitleRareColor;

	/// <summary>
	/// Set by InitImageLoad and cleared by the next Update once the request is sent, so each init
	/// asks for the image once.
	/// </summary>
	private bool downloadImage;
	/// <summary>
	/// Copy of Url taken at request time; ImgDownloadComplete matches delivered paths against its
	/// last segment.
	/// </summary>
	private string downloadImageUrl;
	/// <summary>
	/// After InitBirdInfoView at most one of these two is non-null, and the setters below test
	/// birdData first.
	/// </summary>
	private BirdData birdData;
	private ShopBirdData shopBirdData;
	private string Url;
	private string Path;

	private void Start()
	{
	}

	public override void Show()
	{
		HideBreedingTipDialogIfExists();
		base.Show();
	}

	public override void InitDialogMode()
	{
		// Adds the force-show mode to the base Dialog's mode list.
		dialogModes.Add(MODE_TYPE_FORCE_SHOW);
	}

	public void InitBirdInfoView(FlingerItemData flingerItemData)
	{
		// The shop type is tested first, so an item that matches both types takes this branch. If
		// the item is neither type, the fields and labels keep the values from the previous call.
		if (flingerItemData is ShopBirdData) {
			var birdData = flingerItemData as ShopBirdData;
			this.shopBirdData = birdData;
			this.birdData = null;
			// Url and Path must be set before InitImageLoad runs, because it copies Url for the
			// download check.
			this.Url = this.shopBirdData.Url;
			this.Path = this.shopBirdData.Path;

			description.text = this.shopBirdData.description;
			dogGeneLabel.text = birdData.geneName;
			dogSpecieLabel.text = birdData.specieName;
			dogNameLabel.text = birdData.Title;

			name.text = birdData.specieName;
			title.text = birdData.Title.ToUpper();

		} else if (flingerItemData is BirdData) {
			var birdData = (BirdData)flingerItemData;
			this.birdData = birdData;
			this.shopBirdData = null;
			this.Url = this.birdData.Url;
			this.Path = this.birdData.Path;
		
			description.text = this.birdData.description;
			dogGeneLabel.text = birdData.geneName;
			dogSpecieLabel.text = birdData.specieName;
			dogNameLabel.text = birdData.title;
			name.text = birdData.specieName;
			title.text = birdData.title.ToUpper();

		}


		orLabel.text = StringsConstants.OR;
		breedingTipLabel.text = StringsConstants.BREEDING_TIP;
		// These three setters read birdData or shopBirdData, so they must run after the branch
		// above has chosen one.
		SetGeneImage();

		SetBreedingTip();
		SetWidgetsColorsAndDataByRarityId();

		InitImageLoad();
		// gameScene is assigned in HideBreedingTipDialogIfExists, which Show runs; the null check
		// guards a call made before that.
		if(gameScene != null)
			gameScene.ShopDialogScript.ClearFlingerListScaleTween();
	}

	public void HideBreedingTipDialogIfExists()
	{
		// Also refreshes the shared gameScene field that InitBirdInfoView uses later.
		gameScene = GameScene.instance;

		if(gameScene.breedingTipPopupDialog != null) {
			DialogManager.GetInstance().HideBreedingTipDialog();
		}	
	}

	public void SetBreedingTip()
	{
		int myGeneId = 0;
		int[] parentGenes = new int[2];
		if(birdData != null)
		{
			parentGenes [0] = birdData.fatherGeneId;
			parentGenes [1] = birdData.motherGeneId;
			myGeneId = birdData.geneId;
		}
		else if(shopBirdData != null)
		{
			parentGenes [0] = shopBirdData.fatherGeneId;
			parentGenes [1] = shopBirdData.motherGeneId;
			myGeneId = shopBirdData.geneId;
		}

		// Both tip couples are the first two parent pairs that util.Util.GetParentGenes returns
		// for this bird's own gene. For example, a first pair of 3 and 4 gives the sprites gene_3
		// and gene_4.
		tipFirstCoupleLeft.spriteName = "gene_" + util.Util.GetParentGenes(myGeneId.ToString())[0].fathergeneID;
		tipFirstCoupleRight.spriteName = "gene_" + util.Util.GetParentGenes(myGeneId.ToString())[0].mothergeneID;
		tipSecondCoupleLeft.spriteName = "gene_" + util.Util.GetParentGenes(myGeneId.ToString())[1].fathergeneID;
		tipSecondCoupleRight.spriteName = "gene_" + util.Util.GetParentGenes(myGeneId.ToString())[1].mothergeneID;
	}

	public void InitImageLoad()
	{
		downloadImage = true;
		downloadImageUrl = this.Url;
		// Clearing the texture keeps the previous bird's picture from showing while the new one
		// loads.
		if (petTexture != null) {
			petTexture.mainTexture = null;
		}
	}

	public void ImgDownloadComplete(string path)
	{
		string imgFilename = null;
		string filename = null;

		if (downloadImageUrl != null && path != null) {
			// Only the last path segment is compared, slash included: x/y/bird.png and
			// cache/bird.png both give /bird.png. A callback for an earlier bird that arrives
			// after the dialog was reinitialized fails this match and is ignored.
			imgFilename = downloadImageUrl.Substring(downloadImageUrl.LastIndexOf("/"));
			filename = path.Substring(path.LastIndexOf("/"));
		}

		if (imgFilename == null || filename == null || (!imgFilename.Equals(filename))) {
			return;
		}

		// If the texture field is unassigned, this falls back to a UITexture on the dialog's own
		// object and gives up if there is none.
		if (petTexture == null && this != null) {
			petTexture = GetComponent<UITexture> ();
			if (petTexture == null) {
				return;
			}
		}

		// The texture is looked up in DataLoader's textures under the delivered path.
		petTexture.mainTexture = DataLoader.getInstance ().textures [path];
	}

	public void SetWidgetsColorsAndDataByRarityId()
	{
		// Ids 1 to 5 map to common, uncommon, rare, epic and legendary. The default 0, used when
		// no data is set, and any other value leave the colours and rarity text as they were.
		int rarityID =0;
		if(birdData != null)
		{
			rarityID = birdData.rarityID;
		}
		else if(shopBirdData != null)
		{
			rarityID = shopBirdData.RarityId;
		}

		if (rarityID == 1) {
			BgDynamic.color = commonColor;
			dynamicSmallRoundBg.color = commonColor;
			nameBg.color = commonColor;
			name.color = TitleCommonColor;
			rarity.text = StringsConstants.RARITY_COMMON;
		} else if (rarityID == 2) {
			BgDynamic.color = uncommonColor;
			dynamicSmallRoundBg.color = uncommonColor;
			nameBg.color = uncommonColor;
			name.color = TitleUncommonColor;
			rarity.text = StringsConstants.RARITY_UNCOMMON;
		} 
		// Ids 3 to 5 use separate ifs, but one id can match only one test, so at most one block
		// runs.
		if (rarityID == 3) {
			BgDynamic.color = rareColor;
			dynamicSmallRoundBg.color = rareColor;
			nameBg.color = rareColor;
			name.color = TitleRareColor;
			rarity.text = StringsConstants.RARITY_RARE;
		} 
		if (rarityID == 4) {
			BgDynamic.color = epicColor;
			dynamicSmallRoundBg.color = epicColor;
			nameBg.color = epicColor;
			name.color = TitleEpicColor;
			rarity.text = StringsConstants.RARITY_EPIC;
		} 
		if (rarityID == 5) {
			BgDynamic.color = legendaryColor;
			dynamicSmallRoundBg.color = legendaryColor;
			nameBg.color = legendaryColor;
			name.color = TitleLegendaryColor;
			rarity.text = StringsConstants.RARITY_LEGENDARY;
		}

	}

	public void SetGeneImage()
	{
		// Sprite names follow gene_<id>, so gene 12 gives gene_12. With neither field set, the
		// sprite is left unchanged.
		if(birdData!=null)
		{
			geneImage.spriteName = "gene_" + birdData.geneId;
		}
		else if(shopBirdData!=null)
		{
			geneImage.spriteName = "gene_" + shopBirdData.geneId;
		}
	}

	private void Update()
	{
		// The request goes out from Update, the frame after InitImageLoad, and the flag is cleared
		// so it is sent once. It passes Url, which equals downloadImageUrl at that point.
		if (downloadImage) {
			var assetManager = AssetManager.GetInstance();
			assetManager.LoadImage(Url, Path,new AssetManager.DownloadCompleted(ImgDownloadComplete));
			downloadImage = false;
		}
	}
}
