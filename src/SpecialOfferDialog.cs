/*
 * Shows the current special offer from SpecialOfferManager and grants its rewards once it is
 * bought. Show clears any old reward rows, caches the offer's reward data and has InitWidgets fill
 * in the labels, the percent-off text and one reward row for each reward field that is not "0".
 * BuyOffer handles only feather-priced offers: it either reports a short balance or runs the buy
 * action and calls PurchaseCompleted. PurchaseCompleted reads the rows built by InitWidgets, so
 * rewards are granted only for rows that were shown. Coins and feathers are granted through
 * ActionManager actions, themes through a BuyTheme request and creatures through BuyBirdAsync.
 * After that the offer's end date is sent to the server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using manager;
using data;
using loader;
using util;

public class SpecialOfferDialog : Dialog
{
	public UILabel title;
	public UILabel description;
	public UILabel priceDiscount;
	public UILabel price;
	public UILabel percent;
	/// <summary>
	/// Gives two lines, for example "25%" over "OFF".
	/// </summary>
	public static readonly string percentStr = "{0}%\nOFF";
	public UISprite priceFeatherSprite;
	public UISprite priceDiscountFeatherSprite;

	public GameObject table;

	private UITable offerTable;

	private SpecialRewardIIem specialRewardIIem;
	public GameObject specialRewardItemPrefab;

	private OfferRewardData rewardData;

	/// <summary>
	/// Rows are added in the order coin, feather, theme, creature, and PurchaseCompleted grants
	/// rewards in that order.
	/// </summary>
	IList<SpecialRewardIIem> specialRewardIIemList = new List<SpecialRewardIIem>();
	IList<GameObject> offerItemList = new List<GameObject>();

	public override void InitDialogMode()
	{
		dialogModes.Add(MODE_TYPE_FORCE_SHOW);
	}
	
	public override void Show()
	{
		base.Show ();
		if (gameScene == null) 
		{
			gameScene = GameScene.instance;
		}
		// Clearing first stops rows from an earlier Show from piling up under the table.
		ClearOfferView();

		rewardData = manager.SpecialOfferManager.GetInstance ().currOfferData.rewardData;
		InitWidgets ();
	}

	public void InitWidgets()
	{
		offerTable = table.GetComponent<UITable> ();
		title.text = manager.SpecialOfferManager.GetInstance ().currOfferData.Name;
		description.text = manager.SpecialOfferManager.GetInstance ().currOfferData.Description;
		priceDiscount.text = rewardData.DiscountPrice;
		price.text = rewardData.Price;

		// Prices come as strings, and float.Parse throws if one is not numeric.
		float feather = float.Parse (rewardData.Price);
		float discountFeather = float.Parse (rewardData.DiscountPrice);

		// The percent is truncated toward zero. For a price of 80 and a discount price of 60, 100
		// × 20 / 80 = 25, shown as "25%\nOFF". For 3 and 2 it gives 33.
		percent.text = string.Format (percentStr, (((int)(100.0f * (feather - discountFeather) / (feather)))));

		if (rewardData.isFeatherCurrency) {
			priceFeatherSprite.gameObject.SetActive(true);
			priceDiscountFeatherSprite.gameObject.SetActive(true);
			// Puts the icon just right of the centred label: half the label width plus 3/8 of the
			// icon width, in integer arithmetic. For a label 60 wide and an icon 32 wide, x = 30 +
			// 12 = 42.
			priceFeatherSprite.transform.localPosition = new Vector3( price.width/2 + (priceFeatherSprite.width*3)/8, priceFeatherSprite.transform.localPosition.y);
			priceDiscountFeatherSprite.transform.localPosition = new Vector3( priceDiscount.width/2 + (priceDiscountFeatherSprite.width*3)/8, priceDiscountFeatherSprite.transform.localPosition.y);
		}
		else
		{
			priceFeatherSprite.gameObject.SetActive(false);
			priceDiscountFeatherSprite.gameObject.SetActive(false);

			// Offers not priced in feathers show the amount followed by '$' and no icon.
			priceDiscount.text = priceDiscount.text+ '$';
			price.text = price.text + '$';
		}

		SpecialRewardIIem item;
		// Each reward field is a string, and only the exact text "0" means the reward is absent.
		if (!rewardData.CoinAmount.Equals ("0")) 
		{
			item = NGUITools.AddChild (table.gameObject, specialRewardItemPrefab).GetComponent<SpecialRewardIIem> ();
			item.Init(rewardData, OfferRewardData.RewardType.type_coin);
			specialRewardIIemList.Add(item);
		}

		if (!rewardData.FeatherAmount.Equals ("0")) 
		{
			item = NGUITools.AddChild (table.gameObject, specialRewardItemPrefab).GetComponent<SpecialRewardIIem> ();
			item.Init (rewardData, OfferRewardData.RewardType.type_feather);
			specialRewardIIemList.Add (item);
		}

		if (!rewardData.ThemeId.Equals ("0")) 
		{
			item = NGUITools.AddChild (table.gameObject, specialRewardItemPrefab).GetComponent<SpecialRewardIIem> ();
			item.Init (rewardData, OfferRewardData.RewardType.type_theme);
			specialRewardIIemList.Add (item);
		}


		if (!rewardData.CreatureId.Equals ("0")) 
		{
			item = NGUITools.AddChild (table.gameObject, specialRewardItemPrefab).GetComponent<SpecialRewardIIem> ();
			item.Init (rewardData, OfferRewardData.RewardType.type_creature);
			specialRewardIIemList.Add (item);
		}

		// Needs at least one row. Only the last row hides its plus marker, so the markers sit
		// between rows.
		specialRewardIIemList [specialRewardIIemList.Count-1].HidePlus ();

		// Lays out the newly added children inside the table.
		offerTable.Reposition ();
	}

	public void ClearOfferView()
	{
		// Removes the first child until none are left. This relies on NGUITools.Destroy detaching
		// the child at once, because Unity destroys objects only at the end of the frame.
		while (table.gameObject.transform.childCount > 0)
		{
			NGUITools.Destroy(table.gameObject.transform.GetChild(0).gameObject);
		}

		specialRewardIIemList.Clear ();
	}

	public override void Hide()
	{
		base.Hide ();
	}

	public void BuyOffer()
	{

		if (rewardData.isFeatherCurrency) 
		{
			// The balance is compared with the discounted price, not the full price.
			if (DataManager.GetInstanse().userData.feather < int.Parse(rewardData.DiscountPrice)) 
			{
				// When payments are disabled a toast is shown; otherwise the feather purchase
				// dialog opens. Nothing is bought in either case.
				if(DataManager.GetInstanse().userData.configData.disablePayment)
				{
					Util.ShowToastMassage(StringsConstants.HAVE_NOT_MONEY, Color.white, UtilConstants.TOAST_TIME);
				}
				else
				{
					DialogManager.GetInstance().ShowBuyFeatherDialog ();
				}
			}
			else
			{
				// The buy action is charged the discounted price before any reward is granted.
				ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_BUY_OFFER, int.Parse(rewardData.DiscountPrice), false);
				PurchaseCompleted();
			}
		}
		else
		{

		}
	}

	public void PurchaseCompleted()
	{
		Hide ();

		for (int i = 0; i < specialRewardIIemList.Count; i++) 
		{
			if (specialRewardIIemList[i].rewardType == OfferRewardData.RewardType.type_coin)
			{
				ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_GET_PURCHASED_OFFER_COIN, null, false);
			}
			else if (specialRewardIIemList[i].rewardType == OfferRewardData.RewardType.type_feather) 
			{
				ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_GET_PURCHASED_OFFER_FEATHER, null, false);
			}
			else if (specialRewardIIemList[i].rewardType == OfferRewardData.RewardType.type_theme) 
			{
				AddTheme(specialRewardIIemList[i].rewardData.ThemeId);
			}
			else if (specialRewardIIemList[i].rewardType == OfferRewardData.RewardType.type_creature)
			{
				AddCreature(specialRewardIIemList[i].rewardData.CreatureId);
			}
		}

		// The request object has no callbacks attached, so the result of this call is not handled
		// here.
		HttpClientManager.getInstance ().SetOfferEndDate (manager.SpecialOfferManager.GetInstance ().currOfferData.UserOfferId, new HttpClientManager.RequestObject ());
		gameScene.offerBuyComplete ();
	}
	public void AddCreature(String birdId)
	{
		// Random.Range with ints excludes the upper bound, so gender is 0 or 1, and 0 selects the
		// female name list.
		int gender = UnityEngine.Random.Range (0, 2);
		string[] names = gender == 0 ? UtilConstants.FEMALE_PARROT_NAMES : UtilConstants.MALE_PARROT_NAMES;
		int nameInt = UnityEngine.Random.Range (0, names.Length);
		string birdName = names [nameInt];

		// The loading screen is hidden only in the success callback.
		DialogManager.GetInstance ().ShowLoadingScreen ();

		
		HttpClientManager.RequestObject BuyBirdRequest = new HttpClientManager.RequestObject ();
		BuyBirdRequest.onSuccess += delegate(object response) {
			
			// The response is handled on the main thread before the dialogs and inventory are
			// touched.
			gameScene.RunOnMainThread(new GlobalScene.Runnable(() => {
				IDictionary data = (IDictionary)response;
				BirdData newBirdData = new BirdData((IDictionary)data[("parrot")]);
	            // Reports four goal events for the new bird, then adds it to the inventory.
	            manager.GoalManager.getInstance().HandleGoal(10, newBirdData.price, int.Parse(newBirdData.specie), string.Empty);
	            manager.GoalManager.getInstance().HandleGoal(1, newBirdData.price, int.Parse(newBirdData.birdId), string.Empty);
				manager.GoalManager.getInstance().HandleGoal(70, newBirdData.price, newBirdData.rarityID, string.Empty);
				manager.GoalManager.getInstance().HandleGoal(39, newBirdData.price, int.Parse(newBirdData.birdId), string.Empty);

				manager.DialogManager.GetInstance().HideLoadingScreen();

				manager.InventoryManager.GetInstance ().addCreatureDataToInventory (newBirdData);
			}));
		};
		
		Dictionary<int, string>.Enumerator items = ShopDataManager.GetInstance().behaviours.GetEnumerator();
		List<int> behavioursList = new List<int>();
		
		while(items.MoveNext())
		{
			behavioursList.Add(items.Current.Key);
		}
		
		// If the shop has no behaviours, behaviour 1 is used; otherwise a random existing
		// behaviour key is chosen.
		int randomBehaviour = 1;
		if (behavioursList.Count > 0) 
		{
			randomBehaviour = behavioursList[UnityEngine.Random.Range(0, behavioursList.Count)];
		}
		
		// The bird goes to the user's first cage, so at least one cage must exist.
		HttpClientManager.getInstance().BuyBirdAsync(DataManager.GetInstanse().userData.id, birdId, birdName, gender, BirdData.teenage, randomBehaviour, Global.sizeString, 
		                                             Global.animQualityString, 1, 0, DataManager.GetInstanse().userData.cages[0].userCageId, BuyBirdRequest);
	}

	public void AddTheme(String themeId)
	{
		// Skips the request when the theme is already the current theme.
		if (!DataManager.GetInstanse ().userData.currentTheme.Equals (themeId)) 
		{
			HttpClientManager.RequestObject UnlockItemRequest = new HttpClientManager.RequestObject ();
			UnlockItemRequest.onSuccess += delegate(object response) {

				if(ShopDataManager.GetInstance().themesModel != null)
				{
					// On success, every shop theme entry with a matching ItemId is marked as owned
					// and stored back in the list.
					for (int i=0;i<ShopDataManager.GetInstance().themesModel.Count; i++) 
					{
						ShopItemData item = (ShopItemData) ShopDataManager.GetInstance().themesModel[i];
						if(item.ItemId.Equals(themeId))
						{
							item.HasItem = true;
							ShopDataManager.GetInstance().themesModel[i] = item;
						}
					}
				}

			};
			UnlockItemRequest.onError += delegate(string errorMessage) {
				// Errors are shown on the main thread as a generic error dialog.
				gameScene.RunOnMainThread(new GlobalScene.Runnable(() => {
					DialogManager.GetInstance ().ShowSomethingWentWrong ();
				}));
			};
			
			HttpClientManager.getInstance().BuyTheme(themeId, "itemtype", Global.sizeString, true, UnlockItemRequest);
		}
	}
}
