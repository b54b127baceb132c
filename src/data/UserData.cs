/*
 * Holds the signed-in player's profile, currencies, cages, friends, clan, cards, tokens, gifts and
 * other state, parsed from a server user payload. set walks the user_info, current_cage, config,
 * friends, friend_requests and clan_levels sections in a fixed order and fills fields and
 * collections. It hands friend requests to FriendsManager and offers to SpecialOfferManager
 * instead of storing them. It must run before LevelUp and GetClaimedGoasIds, which read what it
 * stores. The lookup and update methods scan lists linearly and merge counts in place, and two
 * timers can be created: one advances serverTime and one counts down gift claim times.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace data
{
    public class UserData
    {
        public string firstName;
        public string lastName;
        public string id;
        public string networkId;
        public string picUrl;
        public string fbId = string.Empty;
        public string googlePlusId = string.Empty;
        public string avatar;

        public bool isFirstTime;
        public bool hasGiftBox;
        public bool hasHalloweenVase;
        public bool hasHalloweenTheme;

        public bool hasChristmasBag;

        public bool hasEasterBasket;
        public IList<CageData> cages = new List<CageData>();
        public List<FriendData> friendsDataList = new List<FriendData>();
        public IList<ClanLevelData> clanLevelDataList = new List<ClanLevelData>();
        public IList<ClubBoostData> ClubBoostDataList = new List<ClubBoostData>();
        public IList<CardData> userCardDataList = new List<CardData>();
        public IList<TokenData> userTokenDataList = new List<TokenData>();
        public List<string> userUnlockedPetIds = new List<string>();
        public List<string> completedCardIds = new List<string>();
        public Dictionary<string, bool> userThemeIdsDic = new Dictionary<string, bool>();

        public List<int> giftBlockedFriends = new List<int>();
        public List<GiftData> giftsList = new List<GiftData>();

        public IList<BreedLogData> logDataList = new List<BreedLogData>();
        public IList<ElixirData> elixirDataList = new List<ElixirData>();

        public string clanRole = string.Empty;

        public Dictionary<string, int> userItemsCount = new Dictionary<string, int>();

        public int level;
        public long experience;
        public int coin;
        /// <summary>
        /// Set together with coin from the payload's money value and reset with it in clear;
        /// nothing in this class changes one without the other.
        /// </summary>
        public int coinSynced;
        public int feather;
        public int food;
        public int bone;

        public bool isChestEmpty;
        public int userInventoryType;
        public int userInventoryBirdsLimit;
        public int userInventoryItemsLimit;
        public IList<MessageLogData> messageLogData;

        public ConfigData configData;

        public string currentTheme;
        /// <summary>
        /// Index into cages of the selected cage. Its default of 0 matches the current cage, which
        /// set puts first, and setCurCageByCageId moves it.
        /// </summary>
        public int curCage;
        public int oldLastOnline;

        public string registrationDate;

        public FriendData userFriendData;

        public FriendData currentFriend;

        /// <summary>
        /// Filled only by GetClaimedGoasIds and stays null until that finds a non-empty
        /// completed_goals string.
        /// </summary>
        public long[] claimedGoalsIds;

        public string[] userThemeIds;

        public CageData cageData { get; set; }

        /// <summary>
        /// Created by SetGiftsTimer at the end of set; each completion runs OnGiftTimerComplete.
        /// </summary>
        public util.Timer claimTimer;
        public int remainingTimeForGiftingPhase;

        public ClanData clanData;

        /// <summary>
        /// Copied from user_info server_time, with a fallback of 0, then raised by one on each
        /// completion of the timer from setServerTimeTimer.
        /// </summary>
        public long serverTime;

        /// <summary>
        /// Returned by getClanId when clanData is null.
        /// </summary>
        public static readonly string NO_CLAN_ID = "0";

        private util.Timer serverTimeTimer;

        /// <summary>
        /// The user_info dictionary from the last set call, kept so GetClaimedGoasIds can read
        /// completed_goals later.
        /// </summary>
        private IDictionary userJs;

        /// <summary>
        /// Filled by set with the same DailyRewardData objects as dailyRewardsList, keyed by day;
        /// the list keeps enumeration order.
        /// </summary>
        public IDictionary<string, RewardData> dailyRewards = new Dictionary<string, RewardData>();

        public List<RewardData> dailyRewardsList = new List<RewardData>();
        /// <summary>
        /// Stays null unless the payload has rewarded_ads.
        /// </summary>
        public List<int> rewardedAdIds;

        public UserFoodContractData userFoodContractData;

        public List<string> userHelpedFriendIds = new List<string>();

        public int appRateState;

        public string lastClaimedRewardDay;

		public int remainigTimeForHelp;

        public int isPayingUser;

        /// <summary>
        /// Starts at 1, but set overwrites it, with 0 when current_chapter_id is absent.
        /// </summary>
        public int currentQuestChapterOnLoading = 1;

        public UserData()
        {

        }

		/// <summary>
		/// Builds the object straight from a payload; set describes what happens when a key is
		/// missing.
		/// </summary>
		public UserData(IDictionary userJson) 
		{
			set(userJson);
		}
		
        /// <summary>
        /// Fills the instance inside one try block. A missing required key, a failed cast or an
        /// unparsable number throws; the exception is sent through HttpClientManager.SendLog and
        /// logged to the Unity console, and every field after the failing step keeps its earlier
        /// value. Collections are appended to and never cleared, so running set twice on one
        /// instance duplicates list entries and makes dailyRewards.Add throw on a repeated day.
        /// </summary>
        public void set(IDictionary userJson)
        {
			try
            {
                IDictionary userInfo = (IDictionary)userJson["user_info"];
				userJs = userInfo;
				// Required keys are read with the indexer and ToString, so a missing or null value
				// throws here. Optional keys go through util.Util.Opt* with the given fallback.
				id = userInfo["uid"].ToString();
                firstName = userInfo["first_name"].ToString();
                lastName = userInfo["last_name"].ToString();
                picUrl = userInfo["pic_url"].ToString();
				avatar = util.Util.OptString(userInfo, "picture", null);
				hasGiftBox = int.Parse(userInfo["has_gift_box"].ToString()) != 0;
				hasHalloweenVase = util.Util.OptInt(userInfo, "has_halloween_vase", 0) != 0;
				hasHalloweenTheme = util.Util.OptInt(userInfo, "has_halloween_theme", 0) != 0;
				fbId = util.Util.OptString(userInfo, "fb_id", string.Empty);
                googlePlusId = util.Util.OptString(userInfo, "google_plus_id", string.Empty);

                registrationDate = util.Util.OptString(userInfo, "registration_date", string.Empty);
                level = int.Parse(userInfo["level"].ToString());
                experience = long.Parse(userInfo["experience"].ToString());
                coin = coinSynced = int.Parse(userInfo["money"].ToString());

                feather = int.Parse(userInfo["feather"].ToString());

                food = int.Parse(userInfo["food"].ToString());

                bone = int.Parse(userInfo["bone"].ToString());

                isFirstTime = int.Parse(userInfo["first_time"].ToString()) != 0;
                // The flag is inverted: an open_chest value of 0 makes isChestEmpty true, and any
                // other number makes it false.
                isChestEmpty = int.Parse(userInfo["open_chest"].ToString()) == 0;
                hasEasterBasket = int.Parse(userInfo["has_easter_basket"].ToString()) != 0;
                hasChristmasBag = util.Util.OptInt(userInfo, "has_chrismtas_bag", 0) != 0;
                // Defaults to 1. The value is later used as the index into
                // configData.inventoryList for the bird and item limits.
                userInventoryType = util.Util.OptInt(userInfo, "inventory", 1);
                oldLastOnline = util.Util.OptInt(userInfo, "old_last_online", 0);
                appRateState = util.Util.OptInt(userInfo, "app_review_state", util.UtilConstants.APP_CAN_RATE);
                lastClaimedRewardDay = util.Util.OptString(userInfo, "last_claimed_reward_day", null);
                isPayingUser = util.Util.OptInt(userInfo, "is_paying_user", 0);

                currentQuestChapterOnLoading = util.Util.OptInt(userInfo, "current_chapter_id",0);
				
                IDictionary dailyRewardsDic = (IDictionary)userInfo["daily_rewards"];
                DailyRewardData dailyRewardData = null;
                IDictionary dailyRewardElement = null;
                // Each entry gets its own object, and a non-ordinary entry is marked as roulette.
                foreach (DictionaryEntry de in dailyRewardsDic)
                {
					dailyRewardElement = (IDictionary)de.Value;

					// A missing reward_type throws on Equals. Any value not equal to
					// DailyRewardData.ORDINARY is treated as roulette.
					if(dailyRewardElement["reward_type"].Equals(DailyRewardData.ORDINARY))
					{
						dailyRewardData = new DailyRewardData(dailyRewardElement);
	                	dailyRewardData.rewardType = DailyRewardData.ORDINARY;
					}
					 else 
					{
						dailyRewardData = new DailyRewardData(dailyRewardElement);
						dailyRewardData.rewardType = DailyRewardData.ROULETTE;
					}
					dailyRewardData.day = de.Key.ToString();

                    // Add throws if the day key is already present, as it is after a second set
                    // call.
                    dailyRewards.Add(de.Key.ToString(), dailyRewardData);
                    dailyRewardsList.Add(dailyRewardData);
                }
				

                IDictionary curCage = (IDictionary)userJson["current_cage"];
                // The current cage is put first in cages with index 0, and its theme becomes
                // currentTheme.
                cageData = new CageData(curCage, 0);
                cages.Add(cageData);
                currentTheme = cageData.themeId;
				userFriendData = new FriendData();
				userFriendData.Id=id;
				userFriendData.Level=level;
				userFriendData.FirstName=firstName;
				userFriendData.LastName=lastName;
				userFriendData.Experience=experience;
				userFriendData.ThumbUrl=picUrl;
				// Cages refers to the same list, so cages added below also appear here. clear
				// later swaps in a new list that this reference does not follow.
				userFriendData.Cages=cages;
                IList<object> userCageList = (List<object>)userInfo[ "user_cages" ];
                // Starts at 1, so the first user_cages entry is never read, and it also skips any
                // entry with the current cage's id. The index passed to CageData is the position
                // in user_cages, not in cages: with three entries where entry 1 matches the
                // current cage, only entry 2 is added, as cages[1] with index 2.
                for ( int i = 1; i < userCageList.Count; i++ )
                {
                    IDictionary o = (IDictionary)userCageList[i];
                    // Here cageData is still the current-cage property; the local of the same name
                    // declared inside the if hides it only there.
                    if (!o["user_cage_id"].ToString().Equals(cageData.userCageId))
                    {
                        CageData cageData = new CageData(o, i);
                        cages.Add(cageData);
                    }
                }
                // When user_themes is null, userThemeIds keeps its previous value. Each theme
                // without a theme_id is stored as "1".
                if (userInfo["user_themes"] != null)
                {
                    IList<object> themesList = (List<object>)userInfo["user_themes"];
                    userThemeIds = new string[themesList.Count];
                    for (int i = 0; i < themesList.Count; i++)
                    {
                        IDictionary themeDic = (IDictionary)themesList[i];
                        string themeId = util.Util.OptString(themeDic, "theme_id", "1");
                        userThemeIds[i] = themeId;
                    }
                }
                // Config is parsed before the elixir loop and the inventory limits, which both
                // read from it.
                configData = new ConfigData((IDictionary)userJson["config"]);
                
                if (userInfo.Contains("clan"))
                {
                    clanData = new ClanData((IDictionary)userInfo["clan"]);
                    // The member with this user's id sets clanRole. If none matches, clanRole
                    // keeps its previous value, which is the empty string on a fresh instance.
                    for (int j = 0; j < clanData.getMembersDataList().Count; j++ )
                    {
                        if (clanData.getMembersDataList()[j].userId.Equals(id))
                        {
                            clanRole = clanData.getMembersDataList()[j].role;
                        }
                    }
                }
                // elixirs is required. Each elixir takes its groupId from the config elixir with
                // the same id and keeps whatever ElixirData set when none matches.
                IList<object> elixirList = (List<object>)userInfo["elixirs"];
                for (int i = 0; i < elixirList.Count; i++)
                {
                    ElixirData elixirData = new ElixirData((IDictionary)elixirList[i]);
                    for (int j = 0; j < configData.elixirDataList.Count; j++)
                    {
                        if (elixirData.id == configData.elixirDataList[j].id)
                        {
                            elixirData.groupId = configData.elixirDataList[j].groupId;
                        }
                    }
                    elixirDataList.Add(elixirData);
                }
                // userInventoryType selects the config inventory entry that supplies both limits;
                // a type that inventoryList cannot index throws and stops parsing.
                userInventoryBirdsLimit = configData.inventoryList[userInventoryType].maxBirds;
                userInventoryItemsLimit = configData.inventoryList[userInventoryType].maxItems;

                serverTime = util.Util.OptLong(userInfo, "server_time", 0);

                if (userJson.Contains("friends"))
                {
                    IList<object> friendsDataJson = (List<object>)userJson["friends"];
                    for (int j = 0, jd = friendsDataJson.Count; j < jd; j++)
                    {
                        FriendData friendData = new FriendData((IDictionary)friendsDataJson[j]);
                        friendsDataList.Add(friendData);
                    }

                    // Sort orders the friends by level, highest first, once they are all loaded.
                    Sort();
                }
				
				if (userJson.Contains("friend_requests"))
                {
					IList<object> friendRequestsDataJson = (List<object>)userJson["friend_requests"];
					// Friend requests are not stored on this object; they go straight to
					// FriendsManager.
					manager.FriendsManager.GetInstance().InitFriendRequestLists(friendRequestsDataJson);
				}

                if (userJson.Contains("clan_levels"))
                {
                    IList<object> ClanLevelsDataJson = (List<object>)userJson["clan_levels"];
                    for (int j = 0, jd = ClanLevelsDataJson.Count; j < jd; j++)
                    {
                        ClanLevelData clanLevel = new ClanLevelData((IDictionary)ClanLevelsDataJson[j]);
                        clanLevelDataList.Add(clanLevel);
                        // Each pass replaces ClubBoostDataList, so it ends as the boosts list of
                        // the last clan level in the payload. It stays as before when clan_levels
                        // is empty.
                        ClubBoostDataList = clanLevel.ClanBoostsList;
                    }
                }
                if (userInfo.Contains("unlocked_pet_ids"))
                {
                    IList<object> unlockedPetIdsList = (List<object>)userInfo["unlocked_pet_ids"];

                    // unlocked_pet_ids may be present but null, which leaves userUnlockedPetIds as
                    // it was.
                    if (unlockedPetIdsList != null)
                    {
                        for (int i = 0; i < unlockedPetIdsList.Count; i++)
                        {
                            userUnlockedPetIds.Add(unlockedPetIdsList[i].ToString());
                        }
                    }
                }
                if (userInfo.Contains("completed_card_ids") && userInfo["completed_card_ids"] != null)
                {
                    IList<object> completedCardIdsList = (List<object>)userInfo["completed_card_ids"];

                    for (int i = 0; i < completedCardIdsList.Count; i++)
                    {
                        completedCardIds.Add(completedCardIdsList[i].ToString());
                    }
                }
                if (userInfo.Contains("user_cards"))
                {
                    IList<object> usersCardsList = (List<object>)userInfo["user_cards"];
                    for (int i = 0; i < usersCardsList.Count; i++)
                    {
                        CardData userCard = new CardData((IDictionary)usersCardsList[i]);
                        userCardDataList.Add(userCard);
                    }
                }
                
                if (userInfo.Contains("user_tokens"))
                {
                    IList<object> userTokensList = (List<object>)userInfo["user_tokens"];
                    for (int i = 0; i < userTokensList.Count; i++)
                    {
                        TokenData userToken = new TokenData((IDictionary)userTokensList[i]);
                        userTokenDataList.Add(userToken);
                    }
                }
                

                if (userInfo.Contains("user_offers"))
                {
                    // Offers are passed raw to SpecialOfferManager rather than stored on this
                    // object.
                    manager.SpecialOfferManager.GetInstance().Init(userInfo["user_offers"]);
                }
                if (userInfo.Contains("rewarded_ads"))
                {
                    rewardedAdIds = new List<int>();
                    IList usersRewardedAdsIdList = (List<object>)userInfo["rewarded_ads"];
                    for (int i = 0; i < usersRewardedAdsIdList.Count; i++)
                    {
                        // Each id is turned to text and parsed, so the ids must be whole numbers
                        // in int range.
                        rewardedAdIds.Add(int.Parse(usersRewardedAdsIdList[i].ToString()));
                    }
                }

                if (userInfo.Contains("user_items_count"))
                {
                    IList<object> userItemCountList = (List<object>)userInfo["user_items_count"];
                    for (int i = 0; i < userItemCountList.Count; i++)
                    {
                        IDictionary userItemCount = (IDictionary)userItemCountList[i];
                        // Add throws on a repeated item_id, and a missing item_id gives a null
                        // key, which a Dictionary rejects; either one ends parsing.
                        userItemsCount.Add(
                            util.Util.OptString(userItemCount, "item_id", null),
                            util.Util.OptInt(userItemCount, "item_count", 0));
                    }
                }
                
                if (userInfo.Contains("user_gifts"))
                {
                    IList<object> userGiftsList = (List<object>)userInfo["user_gifts"];
                    GiftData giftData = null;
                    for (int i = 0; i < userGiftsList.Count; i++)
                    {

                        giftData = new GiftData((IDictionary)userGiftsList[i]);
                        giftsList.Add(giftData);
                    }
                }

                if (userInfo.Contains("user_sent_gifts_info"))
                {
                    IDictionary user_sent_gifts_Info = userInfo["user_sent_gifts_info"] as IDictionary;
                    remainingTimeForGiftingPhase = util.Util.OptInt(user_sent_gifts_Info, "remaining_time_for_gifting_phase", 0);
                    // receiver_ids is required once user_sent_gifts_info is present; each id is
                    // parsed to int and added to giftBlockedFriends.
                    IList<object> receiverIds = (List<object>)user_sent_gifts_Info["receiver_ids"];
                    for (int i = 0; i < receiverIds.Count; i++)
                    {
                        giftBlockedFriends.Add(int.Parse(receiverIds[i].ToString()));
                    }
                }

                if (userInfo.Contains("friends_help_info"))
                {
                    IDictionary help = userInfo["friends_help_info"] as IDictionary;
                    remainigTimeForHelp = util.Util.OptInt(help, "remaining_time", 0);
                    // friend_ids is required once friends_help_info is present; the ids are kept
                    // as strings.
                    IList<object> ids = (List<object>)help["friend_ids"];
                    for (int i = 0; i < ids.Count; i++)
                    {
                        userHelpedFriendIds.Add(ids[i].ToString());
                    }
                }
                
                // A null food_contract skips the contract and leaves userFoodContractData as it
                // was.
                IDictionary foodContractData = (IDictionary)userInfo["food_contract"];
                if (foodContractData != null)
                {
                    userFoodContractData = new UserFoodContractData(foodContractData);
                }
                

                // Runs last, and only when every step above succeeded.
                SetGiftsTimer();

            }
            catch (Exception e)
            {
                manager.HttpClientManager.getInstance().SendLog(e);
                UnityEngine.Debug.LogException(e);
            }

        }

        /// <summary>
        /// Counts one more of the item, starting a new entry at 1 for an item id not yet seen.
        /// </summary>
        public void AddItemCount(ItemData itemData)
        {
            if (userItemsCount.ContainsKey(itemData.itemId))
            {
                userItemsCount[itemData.itemId]++;
            } else
            {
                userItemsCount.Add(itemData.itemId, 1);
            }
        }

        /// <summary>
        /// Linear scan with string equality; returns false when the id is absent or the list is
        /// empty.
        /// </summary>
        public bool CheckIfPetIsUnlocked(string id)
        {
            for (int i = 0; i < userUnlockedPetIds.Count; i++)
            {
                if (userUnlockedPetIds[i].Equals(id))
                    return true;
            }
            return false;

        }

        /// <summary>
        /// Returns the first card with the id, or null. UpdateUserCard relies on the null to choose
        /// between merging and adding.
        /// </summary>
        public CardData GetUserCardById(int id)
        {
            CardData retCard = null;
			for (int i = 0; i < userCardDataList.Count; i++)
			{
				if (userCardDataList[i].id == id)
				{
                    retCard = userCardDataList[i];
					break;
				}
			}
            return retCard;
		}

	    /// <summary>
	    /// Merges by id. An owned card gains the incoming count: an owned count of 2 plus an
	    /// incoming 3 gives 5. Otherwise the passed object itself is added, so later changes to it
	    /// show in userCardDataList.
	    /// </summary>
	    public void UpdateUserCard(CardData cardData)
	    {
			CardData userCard = GetUserCardById(cardData.id);
			if (userCard != null)
			{
				userCard.count = userCard.count + cardData.count;
			} else
			{
				userCardDataList.Add(cardData);
            }
		}

        /// <summary>
        /// Same first-match search as GetUserCardById, run over tokens; returns null when none
        /// matches.
        /// </summary>
        public TokenData GetUserTokenById(int id)
        {
            TokenData retToken = null;
            for (int i = 0; i < userTokenDataList.Count; i++)
            {
                if (userTokenDataList[i].id == id)
                {
                    retToken = userTokenDataList[i];
                    break;
                }
            }
            return retToken;
        }

        /// <summary>
        /// Adds the incoming count to an owned token with the same id, or stores the passed object
        /// itself when none exists.
        /// </summary>
        public void UpdateUserToken(TokenData tokenData)
        {
            TokenData userToken = GetUserTokenById(tokenData.id);
            if (userToken != null)
            {
                userToken.count = userToken.count + tokenData.count;
            }
            else
            {
                userTokenDataList.Add(tokenData);
            }
        }

	/// <summary>
	/// Parses completed_goals from the user_info kept by set, so set must run first. For example,
	/// "3,7,12" yields {3, 7, 12}. An empty string leaves claimedGoalsIds unchanged, and an empty
	/// segment such as "3,,7" makes int.Parse throw.
	/// </summary>
	public void GetClaimedGoasIds()
	{
        string claimedGoals = util.Util.OptString(userJs, "completed_goals", string.Empty);
		if (claimedGoals != null && !claimedGoals.Equals( string.Empty)) 
		{
			char[] separator = new char[] { ',' };
			string[] goalsIdsString = claimedGoals.Split( separator );

			claimedGoalsIds = new long[goalsIdsString.Length];

			for (int i = 0; i < goalsIdsString.Length; i++) {
				// Each part goes through int.Parse before widening to long, so an id beyond int
				// range throws.
				claimedGoalsIds[i] = int.Parse( goalsIdsString[i] );
			}
		}
	}

        /// <summary>
        /// Returns the first clan level with that level number, or null when none matches.
        /// </summary>
        public ClanLevelData GetClanLevelDataByLevel(int level)
        {
            for (int i = 0; i < clanLevelDataList.Count; i++)
            {
                if (clanLevelDataList[i].Level == level)
                    return clanLevelDataList[i];
            }
            return null;
        }

		/// <summary>
		/// Registers a new timer with GameScene.instance on every call; each completion adds 1 to
		/// serverTime through onServerTimerComplete.
		/// </summary>
		public void setServerTimeTimer()
		{
			serverTimeTimer = new util.Timer (1.0f, true, true);
			serverTimeTimer.completeTimerHandler += onServerTimerComplete;
			GameScene.instance.AddUpdateable (serverTimeTimer);
		}

		public void onServerTimerComplete()
		{
			serverTime = serverTime + 1;
		}

		/// <summary>
		/// Scans every cage and keeps the last match, so curCage is left unchanged when no cage has
		/// that id. A null userCageId throws.
		/// </summary>
		public void setCurCageByCageId( string userCageId )
		{
			for (int i = 0; i < cages.Count; i++) 
			{
				if( userCageId.Equals( cages[i].userCageId ) )
				{
					curCage = i;
				}
			}
		}

		/// <summary>
		/// Replaces claimTimer with a new timer whose completions count down gift claim times; set
		/// calls this last.
		/// </summary>
		public void SetGiftsTimer()
		{
			claimTimer = new util.Timer(1.0f, true, true);
			claimTimer.completeTimerHandler += OnGiftTimerComplete;
		}

		/// <summary>
		/// Lowers each positive ClaimTime by one, so it stops at 0 instead of going below it.
		/// </summary>
		public void OnGiftTimerComplete()
		{
			for (int i = 0; i < giftsList.Count; i++)
			{
				if (giftsList[i].ClaimTime > 0)
				{
					giftsList[i].ClaimTime--;
				}
			}
		}

		/// <summary>
		/// Returns the first cage with the id, or null. A null userCageId throws on Equals.
		/// </summary>
		public CageData getCageDataByUserCageId(string userCageId)
		{
			CageData cageData = null;
			
			for ( int i = 0; i < cages.Count; i++ )
			{
				if( userCageId.Equals( cages[i].userCageId ) )
				{
					cageData = cages[i];
					break;
				}
			}
			
			return cageData;
		}

		/// <summary>
		/// Compares with FriendData.Equals against currentFriend and keeps the last match; -1 means
		/// currentFriend is not in the list.
		/// </summary>
		public int getCurrentFriendIndex()
		{
			int index = -1;
			
			for ( int i = 0; i < friendsDataList.Count; i++ )
			{
				if( friendsDataList[i].Equals( this.currentFriend ) )
				{
					index = i;
				}
			}
			
			return index;
		}
		
		/// <summary>
		/// Returns the first friend with the id, or null when none matches or the list is null.
		/// </summary>
		public FriendData getFriendById(string friendId)
		{
			FriendData friendData = null;

			if (friendsDataList != null)
			{
				for (int i = 0; i < friendsDataList.Count; i++)
				{
					if (friendId.Equals (friendsDataList [i].Id)) 
					{
						friendData = friendsDataList [i];
						break;
					}
				}
			}

			return friendData;
		}
		
		/// <summary>
		/// Exchange sort by Level, highest first; it runs in O(n²) and is not stable. For levels
		/// [3, 7, 5], i=0 swaps 3 and 7 to give [7, 3, 5], and i=1 swaps 3 and 5 to give [7, 5, 3].
		/// </summary>
		public void Sort()
		{
			int num = friendsDataList.Count;

			for(int i = 0;i<num-1;i++)
			{
				for (int j = i + 1; j < num; j++)
				{
					if (friendsDataList[i].Level < friendsDataList[j].Level)
					{
						FriendData temp = friendsDataList[i];
						friendsDataList[i] = friendsDataList[j];
						friendsDataList[j] = temp;
					}
				}}
		}

		/// <summary>
		/// Returns 0 both when this user's entry is first and when it is absent, so callers cannot
		/// tell the two cases apart.
		/// </summary>
		public int getUserFriendIndex()
		{
			for (int i = 0; i < friendsDataList.Count; i++)
			{
				if (friendsDataList[i].Id.Equals (this.id)) 
				{
					return i ;
				}
			}
			return 0;
		}

		/// <summary>
		/// Keeps userFriendData.Level in step with level. userFriendData is null until set builds
		/// it, so calling this earlier throws.
		/// </summary>
		public void LevelUp()
		{
			level++;
			userFriendData.Level = level;
		}
		
		/// <summary>
		/// Resets profile values to null or -1 and gives cages a fresh list. Other collections,
		/// cageData, userFriendData and the remaining fields keep their contents, and
		/// userFriendData.Cages still points at the old list.
		/// </summary>
		public void clear()
		{
			firstName		= null;
			lastName		= null;
			id 				= null;
			picUrl 			= null;
			fbId 			= string.Empty;
            
			isFirstTime 	= false;
			
			level 			= -1;
			experience 		= -1;
			coinSynced = coin 			= -1;
			feather 		= -1;
			food 			= -1;
			bone 			= -1;
			
			isChestEmpty 	= true;
			
			cages 			= new List<CageData>();
		}

        /// <summary>
        /// Falls back to NO_CLAN_ID when clanData is null.
        /// </summary>
        public string getClanId()
        {
            string clanId = NO_CLAN_ID;
            if (clanData != null)
            {
                clanId = clanData.clanId;
            }
            return clanId;
        }

        /// <summary>
        /// For each unlocked pet id, IsNotFound is set to true once a bird with that id turns up in
        /// any cage or, failing that, in the inventory from InventoryManager. Ids with no match are
        /// returned in unlocked order.
        /// </summary>
        public List<string> getUnlockedAndNotOwnedCreatureIds()
        {
            List<string> unlockedAndNotOwnedCreatureList = new List<string>();
            for (int i = 0; i < userUnlockedPetIds.Count; i++)
            {
                bool IsNotFound = false;
                for (int j = 0; j < cages.Count; j++)
                {
                    for (int z = 0; z < cages[j].birdDataList.Count; z++)
                    {
                        if (cages[j].birdDataList[z].birdId.Equals(userUnlockedPetIds[i]))
                        {
                            IsNotFound = true;
                            break;
                        }
                    }
                    if (IsNotFound)
                        break;
                }

                if (!IsNotFound)
                {
                    List<BirdData> birdsList = manager.InventoryManager.GetInstance().GetInventoryCreatureList();

                    for (int j = 0; j < birdsList.Count; j++)
                    {
                        if (birdsList[j].birdId.Equals(userUnlockedPetIds[i]))
                        {
                            IsNotFound = true;
                            break;
                        }
                    }
                }

                if (!IsNotFound)
                {
                    unlockedAndNotOwnedCreatureList.Add(userUnlockedPetIds[i]);
                }    
            }
            return unlockedAndNotOwnedCreatureList;
        }
	}
	}
