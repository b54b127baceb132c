/*
 * Shows a shop dialog with four feather packages and, when an ad is available, a video row that
 * grants feathers for watching it. Show picks the layout, fills the labels from the user's config
 * data through InitFeatherBuy and SetFeatherStrikedText, and wires each row's buy button to the
 * purchaser. Package i reads feather_skus[i] and paymentPackagesFeathers[i], whose entries 0, 1
 * and 2 are shown as the feather count, the price and the discount-label price. Show sets
 * gameScene, which Hide and WatchVideo use, and disables shop touches, which Hide turns back on.
 */
using data;
using UnityEngine;
using util;
using DG.Tweening;
using manager;
using Firebase.Analytics;

public class BuyFeathersDialog : Dialog
{
	public UILabel row1FeatherLabel;
	public UILabel row2FeatherLabel;
	public UILabel row3FeatherLabel;
	public UILabel row4FeatherLabel;

	public UILabel row1ForLabel;
	public UILabel row2ForLabel;
	public UILabel row3ForLabel;
	public UILabel row4ForLabel;

	public UILabel row1BuyLabel;
	public UILabel row2BuyLabel;
	public UILabel row3BuyLabel;
	public UILabel row4BuyLabel;

	public UILabel row1DollarSighLabel;
	public UILabel row2DollarSighLabel;
	public UILabel row3DollarSighLabel;
	public UILabel row4DollarSighLabel;

	public UILabel row1DiscountSighLabel;
	public UILabel row2DiscountSighLabel;
	public UILabel row3DiscountSighLabel;
	public UILabel row4DiscountSighLabel;

	public UISprite strikedSprite1;
	public UISprite strikedSprite2;
	public UISprite strikedSprite3;
	public UISprite strikedSprite4;

	public UISprite badge;
	public UISprite newBadge;
	public UIButton row1BuyBtn;
	public UIButton row2BuyBtn;
	public UIButton row3BuyBtn;
	public UIButton row4BuyBtn;
	public UIButton closeBtn;
	public UISprite bg;
	public UISprite newBg;
	public UILabel title;
	public UILabel hiddenTitle;
	public GameObject rowsContainer;
	public GameObject bgTransform;
	public GameObject newBgTransform;

	public GameObject videoRow;
	public UILabel videoFeatherLabel;

	/// <summary>
	/// Sprite names for the discount badge; SetDiscountBadge picks one by the configured
	/// percentage.
	/// </summary>
	string discount20 = "discount_20";
	string discount30 = "discount_30";
	string discount40 = "discount_40";
	string discount50 = "discount_50";

    public override void InitDialogMode()
    {
		dialogModes.Add (MODE_TYPE_FORCE_SHOW);
    }

	public override void Show()
	{

		// The layout depends on ad availability at show time: with an ad, the old background and
		// the video row appear and the rows move to bgTransform's position; without one, the rows
		// sit at newBgTransform's position and the video row is hidden.
		if (AdvertManager.GetInstance().AdExists())
		{
			newBg.gameObject.SetActive(false);
			bg.gameObject.SetActive(true);
			videoRow.gameObject.SetActive(true);
			rowsContainer.transform.position = bgTransform.transform.position;
			videoFeatherLabel.text = DataManager.GetInstanse().userData.configData.adRewardFeathers.ToString();
		}
		else
		{
			newBg.gameObject.SetActive(true);
			bg.gameObject.SetActive(false);
			videoRow.gameObject.SetActive(false);
			rowsContainer.transform.position = newBgTransform.transform.position;
		}

		EventDelegate.Add (closeBtn.onClick, delegate() {
			Hide();
		});

		// Cached here because Hide and WatchVideo reach the game scene through this field.
		gameScene = GameScene.instance;

        InitFeatherBuy();

		// Each row closes the dialog first, then sets the static Purchaser product ID and dollar
		// price before BuyNonConsumable runs; row N uses index N-1 in both feather_skus and
		// paymentPackagesFeathers, so each list needs at least four entries.
		EventDelegate.Add(row1BuyBtn.onClick, delegate() {
			Hide();
			Purchaser.kProductIDNonConsumable = DataManager.GetInstanse().userData.configData.feather_skus[0];
			Purchaser.dollarPrice = DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[0][1];
			Purchaser.GetInstance().BuyNonConsumable();
		});

		EventDelegate.Add(row2BuyBtn.onClick, delegate() {
			Hide();
			Purchaser.kProductIDNonConsumable = DataManager.GetInstanse().userData.configData.feather_skus[1];
			Purchaser.dollarPrice = DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[1][1];
			Purchaser.GetInstance().BuyNonConsumable();
		});

		EventDelegate.Add(row3BuyBtn.onClick, delegate() {
			Hide();
			Purchaser.kProductIDNonConsumable = DataManager.GetInstanse().userData.configData.feather_skus[2];
			Purchaser.dollarPrice = DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[2][1];
			Purchaser.GetInstance().BuyNonConsumable();
		});

		EventDelegate.Add(row4BuyBtn.onClick, delegate() {
			Hide();
			Purchaser.kProductIDNonConsumable = DataManager.GetInstanse().userData.configData.feather_skus[3];
			Purchaser.dollarPrice = DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[3][1];
			Purchaser.GetInstance().BuyNonConsumable();
		});

		// UI touches go to this dialog, while the shop underneath stops taking touches until Hide.
		gameScene.GetComponent<InputController>().EnableUITouches();
		gameScene.ShopDialogScript.DisableShopTouches();


		title.text = StringsConstants.BUY_DIAMONDS;
		hiddenTitle.text = StringsConstants.BUY_DIAMONDS;

		row1ForLabel.text = StringsConstants.FOR;
		row2ForLabel.text = StringsConstants.FOR;
		row3ForLabel.text = StringsConstants.FOR;
		row4ForLabel.text = StringsConstants.FOR;

		row1BuyLabel.text = StringsConstants.BUY;
		row2BuyLabel.text = StringsConstants.BUY;
		row3BuyLabel.text = StringsConstants.BUY;
		row4BuyLabel.text = StringsConstants.BUY;

		base.Show();
    }

