/*
 * Builds one game configuration object from a JSON tree that MiniJSON has already deserialized. It
 * copies scalar settings into public fields and turns nested arrays and objects into typed lookup
 * tables. Those tables hold rewards, species, cage levels, pet levels and food, elixirs,
 * roulettes, payment packages, genes, avatars and breed categories. All parsing runs in the
 * constructor inside one try block, so the first missing key or bad cast stops the rest of the
 * load, and the catch logs and reports the error and shows a dialog. After construction,
 * getLowestPriceCage reads cageLevelsList together with the current user's level and cage count
 * from DataManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using util;
using manager;
using System.Collections;
using MiniJSON;
using DG.Tweening;

namespace data
{
	/// <summary>
	/// Plain holder of configuration values. Nearly every field is public and filled once by the
	/// constructor. Fields with initializers keep those values whenever parsing stops before it
	/// reaches them.
	/// </summary>
	public class ConfigData
	{
		public bool sendNotifications = true;
		public bool allowSharing = true;

		/// <summary>
		/// Filled from the "leveling" array in source order, so its length equals that array's
		/// length. Each element is parsed as an integer.
		/// </summary>
		public int[] leveling;

		/// <summary>
		/// Static, so every construction overwrites this one shared value for all instances. It is
		/// set from "enable_package_dialog" near the end of parsing.
		/// </summary>
		public static bool enablePackageDialog = false;

		public int chestMoney;
		public int chestExp;
		public int chestFeather;

		public int friendChestMoney;
		public int friendChestExp;

		public int happyMoney;
		public int happyExp;

		public int happyMoneyFriend;
		public int happyExpFriend;

		public int hungerMoney;
		public int hungerExp;

		public float feederMoney;
		public int feederExp;

		public float feederMoneyFriend;
		public int feederExpFriend;

		public int breedExp;
		public int buyBirdExp;
		public int buyItemExp;

		public int inviteBonus;
		public int instantGrowPrice;

		public int showUpdateDialog;
		public int updateVersion;
		public string updateDialogText;
		public string updateDialogUrl;

		public string shopTabName = "";
		
		public float happySpeed;
		public float hungerSpeed;

		public int friendsLimit;

		public bool showGoals;

		public bool showAdPackage;

		public int videoAdsLimit;

		public int elixirCraftUnlockLevel;

		public int videoAdsLimitDelayMin;

		public int goalVersion;

		public int adRewardFeathers;

		public bool showAchievemens;

		public int achievementVersion;

		public bool showCollections;

		public int collectionVersion;

		public int shopItemsVersion;

		public int  breedHappyMin;

		public bool showRoulette;
		public int rouletteDailyFreeSpinsCount;
		public int rouletteSpinFeather;

		public int pointRatioByLevel;
		public int pointRatioByRarity;

		public int rouletteRarityPercentLowMaxLevel;
		public int rouletteRarityPercentMiddleMaxLevel;

		public bool showPromo;
		public bool showAds;
		public bool showFishDialog;

		/// <summary>
		/// Not assigned by the constructor, so it stays null unless something else sets it.
		/// </summary>
		public IList<object> wolkingBirdSpecieJson;
		public int wpMaxBirdCount;
		public int wpMaxBirdColorCount;

		public bool enableGifts = false;

		public int enableCrossBreeding = 0;

		public int itemsDataVersion;

		public int freeSpeedupTime;

		public int hungerMinValueProcent;
		public int happyMinValueProcent;

		public int showEditCageLevel;

		public bool showDiscountOnFeatherPackages;
		public bool showDiscountOnCoinPackages;
		public bool showDiscountBadge;
		public int discountBadgeValue;
		
		/// <summary>
		/// Jagged arrays with one row of three floats per package. The first two source elements
		/// are swapped on load. These fields stay null when "payment_packages" has no "feather" or
		/// "coin" entry.
		/// </summary>
		public float[][] paymentPackagesFeathers;
		public float[][] paymentPackagesCoins;

		public int easterClaimFeather;

		public int oysterClaimFeather;

		public int oysterProduceTime;

		public bool showNewgamePlaybutton;
		public bool showPetgamePlaybutton;
		public bool showNewGameAnimatedPlayButton;
		
		public int fishUnlockFeather;
		public int itemUnlockFeather;
		public int themeUnlockFeather;

		public bool clearLocalCache;

		public bool enableHalloween;
		public bool enableChristmas;
		public bool showGiftBoxMessage;
		public int maxTypeCount;
		public bool enableEaster;
		
		public int createClanCoins;
		public int maxMembersInClan;
		
		public float clubExpCoefficient;
		
		public bool canShowClubExp;

		/// <summary>
		/// Stored as seconds-scale value: the configured number is multiplied by 3600 during
		/// parsing.
		/// </summary>
		public long removeFriendDelay;
		public int removeFriendLimit;
		
		public int friendChestElixirProb;
		public int elixirUnlockLevel;

		public int questUnlockLevel;
		
		public int dailyQuestsUnlockLevel;

		public int chestNotificationUnlockLevel;
		public int breedUnlockLevel;
		public int chestUnlockLevel;

		public int cleanCageFriendRewardProbability;
		public int cleanCageFriendRewardLimit;
		public int cleanCageFriendRewardDelay;
		
		public bool disablePayment;

		public int minPeriodToSetNotification = 1;

		public List<CageLevelData> cageLevelsList = new List<CageLevelData>();
		/// <summary>
		/// Outer key is the rarity key string from "pet_level_properties", and the inner key is the
		/// level key string. Each PetLevelData also receives that level string in its level field.
		/// </summary>
		public Dictionary<string, Dictionary<string,PetLevelData>> petLevelProperties = new Dictionary<string, Dictionary<string, PetLevelData>>();
		public Dictionary<string, PetFoodData> petFoodProperties = new Dictionary<string, PetFoodData>();
		public Dictionary<int, PetEconomyRatiosData> petEconomyRatios = new Dictionary<int, PetEconomyRatiosData>();
		/// <summary>
		/// Keyed by the entry names of "nests_cool_down_duration_datas". Each list keeps the source
		/// array order.
		/// </summary>
		public Dictionary<string, List<ItemCoolDownDurationData>> nestsDurationCoolDownDatas = new Dictionary<string, List<ItemCoolDownDurationData>>();
		/// <summary>
		/// elixirDataList and originalElixirDataList receive the same ElixirData references in the
		/// same order during parsing.
		/// </summary>
		public IList<ElixirData> elixirDataList = new List<ElixirData>();
		public IList<ElixirData> originalElixirDataList = new List<ElixirData>();
		public IList<ElixirData> craftedElixirDataList = new List<ElixirData>();
		/// <summary>
		/// Holds the first non-craft elixir seen for each groupId. Later ones with the same groupId
		/// are skipped rather than replacing it.
		/// </summary>
		public Dictionary<int, ElixirData> craftedElixirGroupId = new Dictionary<int, ElixirData>();

		public List<RouletteData> rouletteDataList = new List<RouletteData>();

		public Dictionary<string, List<CarouselCardData>> carouselDataList = new Dictionary<string, List<CarouselCardData>>();

		/// <summary>
		/// Keyed by the integer form of each "creatures_gen_rarity" key, with each value list
		/// parsed to integers in source order.
		/// </summary>
		public Dictionary<int, List<int>> creaturesGeneRarity = new Dictionary<int, List<int>>();
		/// <summary>
		/// Replaced by the raw "dog_rarity_max_level" object itself, so values remain untyped JSON
		/// objects.
		/// </summary>
		public IDictionary<string, object> dogRarityMaxLevels = new Dictionary<string, object>();

		public string fishAdventureMarketUri = "";

		public bool isShowTutorial = true;

		public bool sendHandledErrors = true;

		/// <summary>
		/// Fixed at 12 slots. The "roulette_staff" loop writes index i for each source element.
		/// </summary>
		public int[] rouletteStaffIds = new int[12];

		public Dictionary<int, SpecieData> specie = new Dictionary<int, SpecieData> ();

		public  IList<string> maleFemaleBirdSpecie = new List<string>();

		public  bool showBanner = true;

		public int giftDelayForFriend = 1;

		public  List <RewardData> giftsRewardList = new  List<RewardData>();
		public  int goalLimit = 5;

		public  int apiKey = 1;

		public bool setNotificationAlarm = true;
		public  int alarmRepeateInterval = 14400;
		/// <summary>
		/// Default product ids. They are used unless "payment_packages" supplies "coin_skus" or
		/// "feather_skus", which replace each array with a new 4-slot array.
		/// </summary>
		public string[] coin_skus = new string[] {"birdnew_coin_opt_2","birdnew_coin_opt_3","birdnew_coin_opt_4","birdnew_coin_opt_5"};
		public string[] feather_skus = new string[] {"birdnew_feather_opt_2","birdnew_feather_opt_3","birdnew_feather_op_4","birdnew_feather_opt_5"};

		public string newgamePlaybuttonAction = "";
		public string newgameTitle = "";

		public string petgamePlaybuttonAction = "";
		public string petgameTitle = "";
		public string petgamePackage = "";

		public string newGameAnimatedPlayButtonAction = "";
		public string newGameAnimatedPlayButtonPack = "";
		public string newGameAnimatedPlayButtonIcon = "";
		public string newGameAnimatedPlayButtonPackage = "";

		public int halloweenCandyDelayForFriend = 1;
		//how often will win a candy
		public int[] halloweenCandiesProbabilites = new int[] {10,20,30,40,50};
		public int christmasToyDelayrFriend = 1;

		/// <summary>
		/// Default used when parsing stops before "christmas_toys_probabilites"; otherwise it is
		/// replaced by an array sized to the JSON list.
		/// </summary>
		public int[] christmasToysProbabilites = new int[] { 10,20,30,40,50};

		public string packageStuffBackground = "";

		public int pullingSeconds = 3;

		public int pausePercentage = 10;

		/// <summary>
		/// Only used once, to sort foodContracts after all contracts are read.
		/// </summary>
		private FoodContractsComparator foodContractsComparator = new FoodContractsComparator();

		public  List<FoodContractData> foodContracts = new List<FoodContractData>();

		public List<RewardData> cleanCageReward=new List<RewardData>();
		public List<RewardData> cleanCageFriendReward=new List<RewardData>();

		/// <summary>
		/// Keyed by InventoryTypeData.id. A repeated id in "inventory_types" makes Add throw, which
		/// ends parsing in the catch block.
		/// </summary>
		public IDictionary<int, InventoryTypeData> inventoryList = new Dictionary<int, InventoryTypeData>();

		
		/// <summary>
		/// Groups CrossGeneData entries by geneID, with entries in each group kept in source order.
		/// </summary>
		public Dictionary<string, List<CrossGeneData>> geneList = new Dictionary<string, List<CrossGeneData>>();

		/// <summary>
		/// Groups avatar ids by level; a level that appears several times collects all its ids in
		/// one list.
		/// </summary>
		public Dictionary<int , List<string>> avatarsByLevel = new Dictionary<int, List<string>> ();

		public int questDogPointMaxProcent;

		/// <summary>
		/// breedProbabilities, breedSpinPrices and respinExpandPercents share the same integer id
		/// keys, taken from each "breed_categories" entry.
		/// </summary>
		public Dictionary<int, BreedProbability> breedProbabilities = new Dictionary<int, BreedProbability> ();

		public Dictionary<int, int[]> breedSpinPrices = new Dictionary<int, int[]> ();
		
		public Dictionary<int, int[]> respinExpandPercents = new Dictionary<int, int[]> ();

		public Dictionary<int, string> tokenIdNames = new Dictionary<int, string>();
		public Dictionary<int, string> geneIdNames = new Dictionary<int, string>();

		public IDictionary<string, HsvRangeData> hsvRangeTable = new Dictionary<string, HsvRangeData>();

		public int goalSkipFeather;

		public int sentGiftsLimit;

		public int sentGiftsTimer;

		public int visitGameNotification = 100;

		/// <summary>
		/// Reads every setting from configJson in a fixed order. Keys read with indexer plus
		/// int.Parse or float.Parse are required: on a MiniJSON dictionary a missing key yields
		/// null and ToString throws. Keys read through Util.OptInt or Util.OptString get the
		/// default argument passed there. A throw at any step skips all later assignments, leaving
		/// their field initializers in place.
		/// </summary>
		public ConfigData (IDictionary configJson)
		{
			try 
			{
				// A cast to List<object> matches what MiniJSON produces for JSON arrays; another
				// list type would throw InvalidCastException here.
				IList<object> levelingJson = (List<object>)configJson ["leveling"];
				leveling = new int[levelingJson.Count];
				for (int i=0; i < levelingJson.Count; i++) {
					leveling [i] = int.Parse (levelingJson [i].ToString ());
				}
				// Required key, so a config without "visit_game_notif_delay" ends parsing right
				// after leveling is filled.
				visitGameNotification = int.Parse(configJson ["visit_game_notif_delay"].ToString ());
				
				// Only the exact value 1 turns notifications on; 0, 2 or a missing key with
				// default 0 all give false.
				this.sendNotifications = Util.OptInt(configJson, "send_notifications", 0) == 1;

				chestMoney=int.Parse(configJson ["chest_money"].ToString());
				chestExp=int.Parse(configJson ["chest_exp"].ToString());
				chestFeather=int.Parse(configJson ["chest_feather"].ToString());

				friendChestMoney=int.Parse(configJson ["friend_chest_money"].ToString());
				friendChestExp=int.Parse(configJson ["friend_chest_exp"].ToString());

				happyMoney=int.Parse(configJson ["happy_money"].ToString());
				happyExp=int.Parse(configJson ["happy_exp"].ToString());

				happyMoneyFriend=int.Parse(configJson ["friend_happy_money"].ToString());
				happyExpFriend=int.Parse(configJson ["friend_happy_exp"].ToString());
				
				breedHappyMin = int.Parse (configJson ["breed_happy_min"].ToString ());

				hungerMoney=int.Parse(configJson ["hunger_money"].ToString());
				hungerExp=int.Parse(configJson ["hunger_exp"].ToString());


				pointRatioByLevel=int.Parse(configJson ["point_ratio_by_level"].ToString());
				pointRatioByRarity=int.Parse(configJson ["point_ratio_by_rarity"].ToString());

				feederMoney=float.Parse(configJson ["feeder_money"].ToString());
				feederExp=int.Parse(configJson ["feeder_fill_exp"].ToString());
				
				feederMoneyFriend=float.Parse(configJson ["friend_feeder_money"].ToString());
				feederExpFriend=int.Parse(configJson ["friend_feeder_fill_exp"].ToString());


				// Each element must be a JSON object, since it is cast to IDictionary before
				// RewardData reads it.
				List<object> cleanCageRewardList = (List<object>)configJson["clean_cage_reward"];
				for (int i = 0; i < cleanCageRewardList.Count; i++) 
				{
					RewardData rewardData=new RewardData((IDictionary)cleanCageRewardList [i]);
					cleanCageReward.Add(rewardData);
				}
				List<object> cleanCageFriendRewardList = (List<object>)configJson["clean_cage_friend_reward"];
				for (int i = 0; i < cleanCageFriendRewardList.Count; i++) {
					RewardData rewardData=new RewardData((IDictionary)cleanCageFriendRewardList [i]);
					cleanCageFriendReward.Add(rewardData);
				}
				// Optional keys with defaults. For example, an absent probability key gives 20,
				// while absent limit and delay give 0.
				cleanCageFriendRewardProbability = Util.OptInt (configJson, "clean_cage_friend_reward_probability",20);
				cleanCageFriendRewardLimit = Util.OptInt (configJson, "clean_cage_friend_reward_limit",0);
				cleanCageFriendRewardDelay = Util.OptInt (configJson, "clean_reward_delay_for_friend",0);
				
				
				
				breedExp=int.Parse(configJson ["breeding_exp"].ToString());
				maxTypeCount=int.Parse(configJson ["max_type_count"].ToString());

				showEditCageLevel = int.Parse (configJson ["show_edit_cages_level"].ToString ());
				
				elixirCraftUnlockLevel = int.Parse (configJson ["elixir_craft_unlock_level"].ToString ());
				
				enableCrossBreeding = int.Parse (configJson ["enable_cross_breeding"].ToString ());

				freeSpeedupTime = int.Parse (configJson ["free_speed_up_time"].ToString ());

				buyBirdExp=int.Parse(configJson ["buy_parrot_exp"].ToString());
				buyItemExp=int.Parse(configJson ["buy_item_exp"].ToString());
				friendChestElixirProb=int.Parse(configJson["friend_chest_elixir_prob"].ToString());
				elixirUnlockLevel=int.Parse(configJson["elixir_unlock_level"].ToString());
				
				questUnlockLevel=Util.OptInt(configJson,"quest_unlock_level",0);

				dailyQuestsUnlockLevel = Util.OptInt (configJson, "daily_quest_unlock_level",0);
				
				chestNotificationUnlockLevel = Util.OptInt (configJson, "chest_notification_unlock_level",0);
				breedUnlockLevel = Util.OptInt (configJson, "breed_unlock_level",0);
				
				questDogPointMaxProcent = Util.OptInt (configJson, "quest_dog_point_max_procent",70);
				
				// The keys are copied into an array first so they can be indexed by position, then
				// each key string is parsed as the integer species id.
				IDictionary specieJson = (IDictionary)configJson ["specie"];
				String[] specieKeys = new string[specieJson.Keys.Count];
				specieJson.Keys.CopyTo(specieKeys,0);
				
				SpecieData specieData;
				IDictionary specieDataJson;
				for (int i =0; i <specieJson.Count; i++) {
					specieData = new SpecieData ();
					specieDataJson = (IDictionary)specieJson [specieKeys [i]];
					specieData.name = Util.OptString (specieDataJson, "name", string.Empty);

					// Speed is optional per species. When absent, SpecieData keeps whatever speed
					// it starts with.
					if(specieDataJson.Contains("speed"))
					{
						specieData.speed = float.Parse(specieDataJson["speed"].ToString());
					}
					// Int32.Parse throws for a non-numeric species key, and Add throws if two keys
					// parse to the same number, such as "1" and "01".
					specie.Add(Int32.Parse (specieKeys [i]), specieData);
				}

				
				
				
				
				hungerMinValueProcent = int.Parse (configJson ["hunger_min_value"].ToString ());
				happyMinValueProcent = int.Parse (configJson ["happy_min_value"].ToString ());
				
				// Each cage upgrade entry becomes a CageLevelData in source order.
				// getLowestPriceCage depends on list positions lining up with the user's cage
				// count.
				IList carsJson = (IList)configJson ["cages_upgrade"];
				CageLevelData cageLevelData = null;
				for (int i =0; i < carsJson.Count; i++) {
					cageLevelData = new CageLevelData ((IDictionary) carsJson[i]);
					cageLevelsList.Add(cageLevelData);
				}
				
				// The JSON key becomes both the rarity field of the data object and the dictionary
				// key. A key "2" is stored as rarity 2.
				IDictionary petEconomyRatioJson = (IDictionary)configJson ["pet_economy_ratios"];
				PetEconomyRatiosData petEconomyRatiosData = null;
				foreach (DictionaryEntry entry in petEconomyRatioJson){
					petEconomyRatiosData = new PetEconomyRatiosData ((IDictionary) entry.Value);
					petEconomyRatiosData.rarity = int.Parse (entry.Key.ToString ());
					petEconomyRatios.Add (petEconomyRatiosData.rarity, petEconomyRatiosData);
				}


				IDictionary petLevelPropertiesJsonList = (IDictionary)configJson ["pet_level_properties"];

				PetLevelData petLevelData = null;
				IDictionary levelPropertiesDictionary = null;
				Dictionary<string, PetLevelData> levelsProperties;
				// Builds a fresh inner dictionary per rarity so levels of different rarities never
				// share a table.
				foreach (DictionaryEntry rarityEntry in petLevelPropertiesJsonList){
					levelPropertiesDictionary = (IDictionary)rarityEntry.Value;
					levelsProperties = new Dictionary<string, PetLevelData>();
					foreach (DictionaryEntry levelEntry in levelPropertiesDictionary)
					{
						petLevelData = new PetLevelData ((IDictionary) levelEntry.Value);
						petLevelData.level = levelEntry.Key.ToString();
						levelsProperties.Add(levelEntry.Key.ToString(), petLevelData);
					}
					petLevelProperties.Add(rarityEntry.Key.ToString(), levelsProperties);
				}


				// Keyed by PetFoodData.level. Two entries with the same level make Add throw and
				// stop parsing.
				IList<object> petFeedingTableList = (List<object>)configJson ["pet_food_properties"];

				PetFoodData petFoodData;
				for (int i = 0; i < petFeedingTableList.Count; i++) {
					petFoodData = new PetFoodData ((IDictionary) petFeedingTableList[i]);
					petFoodProperties.Add(petFoodData.level, petFoodData);
				}


				
				
				IDictionary foodContractsDictionary = (IDictionary)configJson["food_contracts"];
				FoodContractData foodData = null;
				// Contract ids come from the object keys, so a key "7" yields a contract with id 7
				// regardless of the value's contents.
				foreach (DictionaryEntry entry in foodContractsDictionary) {
					foodData = new FoodContractData ((IDictionary)entry.Value);
					foodData.id = int.Parse (entry.Key.ToString());
					foodContracts.Add(foodData);
				}
				// Sorted after all contracts are added because dictionary enumeration order is not
				// a defined order.
				foodContracts.Sort(foodContractsComparator);

				
				IList<object> maleFemaleBirdSpecieJson = (IList<object>)configJson ["male_female_birds_species"];
				for (int i =0; i < maleFemaleBirdSpecieJson.Count; i++) {
					maleFemaleBirdSpecie.Add (maleFemaleBirdSpecieJson [i].ToString ());
				}
				
				happySpeed = float.Parse(configJson ["happy_speed"].ToString());
				hungerSpeed = float.Parse(configJson ["hunger_speed"].ToString());
				
				inviteBonus = int.Parse (configJson ["invite_bonus"].ToString ());

				// Keyed by the name each HsvRangeData reads from its entry. A repeated name throws
				// on Add.
				IList<object> hsvRangeJson = (List<object>)configJson ["hsv_range"];
				for (int i = 0; i < hsvRangeJson.Count; i++) {
					IDictionary dictRangeValue = (IDictionary)hsvRangeJson [i];
					HsvRangeData rangeData = new HsvRangeData (dictRangeValue);
					hsvRangeTable.Add (rangeData.name, rangeData);
				}

				// Every elixir is added to both elixirDataList and originalElixirDataList; only
				// those with isCraft false go further.
				IList<object> elixirDataArray = (List<object>)configJson["elixirs"];
				
				for(int i = 0; i < elixirDataArray.Count; i++)
				{
					ElixirData elixirdt = new ElixirData((IDictionary)elixirDataArray[i]);
					elixirDataList.Add(elixirdt);
					originalElixirDataList.Add(elixirdt);

					// For example, with non-craft elixirs A(group 1), B(group 1) and C(group 2),
					// all three go into craftedElixirDataList. Only A and C go into
					// craftedElixirGroupId.
					if(!elixirdt.isCraft)
					{
						craftedElixirDataList.Add(elixirdt);
						
						if(!craftedElixirGroupId.ContainsKey(elixirdt.groupId))
						{
							craftedElixirGroupId.Add(elixirdt.groupId,elixirdt);
						}
					}
				}


				IList<object> roulettesDatas = (List<object>)configJson["roulettes"];
				
				for(int i = 0; i < roulettesDatas.Count; i++)
				{
					rouletteDataList.Add(new RouletteData((IDictionary)roulettesDatas[i]));
				}

				// Default 0 when absent, the same as leaving the fields uninitialized.
				rouletteRarityPercentLowMaxLevel = Util.OptInt (configJson, "roulette_rarity_percent_low_max_level",0);
				rouletteRarityPercentMiddleMaxLevel = Util.OptInt (configJson, "roulette_rarity_percent_middle_max_level",0);

				// Cast to the generic IDictionary<string, object>, which matches MiniJSON's object
				// type. Each value must be an array of objects.
				IDictionary<string, object> nestsDurationCoolDownDatasObject = (IDictionary<string, object>)configJson["nests_cool_down_duration_datas"];
				List<ItemCoolDownDurationData> itemCoolDownList = null;
				IList<object> durationDataArray = null;
				foreach (KeyValuePair<string, object> entry in nestsDurationCoolDownDatasObject)
				{
					durationDataArray = (IList<object>)entry.Value;

					itemCoolDownList = new List<ItemCoolDownDurationData>();

					for(int i = 0; i < durationDataArray.Count; i++)
					{
						itemCoolDownList.Add(new ItemCoolDownDurationData((IDictionary)durationDataArray[i]));
					}

					nestsDurationCoolDownDatas.Add (entry.Key.ToString(), itemCoolDownList);
				}

				// Assigned by reference, not copied into typed values, so callers must convert
				// each value themselves.
				dogRarityMaxLevels = (IDictionary<string, object>)configJson["dog_rarity_max_level"];

				// Each named group of creatures becomes a list of CarouselCardData in source
				// order, keyed by the same name.
				IDictionary<string, object> orderedCreaturesObject = (IDictionary<string, object>)configJson["ordered_creatures"];

				foreach (KeyValuePair<string, object> entry in orderedCreaturesObject)
				{
					IList<object> creatureObject = (IList<object>)entry.Value;
					List<CarouselCardData> creatureDataList = new List<CarouselCardData>();
					for(int i=0; i < creatureObject.Count; i++)
					{
						creatureDataList.Add(new CarouselCardData((IDictionary)creatureObject[i]));
					}

					carouselDataList.Add(entry.Key, creatureDataList);
				}

				IDictionary<string, object> creaturesGenRarityObject = (IDictionary<string, object>)configJson["creatures_gen_rarity"];
				foreach (KeyValuePair<string, object> entry in creaturesGenRarityObject)
				{
					// Parses each value into an int through its string form, so numbers stored as
					// 3 or as "3" both work.
					List<object> creatureGenRarityObject = (List<object>)entry.Value;
					int key = int.Parse(entry.Key);
					creaturesGeneRarity.Add(key, new List<int>());
					foreach(var geneRarity in creatureGenRarityObject)
					{
						creaturesGeneRarity[key].Add(int.Parse(geneRarity.ToString()));
					}
				}

				// These flags use != 0, unlike most flags here that require == 1. So a value of 2
				// turns a discount on here but would be false elsewhere.
				showDiscountOnFeatherPackages = Util.OptInt (configJson, "show_discount_on_feather_package", 0) != 0;
				showDiscountOnCoinPackages = Util.OptInt (configJson, "show_discount_on_coin_package", 0) != 0;
				showDiscountBadge = Util.OptInt (configJson, "show_discount_badge", 0) != 0;
				// Called without a default value, unlike the three discount flags above.
				discountBadgeValue = Util.OptInt(configJson, "discount_badge_value");
				
				// The "payment_packages" object is required: if it is absent, Contains is called
				// on null and parsing stops.
				IDictionary paymentPackages = (IDictionary)configJson ["payment_packages"];
				if(paymentPackages.Contains("feather"))
				{
					IList<object> featherPaymentPackagesArray = (List<object>)paymentPackages ["feather"];

					paymentPackagesFeathers = new float[featherPaymentPackagesArray.Count][];
					for(int i = 0; i < featherPaymentPackagesArray.Count; i++)
					{
						paymentPackagesFeathers[i] = new float[3];
						IList<object> paymentOption = (List<object>)featherPaymentPackagesArray[i];
						// Row layout is [source 1, source 0, source 2]. A source option [100,
						// 4.99, 10] is stored as [4.99, 100, 10].
						paymentPackagesFeathers[i][0] = float.Parse(paymentOption[1].ToString());
						paymentPackagesFeathers[i][1] = float.Parse(paymentOption[0].ToString());
						paymentPackagesFeathers[i][2] = float.Parse(paymentOption[2].ToString());				
					}

				}
				
				if(paymentPackages.Contains("coin"))
				{
					IList<object> coinPaymentPackagesArray = (List<object>)paymentPackages ["coin"];
	
					paymentPackagesCoins = new float[coinPaymentPackagesArray.Count][];
					for(int i = 0; i < coinPaymentPackagesArray.Count; i++)
					{
						paymentPackagesCoins[i] = new float[3];
						IList<object> paymentOption = (List<object>)coinPaymentPackagesArray[i];
						paymentPackagesCoins[i][0] = float.Parse(paymentOption[1].ToString());
						paymentPackagesCoins[i][1] = float.Parse(paymentOption[0].ToString());
						paymentPackagesCoins[i][2] = float.Parse(paymentOption[2].ToString());
					}
				}
				
				// The replacement array always has 4 slots, so a list with fewer entries leaves
				// the rest null, and the defaults are discarded.
				if(paymentPackages.Contains("coin_skus"))
				{
					IList<object> coinSkus = (List<object>)paymentPackages ["coin_skus"];
					
					coin_skus = new string[4];
					for(int i = 0; i < coinSkus.Count; i++)
					{
						coin_skus[i] = (string)coinSkus[i];
					}
				}
				
				if(paymentPackages.Contains("feather_skus"))
				{
					IList<object> featherSkus = (List<object>)paymentPackages ["feather_skus"];
					
					feather_skus = new string[4];
					for(int i = 0; i < featherSkus.Count; i++)
					{
						feather_skus[i] = (string)featherSkus[i];
					}
				}



				// "gifts" is required; every element becomes a RewardData in giftsRewardList.
				List<object> giftsJson = (List<object>)configJson["gifts"];
				RewardData awardData = null;
				for (int i = 0; i < giftsJson.Count; i++) 
				{
					awardData=new RewardData((IDictionary)giftsJson [i]);
					giftsRewardList.Add(awardData);
				}


				// The optional sections below are only read when their key exists, so configs
				// without them leave these dictionaries empty.
				if(configJson.Contains("gene_info"))
				{
					IList<object> geneInfo = (List<object>)configJson["gene_info"];
					
					for(int i = 0; i < geneInfo.Count; i++)
					{
						// The id is read without a default and the name defaults to null. A
						// repeated id makes Add throw.
						int id = Util.OptInt((IDictionary)geneInfo[i],"id");
						string name = Util.OptString((IDictionary)geneInfo[i],"gene_name",null);
						geneIdNames.Add(id,name);
					}
				}

				if(configJson.Contains("token_info"))
				{
					IList<object> tokenInfo = (List<object>)configJson["token_info"];
					
					for(int i = 0; i < tokenInfo.Count; i++)
					{
						int id = Util.OptInt((IDictionary)tokenInfo[i],"id");
						string name = Util.OptString((IDictionary)tokenInfo[i],"name",null);
						tokenIdNames.Add(id,name);
					}
				}

				// The extra brace block below only scopes the loop and has no effect on behaviour.
				if(configJson.Contains("avatar_level"))
				{
					IList<object> avatarLevel = (List<object>) configJson["avatar_level"];
					{
						for(int i=0;i<avatarLevel.Count;i++){
							IDictionary avatarItem = (IDictionary)avatarLevel[i];
							int level = Util.OptInt(avatarItem,"level",0);
							string avatatar_id = Util.OptString(avatarItem,"avatatar_id",null);

							// Appends to the existing list when the level was seen before.
							// Otherwise it starts a new single-item list for that level.
							if(avatarsByLevel.ContainsKey(level)){
								avatarsByLevel[level].Add(avatatar_id);
							}
							else{
								List<string> list = new List<string>();
								list.Add(avatatar_id);
								avatarsByLevel.Add(level, list);
							}
						}
					}
				}

				
				// "inventory_types" is required, unlike the optional sections just before it.
				IList<object> inventoryTypeList = (List<object>)configJson["inventory_types"];
				for(int i=0;i<inventoryTypeList.Count;i++){
					IDictionary inventoryData = (IDictionary)inventoryTypeList[i];
					InventoryTypeData itemData = new InventoryTypeData(inventoryData);
					inventoryList.Add(itemData.id,itemData);
				}

				
				// Fills rouletteStaffIds from index 0 in source order; slots past the list's
				// length keep 0.
				IList<object> rouletteStaffIdList = (List<object>)configJson["roulette_staff"];
				for(int i=0;i<rouletteStaffIdList.Count;i++){
					rouletteStaffIds[i] = int.Parse(rouletteStaffIdList[i].ToString());
				}

				// Defaults to 0 through OptInt without a default argument, so sharing is off when
				// the key is missing. The true initializer applies only if parsing stops earlier.
				allowSharing = Util.OptInt(configJson, "allow_sharing") == 1;

				shopItemsVersion = Util.OptInt(configJson, "shop_items_version");

				// A value of 0 falls back to 5. For example, "goal_limit": 0 gives 5, and
				// "goal_limit": 8 gives 8.
				goalLimit = Util.OptInt(configJson, "goal_limit") == 0 ? 5 : Util.OptInt(configJson, "goal_limit");
				
				goalVersion = Util.OptInt(configJson, "goal_list_version");


				showGoals = Util.OptInt(configJson, "show_goals") == 1;

				showAdPackage = Util.OptInt(configJson, "show_ad_package") == 1;

				// Explicit defaults apply when the keys are absent: 10 for the ads limit, 1440 for
				// its delay and 10 for goal skipping.
				videoAdsLimit = Util.OptInt(configJson, "video_ads_limit", 10);

				videoAdsLimitDelayMin = Util.OptInt(configJson, "video_ads_limit_delay", 1440);
				
				goalSkipFeather = Util.OptInt(configJson, "goal_skip_feather", 10);

				adRewardFeathers = Util.OptInt(configJson, "ad_reward_feathers", 0);

				achievementVersion = Util.OptInt(configJson, "achievemen_list_version");
				
				showAchievemens = Util.OptInt(configJson, "show_achievemens") == 1;

				collectionVersion = Util.OptInt(configJson, "collections_version");
				
				showCollections = Util.OptInt(configJson, "show_collections") == 1;

				showRoulette = Util.OptInt(configJson, "show_roulette") == 1;
				
				rouletteDailyFreeSpinsCount = Util.OptInt(configJson, "roulette_free_spins");

				rouletteSpinFeather = Util.OptInt(configJson, "roulette_spin_feather");

				friendsLimit = Util.OptInt(configJson, "friends_limit");

				showFishDialog = Util.OptInt(configJson, "show_fish_dialog") == 1;

				fishAdventureMarketUri = Util.OptString(configJson, "fish_url", string.Empty);

				showPromo = Util.OptInt(configJson, "show_promo") == 1;

				showAds = Util.OptInt(configJson, "show_ads") == 1;

				// The tutorial, banner and cache flags default to 1 and so are on unless the
				// config sets them to something other than 1.
				isShowTutorial = Util.OptInt(configJson, "tutorial_flag", 1) == 1;

				sendHandledErrors = Util.OptInt(configJson, "send_handled_errors", 0) == 1;

				wpMaxBirdCount = Util.OptInt(configJson, "wp_max_bird_count");
				
				wpMaxBirdColorCount = Util.OptInt(configJson, "wp_max_bird_color_count");

				showBanner = Util.OptInt(configJson, "show_banner", 1) == 1;

				clearLocalCache = Util.OptInt(configJson, "clear_local_cache", 1) == 1;
				
				enableGifts = Util.OptInt(configJson, "enable_gifts") == 1;

				giftDelayForFriend = Util.OptInt(configJson, "gift_delay_for_friend", 1);
				
				createClanCoins = Util.OptInt(configJson, "create_clan_coins", 1);

				pullingSeconds = Util.OptInt(configJson, "pulling_seconds", 1);

				maxMembersInClan = Util.OptInt(configJson, "max_members_in_clan", 1);
				
				// Required float key; placed among optional ones, so its absence stops parsing of
				// every later setting.
				clubExpCoefficient = float.Parse(configJson ["club_exp_coefficient"].ToString());

				canShowClubExp = Util.OptInt(configJson, "show_clubexp_view") == 1;

				itemsDataVersion = Util.OptInt(configJson, "items_data_version");

				showUpdateDialog = Util.OptInt(configJson, "show_update_dialog");
				updateVersion = Util.OptInt(configJson, "update_version");
				updateDialogText = Util.OptString(configJson, "update_dialog_text", string.Empty);
				updateDialogUrl = Util.OptString(configJson, "update_dialog_url", string.Empty);

				instantGrowPrice = Util.OptInt(configJson, "instant_grow_feather", 1);


				// Read as a long with default 1, so an absent key ends up as 3600 after the
				// multiplication below.
				removeFriendDelay = Util.OptLong(configJson, "remove_friend_delay", 1L);

				// A configured 2 becomes 7200; all code reading removeFriendDelay sees the scaled
				// value.
				removeFriendDelay *= 3600L;

				removeFriendLimit = Util.OptInt(configJson, "remove_friend_limit", 4);


				apiKey = Util.OptInt(configJson, "paypal_api_key", 1);

				oysterClaimFeather = Util.OptInt(configJson, "oyster_claim_feather");
				oysterProduceTime = Util.OptInt(configJson, "oyster_produce_time");

				fishUnlockFeather = Util.OptInt(configJson, "fish_unlock_feather", 0);
				itemUnlockFeather = Util.OptInt(configJson, "item_unlock_feather", 0);
				themeUnlockFeather = Util.OptInt(configJson, "theme_unlock_feather", 0);


				// The alarm flag defaults to off and the interval to 0 here, replacing the field
				// initializers true and 14400 whenever parsing reaches this point.
				setNotificationAlarm = Util.OptInt(configJson, "set_notification_alarm", 0) == 1;
				alarmRepeateInterval = Util.OptInt(configJson, "alarm_repeate_interval", 0);

				shopTabName = Util.OptString(configJson, "new_items_tab_name", "");

				easterClaimFeather = Util.OptInt(configJson, "easter_claim_feather", 0);


				showNewgamePlaybutton = Util.OptInt (configJson, "show_newgame_playbutton",0) == 1;
				newgamePlaybuttonAction = Util.OptString (configJson, "newgame_playbutton_action", "");
				newgameTitle = Util.OptString (configJson, "newgame_title", "");


				showPetgamePlaybutton = Util.OptInt (configJson, "show_petgame_playbutton",0) == 1;
				petgamePlaybuttonAction = Util.OptString (configJson, "petgame_playbutton_action", "");
				petgameTitle = Util.OptString (configJson, "petgame_title", "");
				petgamePackage = Util.OptString (configJson, "petgame_package", "");



				showNewGameAnimatedPlayButton = Util.OptInt (configJson, "show_newgame_animatedplaybutton",0) == 1;
				newGameAnimatedPlayButtonAction = Util.OptString (configJson, "newgame_animatedplaybutton_action", "");
				newGameAnimatedPlayButtonPack = Util.OptString (configJson, "newgame_animatedplaybutton_pack", "");
				newGameAnimatedPlayButtonIcon = Util.OptString (configJson, "newgame_animatedplaybutton_icon", "");
				newGameAnimatedPlayButtonPackage = Util.OptString (configJson, "newgame_animatedplaybutton_package", "");
			
				
				sentGiftsTimer = Util.OptInt(configJson,"sent_gifts_timer",0);
				sentGiftsLimit = Util.OptInt(configJson,"sent_gifts_limit",0);
				
				// Note the key read for the Christmas switch is "enable_christmas1".
				enableHalloween = Util.OptInt (configJson, "enable_halloween",0) == 1;
				halloweenCandyDelayForFriend = Util.OptInt (configJson, "hallowen_candy_delay",1);
				enableChristmas = Util.OptInt (configJson, "enable_christmas1",0) == 1;
				christmasToyDelayrFriend = Util.OptInt (configJson, "christmas_toy_delay",1);
				showGiftBoxMessage = Util.OptInt (configJson, "show_gift_message_box",0) == 1;


				// Both probability arrays are required and replace the default five-element arrays
				// with ones sized to the JSON lists.
				IList<object> halloweenCandiesProbabilitesArrayJson = (List<object>)configJson ["halloween_candies_probabilites"];
				halloweenCandiesProbabilites = new int[halloweenCandiesProbabilitesArrayJson.Count];
				for (int i = 0; i < halloweenCandiesProbabilitesArrayJson.Count; i++) {
					halloweenCandiesProbabilites [i] = int.Parse (halloweenCandiesProbabilitesArrayJson[i].ToString ());
				}
				
				IList<object> christmasToysProbabilitesArrayJson = (List<object>)configJson ["christmas_toys_probabilites"];
				christmasToysProbabilites = new int[christmasToysProbabilitesArrayJson.Count];
				for (int i = 0; i < christmasToysProbabilitesArrayJson.Count; i++) {
					christmasToysProbabilites [i] = int.Parse (christmasToysProbabilitesArrayJson[i].ToString ());
				}
				
				// "package_stuff" must exist, though its "background" entry is optional.
				IDictionary packageStuffJson = (IDictionary) configJson ["package_stuff"];
				if (packageStuffJson.Contains ("background")) {
					packageStuffBackground = (string)packageStuffJson ["background"];
				}
				enablePackageDialog = Util.OptInt (configJson, "enable_package_dialog",0) == 1;
				disablePayment = Util.OptInt (configJson, "disable_payment",0) == 1;

				// Defaults to 1, matching the field initializer.
				minPeriodToSetNotification=Util.OptInt (configJson, "min_period_toset_notification",1);

				
				// Each breed category fills breedProbabilities, breedSpinPrices and
				// respinExpandPercents under the same id.
				if(configJson.Contains("breed_categories"))
				{
					IList breedCategoriesjson = (IList)configJson["breed_categories"];
					BreedProbability item;
					{
						for(int i=0;i<breedCategoriesjson.Count;i++)
						{
							IDictionary breedProbabilityjson = (IDictionary)breedCategoriesjson[i];

							item = new BreedProbability ();
							item.name = breedProbabilityjson["name"].ToString();
							// "egg_probability" is itself a JSON string, so it is deserialized a
							// second time with MiniJSON. If that yields no object, the Contains
							// call below throws.
							string eggProbJson = breedProbabilityjson["egg_probability"].ToString();
							IDictionary eggProbabilityjson = MiniJSON.Json.Deserialize(eggProbJson) as IDictionary;
							// The three colour probabilities are optional and keep their defaults
							// when absent, while "parents" is required.
							if(eggProbabilityjson.Contains("randomly_mixed_colors"))
							{
								item.eggColoredProb1 = float.Parse (eggProbabilityjson["randomly_mixed_colors"].ToString());
							}
							if(eggProbabilityjson.Contains("nice_colors"))
							{
								item.eggColoredProb2 = float.Parse (eggProbabilityjson["nice_colors"].ToString());
							}
							if(eggProbabilityjson.Contains("priority_mother_father"))
							{
								item.eggColoredProb3 = float.Parse(eggProbabilityjson["priority_mother_father"].ToString());
							}
							item.eggParentProb = float.Parse (eggProbabilityjson["parents"].ToString());
							int id = int.Parse(breedProbabilityjson["id"].ToString());
							breedProbabilities.Add(id,item);
							
							// "spin_in_feathers" is also a JSON string. It must decode to an
							// object whose "f" entry is a list of integer prices.
							IDictionary breedSpinPrice = MiniJSON.Json.Deserialize(breedProbabilityjson["spin_in_feathers"].ToString()) as IDictionary;
							IList breedSpinPriceList = (List<object>)breedSpinPrice["f"];
							breedSpinPrices.Add(id, new int[breedSpinPriceList.Count]);
							for (int j=0;j<breedSpinPriceList.Count;j++)
							{
								breedSpinPrices[id][j] = int.Parse (breedSpinPriceList[j].ToString());
							}
							
							// "respin_expand_percents" decodes to a bare list. Each element
							// becomes one int in the array stored for this id.
							IList breedExpandRespinPercentsPriceList = MiniJSON.Json.Deserialize(breedProbabilityjson["respin_expand_percents"].ToString()) as IList;
							respinExpandPercents.Add(id, new int[breedExpandRespinPercentsPriceList.Count]);
							for (int j=0;j<breedExpandRespinPercentsPriceList.Count;j++)
							{
								respinExpandPercents[id][j] = int.Parse (breedExpandRespinPercentsPriceList[j].ToString());
							}
							
						}
					}
				}

				if(configJson.Contains("cross_gene_info"))
				{
					IList breedCategoriesjson = (IList)configJson["cross_gene_info"];
					{
						for(int i=0;i<breedCategoriesjson.Count;i++)
						{
							// Entries with an already seen geneID are appended to that gene's
							// list, so one id can map to several CrossGeneData.
							CrossGeneData gene = new CrossGeneData((IDictionary)breedCategoriesjson[i]);
							if(geneList.ContainsKey(gene.geneID))
							{
								geneList[gene.geneID].Add(gene);
							}
							else
							{
								List<CrossGeneData> list = new List<CrossGeneData>();
								list.Add(gene);
								geneList.Add(gene.geneID, list);
							}
						}
					}
				}

			} catch (Exception exc) {
				// Any failure above ends up here. The object is still constructed, holding
				// whatever fields were set before the throw.
				Debug.Log (exc.Message);
				Debug.Log (exc.StackTrace);
				// Sends the exception through the shared HTTP client before the user sees the
				// error dialog.
				HttpClientManager.getInstance ().SendLog (exc);
				GlobalScene currentScene = Camera.main.GetComponent<LoadingScene> ();
				if (currentScene == null) {
					currentScene = GameScene.instance;
				}
				
				// The user-facing dialog is the same for every parsing failure, whatever key or
				// cast caused it.
				DialogManager.GetInstance ().ShowSomethingWentWrong();
			}
		}
		/// <summary>
		/// Searches cage levels for one the player can next unlock. It starts at index 1 and
		/// returns the first entry whose level is at most the user's level and whose index is not
		/// below the user's cage count.
		/// </summary>
		public CageLevelData getLowestPriceCage () {
			int userLevel = DataManager.GetInstanse ().userData.level;
			for (int i = 1; i < cageLevelsList.Count; i++) {
				CageLevelData data = cageLevelsList [i];
				// i > cages.Count - 1 means i >= cages.Count. With 3 owned cages and user level
				// 10, indices 1 and 2 are skipped. Index 3 is returned if its level is 10 or less;
				// otherwise the search goes on to index 4.
				if (data.level <= userLevel && i > DataManager.GetInstanse().userData.cages.Count -1) {
					return data;
				}
			}

			// Returned when every candidate index is already owned or requires a higher level than
			// the user has.
			return null;
		}
	}
}
