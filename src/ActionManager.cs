using System;
using System.Collections.Generic;
using UnityEngine;
using data;
using item;
using manager;
using util;

/// <summary>
/// Applies the player's currency, experience and card changes to the profile and keeps what is
/// still to be sent: GameScene's cage sync sends the sending* amounts and the speed-up feathers,
/// then ResetSyncRequestParams zeroes them.
/// </summary>
public class ActionManager
{
	public enum Actions
	{
		ACTION_ADD_COIN,
		ACTION_ADD_COIN_BY_CAGE,
		ACTION_ADD_FEATHER,
		ACTION_ADD_FOOD,
		ACTION_ADD_BONE,
		ACTION_ADD_EXP,
		ACTION_ADD_CARD,
		ACTION_GET_PURCHASED_COIN,
		ACTION_GET_PURCHASAED_FEATHER,
		ACTION_GET_PURCHASED_OFFER_COIN,
		ACTION_GET_PURCHASED_OFFER_FEATHER,
		ACTION_GET_REWARDED_FEATHER,
		ACTION_BUY_OFFER,
		ACTION_BUY_ITEM,
		ACTION_BUY_THEME,
		ACTION_CREATE_CLAN,
		ACTION_SKIP_GOAL,
		ACTION_INSTANT_GROW,
		ACTION_BREED_CLAIM,
		ACTION_BASKET_CLAIM,
		ACTION_SELL_BIRD,
		ACTION_SELL_ITEM,
		ACTION_CHEST,
		ACTION_LOVE,
		ACTION_FEED,
		ACTION_CLAIM_PEARL
	}

	private static ActionManager instance;

	public int sendingMoney;
	public int sendingFeather;
	public long sendingExp;
	public int sendingFood;
	public int sendingBone;
	// id -> count still to be sent
	public Dictionary<int, int> sendingCardDataList = new Dictionary<int, int>();
	public Dictionary<int, int> sendingTokenDataList = new Dictionary<int, int>();

	// Feathers spent on speed-ups are sent under these names and the server takes them off, so
	// they are not added to sendingFeather.
	public int instantGrowFeather;
	public int breedSpeedUpFeather;
	public int eggHatchFeather;
	public int rouletteSpin;

	// Set while a reward counter is on screen; CoinPrefab clears both when it is done.
	public bool isAnimating;
	public float tweenDelay;

	private const float COUNTER_DELAY = 0.3f;

	private ActionManager()
	{
	}

	public static ActionManager getInstanse()
	{
		if (instance == null)
		{
			instance = new ActionManager();
		}
		return instance;
	}

	public static void ClearInstance()
	{
		instance = null;
	}