	public void WatchVideo()
	{
		// Availability is checked again at tap time rather than taken from Show's layout choice;
		// with no ad, only a toast appears.
		if (AdvertManager.GetInstance().AdExists())
		{
			// The reward runs inside the ad callback: it adds adRewardFeathers through
			// ActionManager and plays the coin animation for the same amount, but only when Show
			// has set gameScene.
			AdvertManager.GetInstance().ShowAd(delegate () {
				ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_FEATHER, DataManager.GetInstanse().userData.configData.adRewardFeathers, false);
				if (gameScene != null)
				{
					Util.AnimateMoney(DataManager.GetInstanse().userData.configData.adRewardFeathers, false, null, true, -15, false, CoinPrefab.Type.Diamond);
				}
			});
		} else
		{
			Util.ShowToastMassage(StringsConstants.NO_VIDEO_AVAILABLE, Color.white, UtilConstants.TOAST_TIME);
		}
	}

    /// <summary>
    /// Each row's feather count comes from entry 0 and its price, prefixed with "$", from entry 1;
    /// for example, a package [500, 5, 10] shows "500" and "$5". The config flags then decide the
    /// discount display.
    /// </summary>
    public void InitFeatherBuy()
    {
		row1FeatherLabel.text = DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[0][0].ToString();
		row2FeatherLabel.text = DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[1][0].ToString();
		row3FeatherLabel.text = DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[2][0].ToString();
		row4FeatherLabel.text = DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[3][0].ToString();

		row1DollarSighLabel.text = "$" + DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[0][1].ToString();
		row2DollarSighLabel.text = "$" + DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[1][1].ToString();
		row3DollarSighLabel.text = "$" + DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[2][1].ToString();
		row4DollarSighLabel.text = "$" + DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[3][1].ToString();

		SetFeatherStrikedText(DataManager.GetInstanse().userData.configData.showDiscountOnFeatherPackages, DataManager.GetInstanse().userData.configData.showDiscountBadge);
    }

    /// <summary>
    /// With the discount flag on, the strike sprites and discount labels appear, each label showing
    /// "$" plus entry 2 of its package, and a badge sprite is chosen only when showDiscoutBadge is
    /// also set. With the flag off, the strike sprites and both badges are hidden.
    /// </summary>
    public void SetFeatherStrikedText(bool isDiscountOnFeatherPackages, bool showDiscoutBadge)
    {
		if (isDiscountOnFeatherPackages)
		{
			strikedSprite1.gameObject.SetActive(true);
			strikedSprite2.gameObject.SetActive(true);
			strikedSprite3.gameObject.SetActive(true);
			strikedSprite4.gameObject.SetActive(true);

			row1DiscountSighLabel.gameObject.SetActive(true);
			row2DiscountSighLabel.gameObject.SetActive(true);
			row3DiscountSighLabel.gameObject.SetActive(true);
			row4DiscountSighLabel.gameObject.SetActive(true); 
			row1DiscountSighLabel.text = "$" + DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[0][2].ToString();
			row2DiscountSighLabel.text = "$" + DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[1][2].ToString();
			row3DiscountSighLabel.text = "$" + DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[2][2].ToString();
			row4DiscountSighLabel.text = "$" + DataManager.GetInstanse().userData.configData.paymentPackagesFeathers[3][2].ToString();
			if(showDiscoutBadge){
				SetDiscountBadge(DataManager.GetInstanse().userData.configData.discountBadgeValue);
			}
		}
		else
		{
			strikedSprite1.gameObject.SetActive(false);
			strikedSprite2.gameObject.SetActive(false);
			strikedSprite3.gameObject.SetActive(false); 
			strikedSprite4.gameObject.SetActive(false);
			badge.gameObject.SetActive(false);
			newBadge.gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// Values 20, 30, 40 and 50 set the matching sprite on both badges, and any other value hides
    /// both. Setting a sprite name does not activate a badge, so its visibility stays as it was. A
    /// configured discountBadgeValue of 0 also hides the main badge, and newBadge is hidden on
    /// every call, whatever the value.
    /// </summary>
    public void SetDiscountBadge(int badgeValue)
    {
		if (badgeValue == 20)
		{
			badge.spriteName = discount20;
			newBadge.spriteName = discount20;
		} else if (badgeValue == 30)
		{
			badge.spriteName = discount30;
			newBadge.spriteName = discount30;
		} else if (badgeValue == 40)
		{
			badge.spriteName = discount40;
			newBadge.spriteName = discount40;
		} else if (badgeValue == 50)
		{
			badge.spriteName = discount50;
			newBadge.spriteName = discount50;
		} else
		{
			badge.gameObject.SetActive(false);
			newBadge.gameObject.SetActive(false);
		}
		if (DataManager.GetInstanse().userData.configData.discountBadgeValue == 0)
		{
			badge.gameObject.SetActive(false);
		}
		newBadge.gameObject.SetActive(false);
    }

	/// <summary>
	/// Shop touches, turned off in Show, come back on before the base class hides the dialog.
	/// </summary>
	public override void Hide()
	{
		gameScene.ShopDialogScript.EnableShopTouches();
		base.Hide();
	}

}
