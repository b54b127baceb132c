/*
 * Turns reward records into changes to the player's state. Coin, diamond, food, bone, exp and card
 * rewards go to ActionManager actions, and chest rewards go to ChestManager. Creature and item
 * rewards become HTTP purchase requests, and their success callbacks update the inventory on the
 * main thread. AddAllRewards applies a list in order, refreshes the scene UI after each reward and
 * requests one cage sync at the end. Helpers rescale cage-cleaning rewards, move rewards of one
 * type into a separate list, replay rewards saved in preferences, and serialize a list into a JSON
 * object keyed by position.
 */
using data;
using manager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardManager
{
	public static readonly string TYPE_COIN = "coin";

	public static readonly string TYPE_DIAMOND = "diamond";

	public static readonly string TYPE_CARD = "card";

	public static readonly string TYPE_EXP = "exp";

	public static readonly string TYPE_CREATURE = "creature";

	public static readonly string TYPE_ITEM = "item";

	public static readonly string TYPE_CHEST = "chest";

	public static readonly string TYPE_FOOD = "food";

	public static readonly string TYPE_BONE = "bone";

	/// <summary>
	/// ProcessReweard replaces a reward id equal to this value with the caller's token id.
	/// </summary>
	public static readonly int SUPER_TOKEN_ID = -1;

	private static RewardManager instance;

	public IList<RewardData> rewardsListData = new List<RewardData>();

	public GameScene gameScene
	{
		get;
		set;
	}

	/// <summary>
	/// The scene is read only once, here. If GameScene.instance changes later, ClearInstance must
	/// be called so that the next GetInstance picks up the new scene.
	/// </summary>
	private RewardManager()
	{
		this.gameScene = GameScene.instance;
	}

	public static RewardManager GetInstance()
	{
		if (instance == null)
		{
			instance = new RewardManager();
		}
		return instance;
	}

	/// <summary>
	/// Matches the type string against the constants with Equals. A type that matches none of them
	/// changes nothing, but the scene UI is still refreshed. Coin, diamond, food, bone and exp
	/// rewards use only the count, while card, creature, item and chest rewards look up their id.
	/// </summary>
	private void AddReward(RewardData rewardData)
	{
		if (rewardData.type.Equals(RewardManager.TYPE_COIN))
		{
			ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_COIN, rewardData.valueObject.count, false);
		}
		else if (rewardData.type.Equals(RewardManager.TYPE_DIAMOND))
		{
			ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_FEATHER, rewardData.valueObject.count, false);
		}
		else if (rewardData.type.Equals(RewardManager.TYPE_FOOD))
		{
			ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_FOOD, rewardData.valueObject.count, false);
		}
		else if (rewardData.type.Equals(RewardManager.TYPE_BONE))
		{
			ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_BONE, rewardData.valueObject.count, false);
		}
		else if (rewardData.type.Equals(RewardManager.TYPE_CARD))
		{
			// The card from GetCardById is cloned before its count is overwritten, so the reward
			// count is set on the copy and not on the object that GetCardById returned.
			data.CardData card = manager.ShopDataManager.GetInstance().GetCardById(rewardData.valueObject.id).Clone();
			card.count = rewardData.valueObject.count;
			ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_CARD, card, false);
		}
		else if (rewardData.type.Equals(RewardManager.TYPE_EXP))
		{
			ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_EXP, rewardData.valueObject.count, false);
		}
		else if (rewardData.type.Equals(RewardManager.TYPE_CREATURE))
		{
			// Creature and item rewards only start network requests. Their effects arrive later in
			// callbacks, after this method has already refreshed the UI.
			this.AddCreature(rewardData.valueObject.id.ToString());
		}
		else if (rewardData.type.Equals(RewardManager.TYPE_ITEM))
		{
			this.AddItem(rewardData.valueObject.id.ToString());
		}
		else if (rewardData.type.Equals(RewardManager.TYPE_CHEST))
		{
			ChestData chest = manager.ChestManager.GetInstance().GetChestDataById(rewardData.valueObject.id);
			manager.ChestManager.GetInstance().AddChest(chest, 1, rewardData.valueObject.count);
		}
		this.gameScene.UpdateSceneUIView();
	}

	/// <summary>
	/// Wraps a single reward in a list so it takes the same path, including the cage sync.
	/// </summary>
	public void AddAllRewards(RewardData reward)
	{
		List<RewardData> rewards = new List<RewardData>();
		rewards.Add(reward);
		this.AddAllRewards(rewards);
	}

	public void AddAllRewards(List<RewardData> rewards)
	{
		for (int i = 0; i < rewards.Count; i++)
		{
			this.AddReward(rewards[i]);
		}
		// Runs once per call, after every reward has been applied, even when the list is empty.
		this.gameScene.callSyncCage();
	}

	private void AddCreature(string birdId)
	{
		// Random.Range with int arguments excludes the maximum, so sexType is 0 or 1, and 1
		// selects the male name list.
		int sexType = UnityEngine.Random.Range(0, 2);
		string[] names = (sexType != 0) ? util.UtilConstants.MALE_PARROT_NAMES : util.UtilConstants.FEMALE_PARROT_NAMES;
		int indexName = UnityEngine.Random.Range(0, names.Length);
		string name = names[indexName];
		int iscurrentCage = 1;
		// iscurrentCage is 1 when the current cage is full for its level. For example, 4 birds
		// against a petCount of 4 gives 1, and 3 birds gives 0.
		if (DataManager.GetInstanse().GetUserCurCage().getBirdCount() >= DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level, DataManager.GetInstanse().GetUserCurCage().cageId).petCount)
		{
			iscurrentCage = 1;
		}
		else
		{
			iscurrentCage = 0;
		}
		// The loading screen shown here is hidden again in the success callback below.
		manager.DialogManager.GetInstance().ShowLoadingScreen();
		manager.HttpClientManager.RequestObject buyRequest = new manager.HttpClientManager.RequestObject();
		buyRequest.onSuccess += delegate(object response)
		{
			// The work is posted through RunOnMainThread so Unity objects and game state are
			// touched from the main thread.
			this.gameScene.RunOnMainThread(new GlobalScene.Runnable(delegate()
			{
				IDictionary jsonObject = (IDictionary)response;
				BirdData birdData = new BirdData((IDictionary)jsonObject["parrot"]);
				// Reports the new bird to several goal ids using its price, species, id and
				// rarity. int.Parse throws if specie or birdId is not numeric.
				GoalManager.getInstance().HandleGoal(10, birdData.price, int.Parse(birdData.specie), string.Empty);
				GoalManager.getInstance().HandleGoal(1, birdData.price, int.Parse(birdData.birdId), string.Empty);
				GoalManager.getInstance().HandleGoal(70, birdData.price, birdData.rarityID, string.Empty);
				GoalManager.getInstance().HandleGoal(39, birdData.price, int.Parse(birdData.birdId), string.Empty);
				GoalManager.getInstance().HandleGoal(45, 0, birdData.rarityID, string.Empty);
				DataManager.GetInstanse().userData.userUnlockedPetIds.Add(birdData.birdId);
				manager.DialogManager.GetInstance().HideLoadingScreen();
				InventoryManager.GetInstance().addCreatureDataToInventory(birdData);
				util.Util.ShowToastMassage(StringsConstants.MOVED_REWARD_CREATURE_INVENTORY, UnityEngine.Color.white, util.UtilConstants.TOAST_TIME);
				ChestManager.GetInstance().GetChests();
			})
				);
		};

		List<int> idList = new List<int>();
		foreach (KeyValuePair<int, string> b in manager.ShopDataManager.GetInstance().behaviours)
			idList.Add(b.Key);

		// Defaults to behaviour id 1 when the shop has no behaviours. Otherwise it picks a random
		// key from the behaviours dictionary.
		int rndBehaviorId = 1;
		if (idList.Count > 0)
			rndBehaviorId = idList[UnityEngine.Random.Range(0, idList.Count)];
		
		// The purchase always names the first cage in the user's cage list, and iscurrentCage
		// passes the fullness flag computed above.
		manager.HttpClientManager.getInstance().BuyBirdAsync(DataManager.GetInstanse().userData.id, birdId, name, sexType, data.BirdData.teenage, rndBehaviorId, util.Global.sizeString, util.Global.animQualityString, iscurrentCage, 1, DataManager.GetInstanse().userData.cages[0].userCageId, buyRequest);
	}

	public void BirdDownloadSuccess(data.BirdData birdData)
	{
		manager.DialogManager.GetInstance().HideLoadingScreen();
	}

	/// <summary>
	/// Buys the item with a fixed default placement string. On success it builds the user's
	/// ItemData from the shop entry, then adds it both to the inventory and to the shop's
	/// inventoryItems list.
	/// </summary>
	private void AddItem(string itemId)
	{
		manager.HttpClientManager.RequestObject item = new manager.HttpClientManager.RequestObject();
		item.onSuccess += delegate(object o)
		{
			this.gameScene.RunOnMainThread(new GlobalScene.Runnable(delegate()
			{
				IDictionary jsonObject = (IDictionary)o;
				data.ItemData userItemData = new data.ItemData(manager.ShopDataManager.GetInstance().GetItemById(itemId));
				manager.InventoryManager.GetInstance().setItemsList(userItemData);
				manager.ShopDataManager.GetInstance().inventoryItems.Add((data.FlingerItemData)userItemData);
				manager.DialogManager.GetInstance().HideLoadingScreen();
			})
				);
		};
		string pscString = "x:0,y:0,z:0,onOff:false,rotateY:0,wallIndex:1";
		manager.HttpClientManager.getInstance().BuyItem(itemId, pscString, true, util.Global.sizeString, 1, item);
	}

	/// <summary>
	/// Changes only rewards that carry SUPER_TOKEN_ID, and the change is made in place on the
	/// reward's valueObject.
	/// </summary>
	public void ProcessReweard(RewardData reward, int tokenId)
	{
		if (reward.valueObject.id == RewardManager.SUPER_TOKEN_ID)
		{
			reward.valueObject.id = tokenId;
		}
	}

	public static void ClearInstance()
	{
		instance = null;
	}

	/// <summary>
	/// Multiplies coin and exp counts by the player level, in place, and returns the same list. For
	/// example, 10 coins at level 5 become 50.
	/// </summary>
	public List<RewardData> RecalculateCageCleanRewards(List<RewardData> rewards)
	{
		int level = DataManager.GetInstanse().userData.level;
		for (int i = 0; i < rewards.Count; i++)
		{
			if (rewards[i].type.Equals(RewardManager.TYPE_COIN) || rewards[i].type.Equals(RewardManager.TYPE_EXP))
			{
				rewards[i].valueObject.count *= level;
			}
		}
		return rewards;
	}

	/// <summary>
	/// Each diamond reward is zeroed when a roll from 0 to 99 falls below the configured
	/// probability. A probability of 0 never zeroes it, 100 or more always does, and 30 zeroes it
	/// in about 30% of calls.
	/// </summary>
	public List<RewardData> RecalculateFriendCageCleanRewards(List<RewardData> rewards)
	{
		int probability = DataManager.GetInstanse().userData.configData.cleanCageFriendRewardProbability;
		for (int i = 0; i < rewards.Count; i++)
		{
			if (rewards[i].type.Equals(RewardManager.TYPE_DIAMOND))
			{
				int random = UnityEngine.Random.Range(0, 100);
				if (random < probability)
				{
					rewards[i].valueObject.count = 0;
				}
			}
		}
		return rewards;
	}

	/// <summary>
	/// Expects a JSON object whose values are reward objects, which is the format
	/// ConvertDataToString writes. Keys are ignored. An empty string or a non-object leaves the
	/// saved rewards in place, and the preference is cleared only after the rewards are applied.
	/// </summary>
	public void CreateRewardsFromPreference()
	{
		string rewardsJson = manager.PreferenceManager.getInstance().GetRewardsList();
		if (!rewardsJson.Equals(string.Empty))
		{
			IDictionary rewardsDictionary = MiniJSON.Json.Deserialize(rewardsJson) as IDictionary;
			if (rewardsDictionary != null)
			{
				List<RewardData> rewards = new List<RewardData>();
				RewardData reward = null;
				int counter = 0;
				foreach (DictionaryEntry entry in rewardsDictionary)
				{
					reward = new RewardData((IDictionary)entry.Value);
					rewards.Add(reward);
					counter++;
				}
				this.AddAllRewards(rewards);
				manager.PreferenceManager.getInstance().CleareRewards();
			}
		}
	}

	/// <summary>
	/// Moves every reward of the given type out of allRewards into a new list, so the caller's list
	/// is changed. Chest rewards also get their containerData filled in.
	/// </summary>
	public List<RewardData> CreateTwoRewardsListByType(List<RewardData> allRewards, string type)
	{
		List<RewardData> rewards = new List<RewardData>();
		for (int i = 0; i < allRewards.Count; i++)
		{
			if (allRewards[i].type.Equals(type))
			{
				if (type.Equals(RewardManager.TYPE_CHEST))
				{
					allRewards[i].containerData = manager.ChestManager.GetInstance().GetChestDataById(allRewards[i].valueObject.id);
				}
				rewards.Add(allRewards[i]);
				allRewards.Remove(allRewards[i]);
				// Steps back because Remove shifts the following element into index i, which would
				// otherwise be skipped.
				i--;
			}
		}
		return rewards;
	}

	/// <summary>
	/// Chest rewards are taken out first, and any remaining rewards are queued last in a card
	/// dialog. Each chest is then granted one at a time: a chest with count 3 is set to count 1 and
	/// applied three times, each time with its own cage sync. The reward keeps count 1 afterwards.
	/// </summary>
	public void GiveTrueReward(List<RewardData> allRewards, string title = "", data.CardData cardData = null)
	{
		List<RewardData> chestRewards = RewardManager.GetInstance().CreateTwoRewardsListByType(allRewards, RewardManager.TYPE_CHEST);
		if (allRewards.Count > 0)
		{
			manager.DialogManager.GetInstance().ShowCardDialog(allRewards, Dialog.MODE_TYPE_QUEUE_LAST, title);
		}
		List<RewardData> rewards = new List<RewardData>();
		int count = 0;
		for (int i = 0; i < chestRewards.Count; i++)
		{
			rewards.Add(chestRewards[i]);
			// rewards[0] is the chest just added, because the list is cleared at the end of each
			// pass.
			count = rewards[0].valueObject.count;
			rewards[0].valueObject.count = 1;
			for (int j = 0; j < count; j++)
			{
				RewardManager.GetInstance().AddAllRewards(rewards);
			}
			rewards.Clear();
		}
	}

	/// <summary>
	/// Produces {"1":{...},"2":{...}} with keys starting at 1, and an empty list gives {}. The
	/// comma is left off only after the last element.
	/// </summary>
	public string ConvertDataToString(List<RewardData> rewardsList)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append("{");
		string delimiter = ",";
		for (int i = 0; i < rewardsList.Count; i++)
		{
			if (i == rewardsList.Count - 1)
			{
				delimiter = string.Empty;
			}
			sb.Append("\"" + (i + 1) + "\":" + MiniJSON.Json.Serialize(rewardsList[i].asJson) + delimiter);
		}
		sb.Append("}");
		return sb.ToString();
	}
}