	/// <summary>
	/// param is the amount, or the object the action needs (see each case). With animate, an
	/// action on a scene object shows its rewards rising from that object.
	/// </summary>
	public void DoAction(Actions action, object param = null, bool animate = true)
	{
		UserData userData = DataManager.GetInstanse().userData;
		ConfigData config = userData.configData;
		bool friendCage = Global.currentViewMode == Global.ViewMode.viewModeFriend;
		Transform from = (animate && param is GameObject) ? ((GameObject)param).transform : null;

		switch (action)
		{
		case Actions.ACTION_ADD_COIN:
			AddCoin(Convert.ToInt32(param));
			break;
		case Actions.ACTION_ADD_COIN_BY_CAGE:
			// Coins of another room: CageCell has set HttpClientManager.userCageId to it, so that
			// room is synced at once with them.
			AddCoin(Convert.ToInt32(param));
			GameScene.instance.CallSyncCageById(HttpClientManager.getInstance().userCageId);
			break;
		case Actions.ACTION_ADD_FEATHER:
		case Actions.ACTION_GET_REWARDED_FEATHER:
			AddFeather(Convert.ToInt32(param));
			break;
		case Actions.ACTION_ADD_FOOD:
			AddFood(Convert.ToInt32(param));
			break;
		case Actions.ACTION_ADD_BONE:
			AddBone(Convert.ToInt32(param));
			break;
		case Actions.ACTION_ADD_EXP:
			AddExp(Convert.ToInt64(param));
			break;
		case Actions.ACTION_ADD_CARD:
			// A negative count takes cards away.
			CardData card = (CardData)param;
			userData.UpdateUserCard(card);
			int cardCount;
			sendingCardDataList.TryGetValue(card.id, out cardCount);
			sendingCardDataList[card.id] = cardCount + card.count;
			break;
		case Actions.ACTION_GET_PURCHASED_COIN:
			// param is the package index; each package is [amount, price, old price].
			AddCoin((int)config.paymentPackagesCoins[int.Parse(param.ToString())][0]);
			break;
		case Actions.ACTION_GET_PURCHASAED_FEATHER:
			AddFeather((int)config.paymentPackagesFeathers[int.Parse(param.ToString())][0]);
			break;
		case Actions.ACTION_GET_PURCHASED_OFFER_COIN:
			AddCoin(int.Parse(SpecialOfferManager.GetInstance().currOfferData.rewardData.CoinAmount));
			break;
		case Actions.ACTION_GET_PURCHASED_OFFER_FEATHER:
			AddFeather(int.Parse(SpecialOfferManager.GetInstance().currOfferData.rewardData.FeatherAmount));
			break;
		case Actions.ACTION_BUY_OFFER:
		case Actions.ACTION_SKIP_GOAL:
			AddFeather(-Convert.ToInt32(param));
			break;
		case Actions.ACTION_CREATE_CLAN:
			AddCoin(-config.createClanCoins);
			break;
		case Actions.ACTION_BUY_ITEM:
			// BuyItem and BuyTheme are sent unfree, so the server charges them: only the local
			// balance changes here.
			ItemData boughtItem = (ItemData)param;
			if (boughtItem.buyPriceFeather == 0)
			{
				userData.coin -= boughtItem.price;
			}
			else
			{
				userData.feather -= boughtItem.buyPriceFeather;
			}
			break;
		case Actions.ACTION_BUY_THEME:
			ShopItemData theme = (ShopItemData)param;
			if (theme.Price > 0)
			{
				userData.coin -= theme.SalePrice;
			}
			else
			{
				userData.feather -= theme.SalePrice;
			}
			break;
		case Actions.ACTION_INSTANT_GROW:
			// The caller has already added the price to instantGrowFeather, eggHatchFeather or
			// breedSpeedUpFeather.
			userData.feather -= Convert.ToInt32(param);
			break;
		case Actions.ACTION_BREED_CLAIM:
			userData.feather -= Convert.ToInt32(param);
			breedSpeedUpFeather += Convert.ToInt32(param);
			break;
		case Actions.ACTION_BASKET_CLAIM:
			userData.feather -= Convert.ToInt32(param);
			eggHatchFeather += Convert.ToInt32(param);
			break;
		case Actions.ACTION_SELL_BIRD:
			// The sell reward is granted by the caller through RewardManager.
			BirdData soldBird = (BirdData)param;
			AddExp(soldBird.sellExp);
			AnalyticsManager.instance.LogCreatureSellEvent(soldBird);
			break;
		case Actions.ACTION_SELL_ITEM:
			ItemData soldItem = param is GameObject ? ((GameObject)param).GetComponent<ItemController>().itemData : (ItemData)param;
			AddCoin(soldItem.sellPriceCoins, from);
			AddFeather(soldItem.sellPriceFeather, from);
			break;
		case Actions.ACTION_CHEST:
			if (friendCage)
			{
				AddCoin(config.friendChestMoney, from);
				AddExp(config.friendChestExp);
			}
			else
			{
				AddCoin(config.chestMoney, from);
				AddFeather(config.chestFeather, from);
				AddExp(config.chestExp);
			}
			break;
		case Actions.ACTION_LOVE:
			AddCoin(friendCage ? config.happyMoneyFriend : config.happyMoney, from);
			AddExp(friendCage ? config.happyExpFriend : config.happyExp);
			break;
		case Actions.ACTION_FEED:
			// A feeder has worked out its refill price and exp; food given by hand earns the
			// hunger reward.
			FeederItem feeder = param is GameObject ? ((GameObject)param).GetComponent<FeederItem>() : null;
			if (feeder != null)
			{
				AddCoin(-feeder.interactionMoney, from);
				AddExp(feeder.interactionExp);
			}
			else
			{
				AddCoin(config.hungerMoney, from);
				AddExp(config.hungerExp);
			}
			break;
		case Actions.ACTION_CLAIM_PEARL:
			AddFeather(config.oysterClaimFeather, from);
			break;
		}

		if (GameScene.instance != null)
		{
			GameScene.instance.UpdateSceneUIView();
		}
	}

	private void AddCoin(int amount, Transform from = null)
	{
		DataManager.GetInstanse().userData.coin += amount;
		sendingMoney += amount;
		ShowCounter(amount, from, CoinPrefab.Type.Coin);
	}

	private void AddFeather(int amount, Transform from = null)
	{
		DataManager.GetInstanse().userData.feather += amount;
		sendingFeather += amount;
		ShowCounter(amount, from, CoinPrefab.Type.Diamond);
	}

	private void AddFood(int amount)
	{
		DataManager.GetInstanse().userData.food += amount;
		sendingFood += amount;
		if (amount < 0)
		{
			GoalManager.getInstance().SpendFood(amount);
		}
	}

	private void AddBone(int amount)
	{
		DataManager.GetInstanse().userData.bone += amount;
		sendingBone += amount;
		if (amount < 0)
		{
			GoalManager.getInstance().SpendBone(amount);
		}
	}

	/// <summary>
	/// leveling[level] is the experience the next level needs; the level stops one below the
	/// table's end, so leveling[level] stays readable.
	/// </summary>
	private void AddExp(long amount)
	{
		UserData userData = DataManager.GetInstanse().userData;
		userData.experience += amount;
		sendingExp += amount;
		int[] leveling = userData.configData.leveling;
		bool levelUp = false;
		while (userData.level + 1 < leveling.Length && userData.experience >= leveling[userData.level])
		{
			userData.LevelUp();
			AnalyticsManager.instance.LogUserLevelUp();
			levelUp = true;
		}
		if (levelUp)
		{
			DialogManager.GetInstance().ShowLevelUpDialog(StringsConstants.levelUpTitle, StringsConstants.levelUpDesc,
				userData.level.ToString(), StringsConstants.ok, new EventDelegate.Callback(DialogManager.GetInstance().HideLevelUp));
		}
	}

	/// <summary>
	/// A counter shown while another is still on screen waits tweenDelay, so they rise one after
	/// the other.
	/// </summary>
	private void ShowCounter(int amount, Transform from, CoinPrefab.Type type)
	{
		if (from != null && amount != 0)
		{
			Util.AnimateMoney(amount, false, from, false, 0, isAnimating, type);
			isAnimating = true;
			tweenDelay += COUNTER_DELAY;
		}
	}
}
