/*
 * Keeps the player's chest state in sync with the server and turns an opened chest into reward
 * stacks for the pack dialog. GetChests fetches the chest lists, and ChestOnSuccess rebuilds
 * shopChests, userChests, userCurrentChest, the per-id userChestCount and the sorted display list
 * chestsList, then starts a countdown whose handler counts timed chests down and moves finished
 * ones into userChests. Buying or claiming goes through AddChest or AddFreeChest, whose success
 * handlers record the returned user chest ids and call OpenChest. OpenChestOnSuccess refreshes the
 * lists and passes the opened chest to CreateAndShowReward. Server callbacks do their work inside
 * gameScene.RunOnMainThread, and the lists are shared state read by later handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using util;
using data;
using System;

namespace manager
{
	public class ChestManager
	{
		private static ChestManager instance;
		private Timer remainingTimer;
		private ShopDataManager shopDataHandlerTarget;

		/// <summary>
		/// Mutable on purpose: CreateAndShowReward passes it to ShowPackDialog, and
		/// OpenChestOnSuccess puts it back to queue-last after each opening, so a caller can change
		/// the mode for a single pack dialog.
		/// </summary>
		public static string DIALOG_MODE = Dialog.MODE_TYPE_QUEUE_LAST;

		public static readonly string BUY_MODE = "buyMode";
		public static readonly string ADD_MODE = "addMode";
		public static readonly string OPEN_MODE = "openMode";

		/// <summary>
		/// Display list for the chest UI: holds ChestData entries stored as FlingerItemData, so
		/// every read casts back to ChestData; at most one entry per chest id is added by
		/// ChestOnSuccess, and it is sorted by order.
		/// </summary>
		public List<FlingerItemData> chestsList = new List<FlingerItemData> ();
		/// <summary>
		/// Shop catalogue as last received; GetChestDataById reads it to fill other entries through
		/// InitDataFromShop.
		/// </summary>
		private List<ChestData> shopChests = new List<ChestData> ();
		/// <summary>
		/// Timed chests from "user_current_chests" that pass the level filter; it feeds
		/// GetSmallestCurrentTimeFromFreeChests and GetUserFreeChestById.
		/// </summary>
		private List<ChestData> userCurrentChest = new List<ChestData> ();
		/// <summary>
		/// Owned, unopened chests; a chest id can appear several times, once per userChestId.
		/// </summary>
		public List<ChestData> userChests = new List<ChestData> ();
		/// <summary>
		/// Count of owned chests per chest id, with the first ChestData seen for that id, used for
		/// the count labels.
		/// </summary>
		public Dictionary<int, ValueObject> userChestCount = new Dictionary<int, ValueObject>();
		public GameScene gameScene{ get; set; }
		public FlingerItem clickedFlingerItem{get;set;}

		/// <summary>
		/// Needs GameScene.instance to exist when GetInstance first runs; the timer is handed to
		/// the scene through AddUpdateable, and each completion calls
		/// RemainingTimerCompleteHandler.
		/// </summary>
		private ChestManager ()
		{
			gameScene = GameScene.instance;
			remainingTimer = new Timer (1, true, false); 
			remainingTimer.completeTimerHandler += new TimerCompleteHandler (RemainingTimerCompleteHandler);
			gameScene.AddUpdateable (remainingTimer);
		}

		/// <summary>
		/// Lazy singleton; after ClearInstance the next call builds a new manager with a new timer.
		/// </summary>
		public static ChestManager GetInstance(){
			if (instance == null) {
				instance = new ChestManager ();
			}
			return instance; 
		}

		/// <summary>
		/// Returns the smallest remaining time among free chests that have one (not -1), or 0
		/// when none do.
		/// </summary>
		public int GetSmallestCurrentTimeFromFreeChests(){
			int time = int.MaxValue;
			if (userCurrentChest.Count > 0) {
				for (int i = 0; i < userCurrentChest.Count; i++) {
					if (userCurrentChest [i].remainingTime != -1 && userCurrentChest [i].remainingTime < time) {
						time = userCurrentChest [i].remainingTime;
					}
				}
			}
			// Example: times 30, -1 and 12 give 12; an empty list or all -1 leaves int.MaxValue,
			// which comes back as 0.
			return time == int.MaxValue ? 0 : time;
		}

		/// <summary>
		/// One countdown step over chestsList: running chests lose one second and show the time,
		/// chests at zero move into userChests, and the shortest remaining time drives the scene's
		/// chest icon label.
		/// </summary>
		public void RemainingTimerCompleteHandler(){
			try {
				int timer = 0;
				ChestData chest;
				for (int i=0; i < chestsList.Count; i++) {
					chest = (ChestData)chestsList [i];
					// Seeds the shortest time with the first chest whose time is not -1, even if
					// that chest is already opened or at 0.
					if (timer == 0 && chest.remainingTime != -1) {
						timer = chest.remainingTime;
					}
					if (chest.remainingTime != -1 && !chest.isOpened) {
						// Only chests with time left and a claim id are counted down; any other
						// chest that is not -1 and not opened, such as one at 0, is taken as
						// finished.
						if (chest.remainingTime > 0 && chest.userChestClaimId != -1 ) {
							if (chest.flingerItem != null) {
								chest.flingerItem.chestTimer.text = util.Util.convertTimeInSecondsToString (chest.remainingTime);
							}
							// The label shows the value before the decrement, so a chest at 5
							// shows 00:05-style text and then holds 4.
							chest.remainingTime--;

							// Example: seed 30 and a chest going 13 to 12 sets timer to 12; a
							// chest that reaches 0 here is skipped and finishes on the next tick.
							if (chest.remainingTime != -1 && chest.remainingTime != 0 && chest.remainingTime < timer) {
								timer = chest.remainingTime;
							}
						} 
						else {
							// A chest whose countdown ran out becomes owned once; the containment
							// check stops a second add of the same entry, and remainingTime -1
							// marks it as finished.
							if (!userChests.Contains (chest)) {
								userChests.Add (chest);
								gameScene.SetChestCount (userChests.Count);
							}
							chest.remainingTime = -1;
							if (chest.flingerItem != null) {
								chest.flingerItem.SetChestAddMode (chest);
							}
						}
					}
				}
				// A positive time shows the icon countdown; when no chest is owned yet the count
				// badge is hidden so only the timer shows.
				if ((timer > 0 && timer != -1) ){
					GameScene.instance.chestIconTimerLabel.gameObject.SetActive (true);
					GameScene.instance.chestIconTimerLabel.text = util.Util.convertTimeInSecondsToString (timer);
					if (userChests.Count == 0) {
						GameScene.instance.chestCountBg.gameObject.SetActive (false);
					}
				} else {
					GameScene.instance.chestIconTimerLabel.gameObject.SetActive (false);
				}
			} catch (Exception e) {
				// Exceptions are logged rather than thrown, so one bad entry, such as a
				// non-ChestData item in chestsList, only skips the rest of that tick.
				Debug.LogException (e);
			}
		}

		/// <summary>
		/// Asynchronous: the lists change only when ChestOnSuccess runs later on the main thread.
		/// </summary>
		public void GetChests(){
			HttpClientManager.RequestObject request = new HttpClientManager.RequestObject ();
			request.onSuccess += new HttpClientManager.RequestOnSuccess (ChestOnSuccess);
			HttpClientManager.getInstance ().GetChests (request);
		}

		/// <summary>
		/// OpenChest's guard: true only when userChests holds an entry with the same userChestId.
		/// </summary>
		public bool CheckUserChestByUserChestId(ChestData chestData){
			bool check = false;
			for (int i =0; i < userChests.Count; i++) {
				if (userChests [i].userChestId == chestData.userChestId) {
					check = true;
					break;
				}
			}
			return check;
		}

		/// <summary>
		/// The response must hold the lists "user_chests", "shop_chests" and "user_current_chests";
		/// a missing key makes the cast or Count throw.
		/// </summary>
		public void ChestOnSuccess(object response){
			gameScene.RunOnMainThread (delegate() {

				// Every list is rebuilt from scratch, so entries added locally since the last
				// fetch are dropped.
				chestsList.Clear();
				shopChests.Clear();
				userCurrentChest.Clear();
				
				userChests.Clear ();
				userChestCount.Clear();
				
				List<object> user_chests = (List<object>)((IDictionary) response) ["user_chests"];
				ChestData data ;
				for (int i = 0; i < user_chests.Count; i++) {
					data = new ChestData((IDictionary)user_chests [i]);
					userChests.Add (data);
					// Example: three owned chests with id 4 give userChestCount[4].count == 3,
					// with the first of them as chestData.
					if(userChestCount.ContainsKey(data.id)){
						userChestCount[data.id].count ++;
					}else{
						ValueObject valueObj = new ValueObject(1,data);
						userChestCount.Add(data.id, valueObj);
					}
				}
				gameScene.SetChestCount (userChests.Count);
				
				List<object> shop_chests = (List<object>)((IDictionary) response) ["shop_chests"];
				for (int i = 0; i < shop_chests.Count; i++) {
					data = new ChestData((IDictionary)shop_chests [i]);
					shopChests.Add (data);
					// A shop chest is listed only if released, active and at or below the player's
					// level; an owned id updates its count label instead, since the owned entry is
					// added to chestsList later.
					if (data.isReleased && data.isActive && data.level <= DataManager.GetInstanse().userData.level) {
						if (!userChestCount.ContainsKey (data.id)) {
							chestsList.Add (data);
						} else {
							if (userChestCount [data.id].chestData.flingerItem != null) {
								userChestCount [data.id].chestData.flingerItem.chestCountLabel.text = userChestCount [data.id].count.ToString ();
							}
						}
					}
				}
				
				// Must run after the shop loop, because InitDataFromShop reads shopChests through
				// GetChestDataById.
				List<object> current_chests = (List<object>)((IDictionary) response) ["user_current_chests"];
				for (int i = 0; i < current_chests.Count; i++) {
					data = new ChestData((IDictionary)current_chests [i]);
					data.InitDataFromShop (GetChestDataById (data.id));
					if(data.level <= DataManager.GetInstanse().userData.level){
						userCurrentChest.Add (data);
						chestsList.Add (data);
						// A local notification is scheduled for the remaining seconds of each
						// running free or daily chest; other types schedule none.
						if (data.remainingTime > 0 && data.userChestClaimId != -1) {
							if (data.type.Equals (ChestData.FREE_TYPE)) {
								NotificationManager.instance.SendScheduleNotification (data.remainingTime, string.Empty, StringsConstants.FREE_CHEST_NOTIFICCATION, NotificationManager.FREE_CHEST_NOTIFICCATION);
							} else if (data.type.Equals (ChestData.DAILY_TYPE)) {
								NotificationManager.instance.SendScheduleNotification (data.remainingTime, string.Empty, StringsConstants.DAILY_CHEST_NOTIFICCATION, NotificationManager.DAILY_CHEST_NOTIFICCATION);
							}
						}
					}
				}
				
				bool isAdded;
				// Owned chests whose id is not yet in chestsList are added once, so several owned
				// chests of one id share a single display entry.
				for (int i = 0; i < userChests.Count; i++) {
					userChests [i].InitDataFromShop (GetChestDataById (userChests [i].id));
					isAdded = false;
					for (int j = 0; j < chestsList.Count; j++) {
						if (((ChestData)chestsList [j]).id == userChests [i].id) {
							isAdded = true;
							break;
						}
					}
					if (!isAdded) {
						chestsList.Add (userChests [i]);
					}
				}
				
				// ChestComparator orders by the order field in ascending order, so this sort
				// decides the display order.
				chestsList.Sort (new ChestComparator ());
				
				// Started only after chestsList is complete, so the first tick sees the new
				// entries.
				remainingTimer.start ();
				// Subscribed once per shop data manager; the handler reads the current chestsList
				// each time shop data completes.
				if (shopDataHandlerTarget != ShopDataManager.GetInstance ()) {
				shopDataHandlerTarget = ShopDataManager.GetInstance ();
				ShopDataManager.GetInstance ().onShopDataLoadComplete += delegate {
					ShopDataManager.GetInstance ().chestItems = chestsList;

					if(gameScene.enableShopBtn){
						gameScene.menuDialogScript.EnableShopBtn();
					}

					RewardManager.GetInstance().CreateRewardsFromPreference();
					if(PreferenceManager.getInstance ().GetCarouselRewardDogID() != -1 && PreferenceManager.getInstance ().GetCarouselRewardCount() != -1 && PreferenceManager.getInstance().IsTutorialPassed()){
						QuestsBreedManager.GetInstance().nest.ClaimNest(PreferenceManager.getInstance ().GetCarouselRewardDogID(),PreferenceManager.getInstance ().GetCarouselRewardCount());
					}
					if(PreferenceManager.getInstance().IsTutorialPassed()){
						DataManager.GetInstanse().GiveDailyReward();
					}
					GoalManager.getInstance().GetCurrentGoals(true);
				};
				}
				//Перерисовываем шоп чтобы увидеть появление первого сундука
				if(gameScene.ShopDialogScript.IsOpen && gameScene.ShopDialogScript.curCategory.Equals(ShopDataManager.CATEGORY_CHEST)){
					gameScene.ShopDialogScript.ShowShopView(ShopDataManager.CATEGORY_CHEST,string.Empty);
				}
			}); 
		}

		/// <summary>
		/// Does nothing, without a loading screen, unless the chest is found in userChests by
		/// userChestId.
		/// </summary>
		public void OpenChest(ChestData chestData){
			if (CheckUserChestByUserChestId(chestData)) {
				DialogManager.GetInstance ().ShowLoadingScreen();
				HttpClientManager.RequestObject request = new HttpClientManager.RequestObject ();
				request.onSuccess += new HttpClientManager.RequestOnSuccess (OpenChestOnSuccess);
				HttpClientManager.getInstance ().OpenChest (chestData.userChestId, chestData.id, request);
			}
		}

		/// <summary>
		/// Prefers the "user_current_chest" object from the response; otherwise it looks the opened
		/// chest up among owned chests by "user_chest_id", which defaults to 0 when absent.
		/// </summary>
		public void OpenChestOnSuccess(object response){
			gameScene.RunOnMainThread (delegate() {
				IDictionary userBuildedCurrentChest = (IDictionary)((IDictionary)response) ["user_current_chest"];
				int chestId = util.Util.OptInt((IDictionary) response, "chest_id", 0);
				int userChestId = util.Util.OptInt((IDictionary) response, "user_chest_id", 0);
				ChestData data ;
				if(userBuildedCurrentChest != null){
					data = new ChestData (userBuildedCurrentChest);
					data.InitDataFromShop (GetChestDataById (chestId));
				}
				else{
					// This lookup must come before GetChests, because the refresh clears
					// userChests when its reply arrives.
					data = GetUserChestByUserChestId(userChestId);
				}
				// The refresh is asynchronous; the reward below uses the data already resolved
				// here.
				GetChests();
				CreateAndShowReward(data);
				GoalManager.getInstance().HandleGoal(47, 0,data.tag,string.Empty);
				DIALOG_MODE = Dialog.MODE_TYPE_QUEUE_LAST;
				DialogManager.GetInstance ().HideLoadingScreen();
			});
		}

		/// <summary>
		/// Runs only for a chest with a claim id; isFree is passed to the server as is, and one
		/// chest is claimed.
		/// </summary>
		public void AddFreeChest(ChestData chestData, int isFree){
			if(chestData.userChestClaimId != -1){
				DialogManager.GetInstance().ShowLoadingScreen();
				HttpClientManager.RequestObject request = new HttpClientManager.RequestObject ();
				request.onSuccess += new HttpClientManager.RequestOnSuccess (AddFreeChestOnSuccess);
				int chestCount = 1;
				HttpClientManager.getInstance().ClaimChest(chestData.userChestClaimId,chestData.id,isFree,chestCount,request);
			}
		}

		/// <summary>
		/// Each returned id is written onto the chestsList entry whose claim id matches the
		/// response's, and that chest is opened at once.
		/// </summary>
		public void AddFreeChestOnSuccess(object response){
			gameScene.RunOnMainThread (delegate() {
				IDictionary buyChestRes = (IDictionary)response;
				int userChestClaimId = util.Util.OptInt (buyChestRes, "user_chest_claim_id", -1);
			
				List<object> ids = (List<object>)buyChestRes["user_chest_ids"];

				for (int i = 0; i < ids.Count; i++) {
					ChestData itemData = null;
					for (int j = 0; j < chestsList.Count; j++) {
						itemData = (ChestData)chestsList [j];
						if (itemData.userChestClaimId == userChestClaimId) {
							itemData.userChestId = int.Parse(ids [i].ToString());
							// OpenChest sends its request only if userChests already holds an
							// entry with this userChestId.
							OpenChest(itemData);
							break;
						}
					}
				}
				DialogManager.GetInstance().HideLoadingScreen();
			});
		}

		/// <summary>
		/// Unlike AddFreeChest, this sends the claim even when userChestClaimId is -1.
		/// </summary>
		public void AddChest(ChestData chestData, int isFree, int chestCount = 1){ 
			DialogManager.GetInstance().ShowLoadingScreen();
			HttpClientManager.RequestObject request = new HttpClientManager.RequestObject ();
			request.onSuccess += new HttpClientManager.RequestOnSuccess (AddChestOnSuccess);
			HttpClientManager.getInstance().ClaimChest(chestData.userChestClaimId,chestData.id,isFree,chestCount,request);
		}

		/// <summary>
		/// Records each returned user chest id as an owned chest, updates counts and the UI, then
		/// opens the chest once.
		/// </summary>
		public void AddChestOnSuccess(object response){
			gameScene.RunOnMainThread (delegate() {
				IDictionary buyChestRes = (IDictionary)response;
				int chestId = util.Util.OptInt (buyChestRes, "chest_id",0);
				
				
				List<object> ids = (List<object>)buyChestRes["user_chest_ids"];
				ChestData chestData = null;
				// For each returned id, the matching shop entry gets that id and a claim id of -1,
				// and a clone goes into userChests so later ids do not overwrite owned entries.
				for(int j=0; j < ids.Count; j++){ 
					{
						for (int i = 0; i < shopChests.Count; i++) {
							chestData = (ChestData)shopChests[i];
							if(chestData.id == chestId){
								chestData.userChestId = int.Parse (ids[j].ToString());
								chestData.userChestClaimId = -1;
								ChestData data = chestData.Clone();
								userChests.Add (data);
								//if doesn't contains we add it because if we buy a chest that not appear in free or daily chests
								bool isAdded = false;
								// If chestsList already shows this chest id, only its userChestId
								// is updated; otherwise the clone is added so a bought chest that
								// was not on display appears.
								for(int k =0; k < chestsList.Count; k++){
									if(((ChestData)chestsList[k]).id == data.id){
										((ChestData)chestsList[k]).userChestId = chestData.userChestId;
										isAdded = true;
										break;
									}
								}
								if(!isAdded){
									chestsList.Add (data);
								}
								gameScene.SetChestCount (userChests.Count);
								break;
							}
						}
					} 


					// chestData here is the entry last read from shopChests, which is the matching
					// one when chest_id was found.
					if (userChestCount.ContainsKey (chestData.id)) {
						userChestCount[chestData.id].count ++;
					} else {
						ValueObject countObj = new ValueObject(1,chestData);
						userChestCount.Add(chestData.id, countObj);
					}
					
				}

				
				DialogManager.GetInstance().HideLoadingScreen();
				gameScene.UpdateSceneUIView();
				gameScene.ShopDialogScript.UpdateShopCurrencyLabels();
				gameScene.questStoryDialog.UpdateQuestStoryCurrencyLabels();
				// Opens with the last assigned userChestId, which the clone in userChests also
				// carries, so the OpenChest check passes.
				GetInstance().OpenChest(chestData);
			});
		}

		/// <summary>
		/// Checks the local balance for the chest's currency and sends the claim with isFree 0; an
		/// unknown currency does nothing.
		/// </summary>
		public void BuyChest(ChestData chestData){
			if (chestData.priceCurrency.Equals(ChestData.CURRENCY_DIMOND)) {
				if (chestData.price <= DataManager.GetInstanse ().userData.feather) {
					AddChest(chestData, 0);
					// The server charges a chest it sells: only the local balance changes here.
					DataManager.GetInstanse ().userData.feather -= (int)chestData.price;
				} else {
					DialogManager.GetInstance ().ShowBuyFeatherDialog ();
				}
			} else if (chestData.priceCurrency.Equals (ChestData.CURRENCY_COIN)) {
				if (chestData.price <= DataManager.GetInstanse ().userData.coin) {
					AddChest(chestData, 0);
					DataManager.GetInstanse ().userData.coin -= (int)chestData.price;
				}else{
					util.Util.ShowToastMassage(StringsConstants.OUT_OF_COINS,Color.white, UtilConstants.TOAST_TIME);
				}
			}
		}


		/// <summary>
		/// Draws one main reward, adds any additional rewards, logs them all for analytics, and
		/// splits the main reward's count into at most three stacks for the pack dialog.
		/// </summary>
		public void CreateAndShowReward(ChestData chestData){
			RewardData rewardData = GetReward (chestData);
			rewardData.containerData = chestData;
			List<RewardData> rewards = new List<RewardData> ();
			List<RewardData> additionalRewards = GetAdditionalReward (chestData);
			//Analytics
			List<RewardData> totalRewards = new List<RewardData> ();
			totalRewards.Add (rewardData);
			totalRewards.AddRange (additionalRewards);
			AnalyticsManager.instance.LogEventPackBuy (chestData ,totalRewards);
			rewards.AddRange (additionalRewards);
			RewardData tmpRewardData = null;
			// Example: count 10 gives max 3 and residue 1, so the stacks are 3, 3 and 3 + 1 = 4;
			// count 2 gives max 2 and stacks of 1 and 1.
			int max = 3;
			if (rewardData.valueObject.count < max) {
				max = rewardData.valueObject.count;
			}
			int residue = rewardData.valueObject.count % max;
			// The main reward is split when it has a non-zero id or there are no additional
			// rewards; otherwise it is shown as one item after the additional ones.
			if (rewardData.valueObject.id != 0 || rewards.Count == 0) {		
				for (int i =1; i <= max;i ++) {
					tmpRewardData = rewardData.Clone();
					// Clone shares asJson, so each stack gets its own copy to change.
					tmpRewardData.asJson = (IDictionary)MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(rewardData.asJson));
					tmpRewardData.valueObject.count = rewardData.valueObject.count / max;
					try{
						// The count is written into asJson as well: into value.count when value is
						// an object with an id, otherwise value itself becomes the count; a value
						// that is not a dictionary ends in the catch, which does the same.
						if (((IDictionary)tmpRewardData.asJson["value"]).Contains("id")) {
							((IDictionary)tmpRewardData.asJson["value"])["count"] = tmpRewardData.valueObject.count;
						} else {
							tmpRewardData.asJson["value"] = tmpRewardData.valueObject.count;
						}
					}catch(Exception){
						tmpRewardData.asJson["value"] = tmpRewardData.valueObject.count;
					}
					// The last stack takes the remainder, so the stacks always add up to the
					// original count.
					if(i == max){
						tmpRewardData.valueObject.count += residue;
					}
					rewards.Add (tmpRewardData);
				}
			} else {
				rewards.Add (rewardData);
			}
			DialogManager.GetInstance ().ShowPackDialog (rewards,DIALOG_MODE);
		}

		/// <summary>
		/// Draws up to rewardsCount distinct reward types, weighted by how many values each type
		/// lists, and gives each a random value from its list.
		/// </summary>
		public List<RewardData> GetAdditionalReward(ChestData chestData){
			List<RewardData> rewardData = new List<RewardData>();
			if (chestData.additionalRewardData != null) {
				int rewardCount = chestData.additionalRewardData.valueObject.rewardsCount;
				Dictionary<string,List<int>> secondaryRewards = chestData.additionalRewardData.valueObject.secondaryRewards;
				List<string> keys = new List<string>(secondaryRewards.Keys);
				// Capped at one less than the number of types. Example: rewardsCount 5 with 3
				// types draws 2 rewards.
				if(rewardCount > secondaryRewards.Count -1){
					rewardCount = secondaryRewards.Count -1;
				}
				Dictionary<string,int> rewardsProbability = CalculateAdditionalRewardProbability(secondaryRewards);
				string key = string.Empty;
				
				List<int> tmpValues;
				RewardData tmpRewardData = null;
				int randomProbability = 0;
				for (int i = 0; i < rewardCount; i++) {
					// Draws 0 to 99; a draw above every bound yields an empty key, which the
					// ContainsKey check skips, so that round adds no reward.
					randomProbability = UnityEngine.Random.Range(0,100);
					key = GetAdditionalRewardKeyByProbability(randomProbability,rewardsProbability);
					if(secondaryRewards.ContainsKey (key)){
						tmpValues = secondaryRewards[key];
						tmpRewardData = new RewardData();
						tmpRewardData.type = key;
						tmpRewardData.valueObject.count = tmpValues[UnityEngine.Random.Range(0,tmpValues.Count)];
						// The count is stored as a JSON string value, unlike the main reward's
						// numeric count.
						string asJson = "{\"type\":\""+tmpRewardData.type+"\",\"value\":\""+tmpRewardData.valueObject.count+"\"}";
						tmpRewardData.asJson = (IDictionary)MiniJSON.Json.Deserialize(asJson);
						tmpRewardData.containerData = chestData;
						rewardData.Add (tmpRewardData);
						// A drawn type is removed and the bounds recomputed, so one type is never
						// drawn twice.
						secondaryRewards.Remove(key);
						keys.Remove(key);
						rewardsProbability = CalculateAdditionalRewardProbability( secondaryRewards );
					}

				}
			}
			return rewardData;
		}

		/// <summary>
		/// Returns the first key whose cumulative bound is at least the draw, so the order of the
		/// dictionary decides ties at the edges.
		/// </summary>
		private string GetAdditionalRewardKeyByProbability(int randomProbability, Dictionary<string,int> rewardsProbability){
			string key = string.Empty;
			foreach (KeyValuePair<string,int> kvp in rewardsProbability) {
				if(randomProbability <= kvp.Value){
					key = kvp.Key;
					break;
				}
			}
			return key;
		}

		/// <summary>
		/// Builds cumulative percentage bounds in key order, each type weighted by its number of
		/// values.
		/// </summary>
		private Dictionary<string,int> CalculateAdditionalRewardProbability(Dictionary<string,List<int>> secondaryRewards){
			Dictionary<string,int> rewardsProbability = new Dictionary<string, int>();
			List<string> keys = new List<string>(secondaryRewards.Keys);
			
			int totalRewardCount = 0;
			for (int i = 0; i < keys.Count; i++) {
				totalRewardCount += secondaryRewards[keys[i]].Count;
			}
			
			int probability = 0;
			for (int i = 0; i < keys.Count; i++) {
				// Integer division rounds down. Example: counts 2, 1, 1 give 50, 75, 100; three
				// counts of 1 give 33, 66, 99.
				probability = 100 * secondaryRewards [keys [i]].Count / totalRewardCount;
				if(i >0){
					probability += rewardsProbability[keys[i-1]];
				}
				rewardsProbability.Add(keys[i], probability);
			}
			
			return rewardsProbability;
		}

		/// <summary>
		/// Picks a reward uniformly; an empty rewardList makes the index 0 and the lookup throws.
		/// </summary>
		private RewardData GetReward(ChestData chestData) {
			int index = UnityEngine.Random.Range (0, chestData.rewardList.Count);
			RewardData data = chestData.rewardList [index];
			return data;
		}

		/// <summary>
		/// Only the first entry with this chest id changes.
		/// </summary>
		public void ResetUserChestIdByChestId(int chestId, int newUserChestId){
			for (int i = 0; i < chestsList.Count; i++) {
				if(((ChestData)chestsList[i]).id == chestId){
					((ChestData)chestsList[i]).userChestId = newUserChestId;
					break;
				}
			}
		}

		/// <summary>
		/// Returns null when the id is not in the shop list; InitDataFromShop then receives null.
		/// </summary>
		public ChestData GetChestDataById(int id){
			ChestData dogData = null;
			for (int i = 0; i < shopChests.Count; i++) {
				if(shopChests[i].id == id){
					dogData = shopChests[i];
					break;
				}
			}
			return dogData;
		}

		/// <summary>
		/// Removes only the first owned chest of this id; userChestCount is left as it is.
		/// </summary>
		public void RemoveUserChestByChestId(int id){
			for(int i = 0; i < userChests.Count; i++){
				if (userChests [i].id == id) {
					userChests.RemoveAt (i);
					break;
				}
			}
		}

		/// <summary>
		/// Removes the single owned chest with this userChestId, if any.
		/// </summary>
		public void RemoveChestByUserChestId(int id){
			for(int i = 0; i < userChests.Count; i++){
				if (userChests [i].userChestId == id) {
					userChests.RemoveAt (i);
					break;
				}
			}
		}

		public ChestData GetUserChestFromChestList(int id){
			ChestData data = null;
			for (int i = 0; i < chestsList.Count; i++) {
				if(((ChestData)chestsList[i]).id == id){
					data = (ChestData)chestsList[i];
					break;
				}
			}
			return data;
		}

		public void RemoveFromChestListByChestId(int id){
			for(int i = 0; i < chestsList.Count; i++){
				if (((ChestData)chestsList[i]).id == id) {
					chestsList.RemoveAt (i);
					break;
				}
			}
		}

		/// <summary>
		/// Picks uniformly among owned chests of this id; callers must ensure one exists, since an
		/// empty list makes index 0 throw.
		/// </summary>
		public ChestData GetRandomUserChestDataById(int id){
			List<ChestData> datas = new List<ChestData> ();
			for (int i = 0; i < userChests.Count; i++) {
				if(userChests[i].id == id){
					datas.Add(userChests[i]);
				}
			}
			int random = UnityEngine.Random.Range(0,datas.Count);
			return datas [random] ;
		}

		public ChestData GetUserChestByUserChestId(int id){
			ChestData dogData = null;
			for (int i = 0; i < userChests.Count; i++) {
				if(userChests[i].userChestId == id){
					dogData = userChests[i];
					break;
				}
			}
			return dogData;
		}

		public ChestData GetUserChestById(int id){
			ChestData chestData = null;
			for (int i = 0; i < userChests.Count; i++) {
				if(userChests[i].id == id){
					chestData = userChests[i];
					break;
				}
			}
			return chestData;
		}

		/// <summary>
		/// Searches only the timed current chests, not userChests.
		/// </summary>
		public ChestData GetUserFreeChestById(int id){
			ChestData chestData = null;
			for (int i = 0; i < userCurrentChest.Count; i++) {
				if(userCurrentChest[i].id == id){
					chestData = userCurrentChest[i];
					break;
				}
			}
			return chestData;
		}

		/// <summary>
		/// Drops the singleton so the next GetInstance builds a fresh one.
		/// </summary>
		public static void ClearInstance(){
			instance = null;
		}
	}

	/// <summary>
	/// Pairs an owned count with the ChestData used to reach that chest id's count label.
	/// </summary>
	public class ValueObject{
		public ValueObject(int c, ChestData data){
			this.count =  c;
			this.chestData = data;
		}

		public int count{get; set;}
		public ChestData chestData {get; set;}
	}

	public class ChestComparator : IComparer<FlingerItemData>
	{
		public ChestComparator ()
		{}	
		
		/// <summary>
		/// Both items must be ChestData, since the casts throw otherwise; equal order values
		/// compare as 0, so List.Sort may leave them in any order.
		/// </summary>
		public int Compare (FlingerItemData object1,FlingerItemData object2)
		{
			ChestData data = (ChestData) object1;
			ChestData data2 = (ChestData) object2;
			if(data.order < data2.order){
				return -1;
			}
			else if(data.order > data2.order){
				return 1;
			}
			return 0;
		}
	}
}
