/*
 * Builds Firebase Analytics events for game actions and sends them with
 * FirebaseAnalytics.LogEvent. Most Log methods first assemble their own Parameter array, then pass
 * it to InitBaseParamsAndMerge with a base event name and a numeric value. That method puts a
 * snapshot of the player in front of those parameters: id, level, currency balances, goals,
 * current cage, and a category looked up in the table that Init fills. The snapshot is added only
 * while user data and GameScene.instance both exist; otherwise only the event's own parameters are
 * sent. Several methods log under a composite name built from ids, but still pass the base
 * constant so the category lookup finds a key.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using util;
using data;
using System;

public class AnalyticsManager
{
	/// <summary>
	/// Each constant is both a Firebase event name and a key in the category table built by Init. A
	/// new event needs an entry there too, or building its base parameters throws.
	/// </summary>
	public static readonly string EVENT_TUTORIAL_STEPS = "tutorial_steps";
	public static readonly string EVENT_LEVEL_UP = "level_up";
	public static readonly string EVENT_PACK_BUY = "pack_buy";

	public static readonly string EVENT_CREATURE_BREED = "creature_breed";
	public static readonly string EVENT_CREATURE_BREED_END = "creature_breed_end";
	public static readonly string EVENT_CREATURE_SELL = "creature_sell";
	public static readonly string EVENT_CREATURE_MOVE = "creature_move";
	public static readonly string EVENT_CREATURE_LEVEL_UP = "creature_level_up";
	public static readonly string EVENT_CREATURE_COIN_COLLECT = "creature_coin_collect";
	public static readonly string EVENT_CREATURE_NURTURE_END = "creature_nurture_end";
	public static readonly string EVENT_CREATURE_NURTURE_START = "creature_nurture_start";
	public static readonly string EVENT_FROM_ROOM_COIN_COLLECT = "room_coin_collect";

	public static readonly string EVENT_ITEM_MOVE = "item_move";
	public static readonly string EVENT_ITEM_BUY = "item_buy";
	public static readonly string EVENT_ITEM_SELL = "item_sell";
	public static readonly string EVENT_THEME_BUY = "theme_buy";
	public static readonly string EVENT_ITEM_UPGRADE_START = "item_upgrade_start";
	public static readonly string EVENT_ITEM_UPGRADE_END = "item_upgrade_end";
	public static readonly string EVENT_BREED_SPEED_UP = "breed_speed_up";
	public static readonly string EVENT_NURSERY_SPEED_UP = "nursery_speed_up";
	public static readonly string EVENT_FOOD_UPGRADE_SPEED_UP = "food_upgrade_speed_up";
	public static readonly string EVENT_VIDEO_AD_COMPLETE = "video_ad_complete";
	public static readonly string EVENT_CROSS_PROMOTION_VIEW = "cross_promotion_view";
	public static readonly string EVENT_PROMOTION_INSTALL = "cross_promotion_install";
	public static readonly string EVENT_BUY_NEW_ROOM = "buy_new_room";
	public static readonly string EVENT_RATE_BUTTON_CLICK = "rate_button_click";

	public static readonly string EVENT_GOOGLE_SIGNUP = "google_signup";
	public static readonly string EVENT_FB_SIGNUP = "fb_signup";
	public static readonly string EVENT_PAYMENT = "payment";

	public static readonly string EVENT_ADD_FRIEND = "add_friend";
	public static readonly string EVENT_REMOVE_FRIEND = "remove_friend";
	public static readonly string EVENT_INVITE_FRIEND = "invite_friend";
	public static readonly string EVENT_SEND_GIFT = "send_gift";
	public static readonly string EVENT_CLAIM_GIFT = "claim_gift";
	public static readonly string EVENT_THROW_GIFT = "throw_gift";
	public static readonly string EVENT_HELP_FRIEND = "help_friend";

	public static readonly string EVENT_COMPLETE_GOAL = "complete_goal";
	public static readonly string EVENT_STORY_QUEST_COMPLETE = "story_quest_complete";
	public static readonly string EVENT_DAILY_QUEST_COMPLETE = "daily_quest_complete";
	public static readonly string EVENT_UPGRADE_ROOM = "upgrade_room";
	public static readonly string EVENT_OVEN_UPGRADE = "oven_upgrade";
	public static readonly string EVENT_OVEN_ORDER = "oven_order";
	public static readonly string EVENT_DIALOG = "event_dialog";
	public static readonly string EVENT_SCENE_NAME = "scene_name";
	public static readonly string EVENT_STORY_QUEST_START = "story_quest_start";
	public static readonly string EVENT_DAILY_QUEST_START = "daily_quest_start";

	/// <summary>
	/// Public and mutable, so other code can change it at any time; LogEventForDialog sends its
	/// current value as the "extension" parameter.
	/// </summary>
	public static string DIALOG_PARAMETER_EXTENSION = "empty";

	/// <summary>
	/// Backing field for the lazily created singleton exposed by the instance property.
	/// </summary>
	private static AnalyticsManager Instance;

	/// <summary>
	/// Refreshed from DataManager on each call that uses it, so it only holds the user data fetched
	/// most recently.
	/// </summary>
	private UserData userData;
	/// <summary>
	/// Maps each event constant to its category string; InitBaseParamsAndMerge reads it with the
	/// indexer, which throws KeyNotFoundException for any name not added in Init.
	/// </summary>
	private Dictionary<string, string> categorys = new Dictionary<string, string>();

	/// <summary>
	/// The first read creates the object, and the constructor fills the category table; every later
	/// read returns that same object until ClearInstance runs.
	/// </summary>
	public static AnalyticsManager instance
	{
		get
		{
			if (Instance == null)
			{
				Instance = new AnalyticsManager();
			}
			return Instance;
		}
	}

	/// <summary>
	/// Drops the singleton; the next read of instance builds a new object and runs Init again.
	/// </summary>
	public static void ClearInstance()
	{
		AnalyticsManager.Instance = null;
	}

	private AnalyticsManager()
	{
		Init();
	}

	/// <summary>
	/// Clear runs before the Adds because Dictionary.Add throws on a duplicate key. Each constant
	/// may therefore appear only once below.
	/// </summary>
	private void Init()
	{
		categorys.Clear();
		categorys.Add(EVENT_TUTORIAL_STEPS, "tutorial");
		categorys.Add(EVENT_LEVEL_UP, "level_up");
		categorys.Add(EVENT_PACK_BUY, "purchases_diamond");
		categorys.Add(EVENT_CREATURE_BREED_END, "creatures");
		categorys.Add(EVENT_CREATURE_BREED, "creatures");
		categorys.Add(EVENT_CREATURE_SELL, "creatures");
		categorys.Add(EVENT_CREATURE_MOVE, "creatures");
		categorys.Add(EVENT_CREATURE_NURTURE_END, "creatures");
		categorys.Add(EVENT_CREATURE_NURTURE_START, "creatures");
		categorys.Add(EVENT_CREATURE_LEVEL_UP, "creatures");
		categorys.Add(EVENT_CREATURE_COIN_COLLECT, "creatures");
		categorys.Add(EVENT_ITEM_MOVE, "");
		categorys.Add(EVENT_ITEM_BUY, "item_balance");
		categorys.Add(EVENT_ITEM_SELL, "item_balance");
		categorys.Add(EVENT_THEME_BUY, "item_balance");
		categorys.Add(EVENT_ITEM_UPGRADE_START, "");
		categorys.Add(EVENT_ITEM_UPGRADE_END, "");
		categorys.Add(EVENT_BREED_SPEED_UP, "speed_up");
		categorys.Add(EVENT_NURSERY_SPEED_UP, "speed_up");
		categorys.Add(EVENT_FOOD_UPGRADE_SPEED_UP, "speed_up");
		categorys.Add(EVENT_VIDEO_AD_COMPLETE, "ads");
		categorys.Add(EVENT_CROSS_PROMOTION_VIEW, "ads");
		categorys.Add(EVENT_PROMOTION_INSTALL, "ads");
		categorys.Add(EVENT_BUY_NEW_ROOM, "room");
		categorys.Add(EVENT_RATE_BUTTON_CLICK, "rate");
		categorys.Add(EVENT_GOOGLE_SIGNUP, "signup");
		categorys.Add(EVENT_FB_SIGNUP, "signup");
		categorys.Add(EVENT_PAYMENT, "purchases_money");
		categorys.Add(EVENT_ADD_FRIEND, "friends");
		categorys.Add(EVENT_REMOVE_FRIEND, "friends");
		categorys.Add(EVENT_INVITE_FRIEND, "friends");
		categorys.Add(EVENT_SEND_GIFT, "gifts");
		categorys.Add(EVENT_CLAIM_GIFT, "gifts");
		categorys.Add(EVENT_THROW_GIFT, "gifts");
		categorys.Add(EVENT_HELP_FRIEND, "gifts");
		categorys.Add(EVENT_COMPLETE_GOAL, "goals");
		categorys.Add(EVENT_STORY_QUEST_COMPLETE, "quests");
		categorys.Add(EVENT_DAILY_QUEST_COMPLETE, "quests");
		categorys.Add(EVENT_STORY_QUEST_START, "quests");
		categorys.Add(EVENT_DAILY_QUEST_START, "quests");
		categorys.Add(EVENT_UPGRADE_ROOM, "room");
		categorys.Add(EVENT_FROM_ROOM_COIN_COLLECT, "room");
		categorys.Add(EVENT_OVEN_UPGRADE, "oven");
		categorys.Add(EVENT_OVEN_ORDER, "oven");
		categorys.Add(EVENT_DIALOG, "dialog");
		categorys.Add(EVENT_SCENE_NAME, "scene");
	}

	/// <summary>
	/// Returns the base snapshot followed by secondParrams, the base snapshot alone, secondParrams
	/// alone, or an empty array, depending on state and input. paramValue becomes Firebase's
	/// standard value parameter, and eventName is used only for the category lookup. For example,
	/// LogScene passes one extra parameter, so with user data and a scene present it gets 13 base
	/// plus 1 = 14 parameters.
	/// </summary>
	public Parameter[] InitBaseParamsAndMerge(string eventName, float paramValue, Parameter[] secondParrams = null)
	{
		// Fetched on every call so the balances and level reflect the moment the event is logged,
		// not when the manager was created.
		userData = DataManager.GetInstanse().userData;

		// Both conditions must hold to build the snapshot. When either is missing, the category
		// table and the cage lookups are not touched at all.
		if (userData != null && GameScene.instance != null)
		{
			int goalsCount = 0;
			string goalsAsString = "not_initialized";

			// Before GoalManager is initialized, the snapshot reports a goal count of 0 and the
			// marker text "not_initialized" instead of querying goals.
			if (manager.GoalManager.isInitialized)
			{
				goalsCount = manager.GoalManager.getInstance().GetCurrentGoalsCount();
				goalsAsString = manager.GoalManager.getInstance().GetCurrentGoalsAsString();
			}

			// Holds exactly 13 entries. The category indexer throws if eventName is not a key of
			// the table, so callers that log under composite names must pass the base constant
			// here.
			Parameter[] parameters = new Parameter[]
			{
				new Parameter("user_id", userData.id),
				new Parameter(FirebaseAnalytics.ParameterLevel, userData.level),
				new Parameter(FirebaseAnalytics.ParameterValue, paramValue),
				new Parameter("diamond_balance", userData.feather),
				new Parameter("bone_balance", userData.bone),
				new Parameter("money_balance", userData.coin),
				new Parameter("food_balance", userData.food),
				new Parameter("exp_value", userData.experience),
				new Parameter("category", categorys[eventName]),
				new Parameter("current_goal_count", goalsCount),
                new Parameter("goals", goalsAsString),
				new Parameter("current_cage_id", DataManager.GetInstanse().GetUserCurCage().cageId),
				new Parameter("current_cage_index", DataManager.GetInstanse().GetUserCurCage().index)
			};

			// Base parameters always come first and the caller's parameters follow, keeping their
			// own order. An empty secondParrams gives the base array unchanged.
			if (secondParrams != null && secondParrams.Length > 0)
			{
				// Example: 13 base plus 4 extra parameters gives a 17-slot array; the second copy
				// starts writing at index 13.
				Parameter[] mergedWithBaseParams = new Parameter[parameters.Length + secondParrams.Length];
				Array.Copy(parameters, mergedWithBaseParams, parameters.Length);
				Array.Copy(secondParrams, 0, mergedWithBaseParams, parameters.Length, secondParrams.Length);
				return mergedWithBaseParams;
			}
			else
			{
				return parameters;
			}
		}
		else
		{
			// Without user data or a scene, the caller's array is returned as is. This can be an
			// empty array passed by the caller.
			if (secondParrams != null)
			{
				return secondParrams;
			}
			else
			{
				// A fresh zero-length array, so LogEvent still receives a non-null parameter list.
				Parameter[] parameters = new Parameter[0];
                return parameters;
			}
		}
	}

	/// <summary>
	/// Turns each dictionary entry into a parameter named by its key; for example, {3: 5} gives
	/// "rarity_id_3" with value 5. The order follows the dictionary's enumeration.
	/// </summary>
	private Parameter[] CreateRarityCountsParams(Dictionary<int, int> raritysCounts)
	{
		List<Parameter> parameters = new List<Parameter>();
		Parameter param = null;

		foreach (var pair in raritysCounts)
		{
			param = new Parameter("rarity_id_" + pair.Key, pair.Value);
			parameters.Add(param);
		}

		return parameters.ToArray();
    }

	/// <summary>
	/// Sets the Firebase user id and user properties from the current user data; the values stay
	/// attached to later events until they are set again.
	/// </summary>
	public void SetUserProperties()
	{
		userData = DataManager.GetInstanse().userData;

		FirebaseAnalytics.SetUserId(userData.id);
		FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.ParameterLevel, userData.level.ToString());

		// The "market" property takes the build's configuration version constant, not a value from
		// the user record.
		FirebaseAnalytics.SetUserProperty("market", UtilConstants.CONFIG_VERSION);
		FirebaseAnalytics.SetUserProperty("paying_user", userData.isPayingUser.ToString());

		FirebaseAnalytics.SetUserProperty("registration_date", userData.registrationDate);
	}

	/// <summary>
	/// Logs a scene change under the scene_name event, with the scene name stored in a parameter of
	/// that same name.
	/// </summary>
	public void LogScene(string sceneName)
	{
		Parameter[] secondParams = new Parameter[]
		{
			new Parameter(EVENT_SCENE_NAME, sceneName)
		};

		// This checks only user data. If GameScene.instance is missing, InitBaseParamsAndMerge
		// still returns just secondParams, so the result matches the else branch.
		if (DataManager.GetInstanse().userData != null)
		{
			Parameter[] mergedWithBaseParams = InitBaseParamsAndMerge(EVENT_SCENE_NAME, 0, secondParams);
			FirebaseAnalytics.LogEvent(EVENT_SCENE_NAME, mergedWithBaseParams);
		}
		else
		{
			FirebaseAnalytics.LogEvent(EVENT_SCENE_NAME, secondParams);
		}
	}

	/// <summary>
	/// promotion games reward type may by coin or feather(diamond)
	/// </summary>
	/// <param name="ad">ad data</param>
	public void LogCrossPromotionAdComplete(string eventName, AdData ad)
	{
		// These four fields are the ad's own data. eventName must be a key of the category table
		// whenever user data and a scene are present.
		Parameter[] secondParams = new Parameter[]
		{
			new Parameter("ad_package_name", ad.packageName),
			new Parameter("probability", ad.probability),
			new Parameter("reward_type", ad.rewardType),
			new Parameter("reward_value", ad.rewardValue)
		};

		if(DataManager.GetInstanse().userData != null) 
		{
			Parameter[] mergedWithBaseParams = InitBaseParamsAndMerge(eventName, 0, secondParams);
			FirebaseAnalytics.LogEvent(eventName, mergedWithBaseParams);
		}
		else
		{
			FirebaseAnalytics.LogEvent(eventName, secondParams);
		}
	}

	/// <summary>
	/// Logs a completed video ad with the fields read from ad.adData, using a value of 0.
	/// </summary>
	public void LogVideoAdComplete(Advert ad)
	{
		Parameter[] secondParams = new Parameter[]
		{
			new Parameter("ad_id", ad.adData.adID),
			new Parameter("ad_name", ad.adData.adName),
			new Parameter("ad_probability", ad.adData.adProbability),
			new Parameter("reward_type", ad.adData.rewardType),
			new Parameter("reward_value", ad.adData.rewardValue),
			new Parameter("view_count", ad.adData.viewCount)
		};

		if(DataManager.GetInstanse().userData != null) 
		{
			Parameter[] mergedWithBaseParams = InitBaseParamsAndMerge(EVENT_VIDEO_AD_COMPLETE, 0, secondParams);
			FirebaseAnalytics.LogEvent(EVENT_VIDEO_AD_COMPLETE, mergedWithBaseParams);
		}
		else
		{
			FirebaseAnalytics.LogEvent(EVENT_VIDEO_AD_COMPLETE, secondParams);
		}
	}
	
    /// <summary>
    /// Sends only the snapshot with a value of 0. If no user data or scene is present, the event
    /// goes out with no parameters.
    /// </summary>
    public void LogBaseParrams(string eventName) 
    {
       Parameter[] parameters = InitBaseParamsAndMerge(eventName, 0);
       FirebaseAnalytics.LogEvent(eventName, parameters);
    }

	/// <summary>
	/// The int value becomes the standard value parameter, converted to float by the call.
	/// </summary>
	public void LogEventWithOneParameters(string eventName, int value)
	{
		Parameter[] parameters = InitBaseParamsAndMerge(eventName, value);
		FirebaseAnalytics.LogEvent(eventName, parameters);
	}

	/// <summary>
	/// eventName is meant to be one of the signup constants; "type" carries the caller's
	/// description of the signup.
	/// </summary>
	public void LogEventSignUp(string eventName, string type)
	{
		Parameter[] parms = new Parameter[]
		{
			new Parameter("type", type)
		};

		Parameter[] parameters = InitBaseParamsAndMerge(eventName, 0, parms);
		FirebaseAnalytics.LogEvent(eventName, parameters);
	}

    /// <summary>
    /// Reads userData.feather directly here rather than through InitBaseParamsAndMerge, so user
    /// data must already be loaded. The diamonds spent are sent both as "amount" and as the event
    /// value.
    /// </summary>
    public void LogSpeedUpEvent(string eventName, int diamondSpent, long time)
    {
        userData = DataManager.GetInstanse().userData;
        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("amount", diamondSpent),
            new Parameter("diamond_balance", userData.feather),
            new Parameter("time", time),
        };

        // eventName selects the speed-up kind, such as breed, nursery or food upgrade, and must be
        // a key of the category table.
        Parameter[] parameters = InitBaseParamsAndMerge(eventName, diamondSpent, secondParrams);
        FirebaseAnalytics.LogEvent(eventName, parameters);
	}

	//NURSE: creature_nurture_start
	//value = value of room
	public void LogEventCreatureNurtureStart(BirdData creatureData, int value)
	{
		// The room index is sent twice: once as "room_index" and once as the event value below.
		Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("creature_id", creatureData.birdId),
            new Parameter("gene_id", creatureData.geneId),
            new Parameter("rarity_id", creatureData.rarityID),
            new Parameter("room_index", value)
        };

        // The room index is used as the event value, so analytics can group nurture starts by
        // room.
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_CREATURE_NURTURE_START, value, secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_CREATURE_NURTURE_START, parameters);
	}

    //NURSE: creature_nurture_end
    //value = value of room
    public void LogEventCreatureNurture(BirdData creatureData, int value)
    {
        // The same as the nurture-start parameters plus the per-user creature id, logged under the
        // nurture-end event.
        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("creature_id", creatureData.birdId),
            new Parameter("creature_user_id", creatureData.userBirdId),
            new Parameter("gene_id", creatureData.geneId),
            new Parameter("rarity_id", creatureData.rarityID),
            new Parameter("room_index", value)
        };

        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_CREATURE_NURTURE_END, value, secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_CREATURE_NURTURE_END, parameters);
    }

    //ROOM: creature_coin_collect
    //value = money amount
    public void LogEventCreatureCoinCollect(BirdData creatureData, int value)
    {
        // Identifies the creature that produced the coins; the coin amount goes in as the event
        // value.
        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("creature_id", creatureData.birdId),
            new Parameter("creature_level", creatureData.level),
            new Parameter("creature_user_id", creatureData.userBirdId)
        };

        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_CREATURE_COIN_COLLECT, value, secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_CREATURE_COIN_COLLECT, parameters);
    }

    //ROOM: room_coin_collect
    //value = money amount
    public void LogEventRoomCoinClaim(int roomIndex, int value)
    {
        // Coins taken from a whole room: the room index is a parameter and the amount is the event
        // value.
        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("room_index", roomIndex)
        };

        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_FROM_ROOM_COIN_COLLECT, value, secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_FROM_ROOM_COIN_COLLECT, parameters);
    }

    public void LogCreatureSellEvent(BirdData creatureData)
    {
        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("creature_id", creatureData.birdId),
            new Parameter("creature_user_id", creatureData.userBirdId),
			new Parameter("creature_level", creatureData.level),
            new Parameter("reward_type", creatureData.sellReward.type),
            new Parameter("reward_count", creatureData.sellReward.valueObject.count)
		};

        // The creature level is a string here and is parsed for the event value; a non-numeric
        // level throws FormatException before anything is logged.
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_CREATURE_SELL, int.Parse(creatureData.level), secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_CREATURE_SELL, parameters);
    }

	public void LogCreatureMoveEvent(BirdData dogData, int moveFrom, int moveTo)
    {
        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("move_from", moveFrom),
            new Parameter("move_to", moveTo),
            new Parameter("creature_id", dogData.birdId),
            new Parameter("creature_user_id", dogData.userBirdId)
		};

        // The event value is the parsed creature id, so birdId must be decimal integer text, or
        // int.Parse throws.
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_CREATURE_MOVE, int.Parse(dogData.birdId), secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_CREATURE_MOVE, parameters);
    }

    public void LogCreatureLevelUpEvent(BirdData dogData)
    {
        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("creature_id", dogData.birdId),
            new Parameter("creature_user_id", dogData.userBirdId),
            new Parameter("creature_level", dogData.level)
        };

        // The level string is parsed to become the event value; text such as "7" gives 7.0.
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_CREATURE_LEVEL_UP, int.Parse(dogData.level), secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_CREATURE_LEVEL_UP, parameters);
    }

    //Event started
    //breedPlace - id of breed place room
    public void LogCreaturesBreedEvent(BirdData dogData1, BirdData dogData2, string breedPlace, string childGeneId)
    {
		// The two parents' breed periods are added together. For example, periods of 60 and 120
		// give a breed_time of 180.
		long totalBreedTimeSeconds = dogData1.breedPeriod + dogData2.breedPeriod;
		Parameter[] secondParrams = new Parameter[]
		{
            new Parameter("pair1_id", dogData1.birdId),
            new Parameter("pair2_id", dogData2.birdId),
			new Parameter("pair1_user_id", dogData1.userBirdId),
            new Parameter("pair2_user_id", dogData2.userBirdId),
            new Parameter("breed_time", totalBreedTimeSeconds),
            new Parameter("breed_place", breedPlace),
            new Parameter("child_gene_id", childGeneId)
		};

        // breedPlace is sent both as text and, parsed to an int, as the event value. It must
        // therefore be numeric text.
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_CREATURE_BREED, int.Parse(breedPlace), secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_CREATURE_BREED, parameters);
    }

    public void LogCreaturesBreedEventEnd(BirdData dogData1, BirdData dogData2, string breedPlace, string dogId, CardData cardData)
    {
		// Computed the same way as in LogCreaturesBreedEvent, so the start and end events of one
		// breed report the same breed_time.
		long totalBreedTimeSeconds = dogData1.breedPeriod + dogData2.breedPeriod;
        Parameter[] secondParrams = new Parameter[]
		{
            new Parameter("pair1_id", dogData1.birdId),
            new Parameter("pair2_id", dogData2.birdId),
            new Parameter("pair1_user_id", dogData1.userBirdId),
            new Parameter("pair2_user_id", dogData2.userBirdId),
            new Parameter("breed_time", totalBreedTimeSeconds),
            new Parameter("breed_place", breedPlace),
            new Parameter("card_card_id", cardData.id),
            new Parameter("child_name", cardData.cardName),
            new Parameter("child_id", dogId)
		};

        // cardData supplies the child's card id and name; the event value is again the parsed
        // breed place.
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_CREATURE_BREED_END, int.Parse(breedPlace), secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_CREATURE_BREED_END, parameters);
    }

    /// <summary>
    /// step is used only as the event value. The logged name and the sub-step id come from
    /// tutorialStep itself.
    /// </summary>
    public void LogTutorialStep(int step, TutorialStep tutorialStep)
    {
        // currentSubStepIndex must be a valid index into tutorialSubSteps, since it is read here
        // and again for the sub-step requirement.
        int curStep = tutorialStep.stepData.tutorialSubSteps[tutorialStep.currentSubStepIndex].subStepData.id;

        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("step_id", tutorialStep.stepData.id),
            new Parameter("step_name", tutorialStep.stepData.name),
			new Parameter("step_type", tutorialStep.stepData.type),
            new Parameter("sub_step_id", curStep),
            new Parameter("step_requirement", tutorialStep.stepData.requirement),
            new Parameter("sub_step_requirement", tutorialStep.stepData.tutorialSubSteps[tutorialStep.currentSubStepIndex].subStepData.requirement),
            new Parameter("reward_name", tutorialStep.stepData.rewardName),
            new Parameter("tutorial_first_quest_fail", manager.PreferenceManager.getInstance().IsTutorialFirstQuestFail().ToString()),
            new Parameter("tutorial_first_breed", manager.PreferenceManager.getInstance().IsTutorialFirstBreed().ToString()),
            new Parameter("is_tutorial_passed", manager.PreferenceManager.getInstance().IsTutorialPassed().ToString())
        };

        // EVENT_TUTORIAL_STEPS is passed so the category lookup succeeds; the composite name below
        // would not be found in the table.
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_TUTORIAL_STEPS, step, secondParrams);

        // For example, step id 4 with sub-step id 2 gives the event name
        // "tutorial_steps_4_subStep_2", a separate event for each sub-step.
        string tutorialStepEventName = EVENT_TUTORIAL_STEPS + "_" +
            tutorialStep.stepData.id + "_subStep_" + curStep;

        FirebaseAnalytics.LogEvent(tutorialStepEventName, parameters);
    }

    /// <summary>
    /// Sends only the snapshot, which already includes the new level, with a value of 0.
    /// </summary>
    public void LogUserLevelUp()
    {
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_LEVEL_UP, 0);
        FirebaseAnalytics.LogEvent(EVENT_LEVEL_UP, parameters);
    }

    public void LogItemMoveEvent(string itemId, string itemName, int moveFrom, int moveTo)
    {
        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("item_id", itemId),
            new Parameter("item_name", itemName),
            new Parameter("move_from", moveFrom),
            new Parameter("move_to", moveTo)
        };

        // The item id must be numeric text, since it is parsed for the event value.
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_ITEM_MOVE, int.Parse(itemId), secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_ITEM_MOVE, parameters);
    }

    /// <summary>
    /// A zero diamond (feather) sell price means the item sells for coins. Any other value means
    /// diamonds, and that amount is used.
    /// </summary>
    public void LogItemSellEvent(ItemData itemData)
    {
        string price;
        int cost;

        // For example, sellPriceFeather 5 gives currencyType "sell_price_diamond" with value 5.
        // With 0, the coin price is used instead.
        if (itemData.sellPriceFeather == 0)
		{
            price = "sell_price_coin";
            cost = itemData.sellPriceCoins;
		}
        else
		{
			price = "sell_price_diamond";
			cost = itemData.sellPriceFeather;
		}

		Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("item_id", itemData.itemId),
            new Parameter("user_item_id", itemData.userItemId),
            new Parameter("currencyType", price)
        };

        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_ITEM_SELL, cost, secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_ITEM_SELL, parameters);
    }

    /// <summary>
    /// The same rule as the sell event: coins when the diamond buy price is 0, otherwise the
    /// diamond price. The chosen amount becomes the event value.
    /// </summary>
    public void LogItemBuyEvent(ItemData itemData)
	{
		string price;
		int cost;

		if (itemData.buyPriceFeather == 0)
		{
			price = "price_coin";
			cost = itemData.price;
		}
		else
		{
			price = "price_diamond";
			cost = itemData.buyPriceFeather;
		}

		Parameter[] secondParrams = new Parameter[]
		{
			new Parameter("item_id", itemData.itemId),
			new Parameter("currencyType", price)
		};

		Parameter[] parameters = InitBaseParamsAndMerge(EVENT_ITEM_BUY, cost, secondParrams);
		FirebaseAnalytics.LogEvent(EVENT_ITEM_BUY, parameters);
	}

	/// <summary>
	/// The coin or diamond choice matches LogItemBuyEvent, but shopItemData's capitalised
	/// properties are read.
	/// </summary>
	public void LogThemeBuyEvent(ShopItemData shopItemData)
    {
		string price;
		int cost;

		if (shopItemData.BuyPriceFeather == 0)
		{
			price = "price_coin";
			cost = shopItemData.Price;
		}
		else
		{
			price = "price_diamond";
			cost = shopItemData.BuyPriceFeather;
		}

        // Unlike the item events, the currency label itself becomes the parameter name. For
        // example, "price_diamond" with value 50 instead of a currencyType parameter.
        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("item_id", shopItemData.ItemId),
            new Parameter(price, cost),
            new Parameter("item_name", shopItemData.Name)
        };

        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_THEME_BUY, cost, secondParrams);
        FirebaseAnalytics.LogEvent(EVENT_THEME_BUY, parameters);
    }

    /// <summary>
    /// successProcent is passed through as given; no range is enforced here.
    /// </summary>
    public void LogStoryQuestStartEvent(QuestData questData, int currentIndex, int successProcent)
    {
        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("quest_name", questData.Title),
            new Parameter("chapter", questData.chapterId),
            new Parameter("number", currentIndex),
            new Parameter("success_procent", successProcent)
        };

        // For example, chapter 2 and index 3 give "story_quest_start_2_3". The base constant is
        // still used for the category lookup.
        string eventName = EVENT_STORY_QUEST_START + "_" + questData.chapterId + "_" + currentIndex;
		// The chapter id doubles as the event value.
		Parameter[] parameters = InitBaseParamsAndMerge(EVENT_STORY_QUEST_START, questData.chapterId, secondParrams);
		FirebaseAnalytics.LogEvent(eventName, parameters);
    }

    public void LogStoryQuestCompleteEvent(QuestData questData, int currentIndex, List<RewardData> rewardList, string rewardStatus, int successProcent)
	{
		Parameter[] secondParrams = new Parameter[]
		{
			new Parameter("quest_name", questData.Title),
			new Parameter("chapter", questData.chapterId),
			new Parameter("number", currentIndex),
			new Parameter("status", rewardStatus),
            new Parameter("success_procent", successProcent)
		};

		// Reward parameters come first and the quest parameters after them; the snapshot is then
		// put in front of both.
		Parameter[] rewardParams = CreateRewardsParams(rewardList);
		// The array is sized to hold both lists exactly. For example, 2 rewards (6 parameters)
		// plus 5 quest parameters gives 11 slots.
		Parameter[] mergedWithQuestParams = new Parameter[rewardParams.Length + secondParrams.Length];
		Array.Copy(rewardParams, mergedWithQuestParams, rewardParams.Length);
		Array.Copy(secondParrams, 0, mergedWithQuestParams, rewardParams.Length, secondParrams.Length);

		string eventName = EVENT_STORY_QUEST_COMPLETE + "_" + questData.chapterId + "_" + currentIndex;
		// The event value is the number of rewards, not their total amount.
		Parameter[] parameters = InitBaseParamsAndMerge(EVENT_STORY_QUEST_COMPLETE, rewardList.Count, mergedWithQuestParams);
		FirebaseAnalytics.LogEvent(eventName, parameters);
	}

	/// <summary>
	/// Daily quests have no chapter, so the event name carries only the index; for example, index 1
	/// gives "daily_quest_start_1".
	/// </summary>
	public void LogDailyQuestStartEvent(QuestData questData, int currentIndex, int successProcent)
	{
		Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("quest_name", questData.Title),
            new Parameter("number", currentIndex),
            new Parameter("success_procent", successProcent)
        };

		string eventName = EVENT_DAILY_QUEST_START + "_" + currentIndex;
		Parameter[] parameters = InitBaseParamsAndMerge(EVENT_DAILY_QUEST_START, currentIndex, secondParrams);
		FirebaseAnalytics.LogEvent(eventName, parameters);
	}

	/// <summary>
	/// Builds the same reward-then-quest layout as the story completion event, without the chapter
	/// parameter.
	/// </summary>
	public void LogDailyQuestCompleteEvent(QuestData questData, int currentIndex, List<RewardData> rewardList, string rewardStatus, int successProcent)
    {
        Parameter[] secondParrams = new Parameter[]
        {
            new Parameter("quest_name", questData.Title),
            new Parameter("number", currentIndex),
            new Parameter("status", rewardStatus),
            new Parameter("success_procent", successProcent)
        };

        Parameter[] rewardParams = CreateRewardsParams(rewardList);
        Parameter[] mergedWithQuestParams = new Parameter[rewardParams.Length + secondParrams.Length];
        Array.Copy(rewardParams, mergedWithQuestParams, rewardParams.Length);
        Array.Copy(secondParrams, 0, mergedWithQuestParams, rewardParams.Length, secondParrams.Length);

        // For example, index 0 gives "daily_quest_complete_0". The category still comes from the
        // base constant.
        string eventName = EVENT_DAILY_QUEST_COMPLETE + "_" + currentIndex;
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_DAILY_QUEST_COMPLETE, rewardList.Count, mergedWithQuestParams);
        FirebaseAnalytics.LogEvent(eventName, parameters);
    }

    /// <summary>
    /// Logs a completed goal with its reward parameters; the reward count becomes the value.
    /// </summary>
    public void LogGoalEvent(GoalData goalData)
    {
        Parameter[] goalParams = new Parameter[]
        {
            new Parameter("goal_id", goalData.Id),
            new Parameter("goal_name", goalData.Title)
        };

        Parameter[] rewardParams = CreateRewardsParams(goalData.GoalReward);
        Parameter[] mergedWithGoalParams = new Parameter[rewardParams.Length + goalParams.Length];
        Array.Copy(rewardParams, mergedWithGoalParams, rewardParams.Length);
        Array.Copy(goalParams, 0, mergedWithGoalParams, rewardParams.Length, goalParams.Length);

        // One event name per goal, such as "complete_goal_12", while the category lookup uses
        // EVENT_COMPLETE_GOAL.
        string eventName = EVENT_COMPLETE_GOAL + "_" + goalData.Id;
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_COMPLETE_GOAL, goalData.GoalReward.Count, mergedWithGoalParams);
        FirebaseAnalytics.LogEvent(eventName, parameters);
    }

    /// <summary>
    /// eventName picks the gift action, such as send, claim, throw or help, and must be a key of
    /// the category table.
    /// </summary>
    public void LogGiftEvent(string eventName, GiftData giftData)
    {
        Parameter[] giftParams = new Parameter[]
        {
            new Parameter("gift_id", giftData.Id)
        };

        Parameter[] rewardParams = CreateRewardsParams(giftData.rewardList);
        Parameter[] mergedWithGiftParams = new Parameter[rewardParams.Length + giftParams.Length];
        Array.Copy(rewardParams, mergedWithGiftParams, rewardParams.Length);
        Array.Copy(giftParams, 0, mergedWithGiftParams, rewardParams.Length, giftParams.Length);

        // The event value is the number of rewards in the gift.
        Parameter[] parameters = InitBaseParamsAndMerge(eventName, giftData.rewardList.Count, mergedWithGiftParams);
        FirebaseAnalytics.LogEvent(eventName, parameters);
    }

    /// <summary>
    /// friendCount is sent both as a parameter and as the event value; eventName should be one of
    /// the friend constants.
    /// </summary>
    public void LogEventAboutFriend(string eventName, string userId, int friendCount)
    {
        Parameter[] friendParams = new Parameter[]
        {
            new Parameter("friend_count", friendCount),
            new Parameter("friend_id", userId)
        };

        Parameter[] parameters = InitBaseParamsAndMerge(eventName, friendCount, friendParams);
        FirebaseAnalytics.LogEvent(eventName, parameters);
    }

    /// <summary>
    /// Only the snapshot is sent, with the coins spent as the value; the room number appears only
    /// in the event name.
    /// </summary>
    public void LogEventBuyNewRoom(int roomNumber, int coinSpent)
    {
        // For example, room 3 gives "buy_new_room_3".
        string eventName = EVENT_BUY_NEW_ROOM + "_" + roomNumber;
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_BUY_NEW_ROOM, coinSpent);
        FirebaseAnalytics.LogEvent(eventName, parameters);
    }

    /// <summary>
    /// Reward parameters are placed before the chest's currency and type parameters, as in the
    /// quest events.
    /// </summary>
    public void LogEventPackBuy(ChestData chestData, List<RewardData> rewardList)
    {
		Parameter[] chestParams = new Parameter[]
        {   new Parameter("price_currency", chestData.priceCurrency),
            new Parameter("chest_type", chestData.type)
        };

        Parameter[] rewardParams = CreateRewardsParams(rewardList);
        Parameter[] mergedWithChestParams = new Parameter[rewardParams.Length + chestParams.Length];
        Array.Copy(rewardParams, mergedWithChestParams, rewardParams.Length);
        Array.Copy(chestParams, 0, mergedWithChestParams, rewardParams.Length, chestParams.Length);

        // If the price has a fractional part, this cast drops it; for example, 4.99 becomes 4.
        int priceAmount = (int)chestData.price;

        // One event name per chest id; the category comes from EVENT_PACK_BUY.
        string eventName = EVENT_PACK_BUY + "_" + chestData.id;
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_PACK_BUY, priceAmount, mergedWithChestParams);
        FirebaseAnalytics.LogEvent(eventName, parameters);
    }

    /// <summary>
    /// moneySpent is sent as "money_spent" and also as the float event value without conversion.
    /// </summary>
    public void LogEventPayment(float moneySpent, string packageName, string sku, string market)
    {
        Parameter[] paymentParams = new Parameter[]
        {   new Parameter("package_name", packageName),
            new Parameter("sku", sku),
            new Parameter("market", market),
            new Parameter("money_spent", moneySpent)
        };

        // Uses the "purchases_money" category from Init, which keeps real-money payments apart
        // from diamond pack buys.
        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_PAYMENT, moneySpent, paymentParams);
        FirebaseAnalytics.LogEvent(EVENT_PAYMENT, parameters);
    }

    //upgradePrce - coins
    //newLevel - int value of new room level (room_old_level is always newLevel - 1)
    public void LogEventUpgradeRoom(int roomIndex, int upgradePrice, int newLevel)
    {
        // The old level is derived from the new one. For example, newLevel 4 gives room_old_level
        // 3.
        Parameter[] roomParams = new Parameter[]
        {
            new Parameter("room_index", roomIndex),
            new Parameter("upgrade_price", upgradePrice),
            new Parameter("room_current_level", newLevel),
            new Parameter("room_old_level", newLevel - 1)
        };

        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_UPGRADE_ROOM, roomIndex, roomParams);
        FirebaseAnalytics.LogEvent(EVENT_UPGRADE_ROOM, parameters);
    }

    /// <summary>
    /// The oven's level doubles as the event value; the other parameters describe the upgrade's
    /// cost, currency and time.
    /// </summary>
    public void LogEventUpgradeOven(FoodContractData foodContractData)
	{
		Parameter[] ovenParams = new Parameter[]
		{
            new Parameter("id", foodContractData.id),
			new Parameter("upgrade_price", foodContractData.upgradeCost),
			new Parameter("upgrade_currency", foodContractData.upgradeCurrency),
            new Parameter("oven_level", foodContractData.level),
            new Parameter("upgrade_time", foodContractData.upgradeTime)
		};

		Parameter[] parameters = InitBaseParamsAndMerge(EVENT_OVEN_UPGRADE, foodContractData.level, ovenParams);
		FirebaseAnalytics.LogEvent(EVENT_OVEN_UPGRADE, parameters);
    }

    /// <summary>
    /// The contract id is sent as a parameter and also as the event value.
    /// </summary>
    public void LogEventFoodOrder(UserFoodContractData userFoodContractData, int updatePrice)
	{
		Parameter[] foodParams = new Parameter[]
        {
            new Parameter("id", userFoodContractData.id),
			new Parameter("contract_id", userFoodContractData.contractId),
            new Parameter("produced_food", userFoodContractData.producedFood),
            new Parameter("food_produce_remaining_time", userFoodContractData.foodProduceRemainingTime),
            new Parameter("upgrade_remaining_time", userFoodContractData.upgradeRemainingTime),
            new Parameter("update_price", updatePrice)
		};

		Parameter[] parameters = InitBaseParamsAndMerge(EVENT_OVEN_ORDER, userFoodContractData.contractId, foodParams);
		FirebaseAnalytics.LogEvent(EVENT_OVEN_ORDER, parameters);
    }

    /// <summary>
    /// Logs a dialog action with a value of 0; the extension value is whatever
    /// DIALOG_PARAMETER_EXTENSION holds at call time.
    /// </summary>
    public void LogEventForDialog(string dialogName, string actionName)
    {
        Parameter[] dialogParams = new Parameter[]
        {
            new Parameter("dialog_name", dialogName),
            new Parameter("action_name", actionName),
            new Parameter("extension", DIALOG_PARAMETER_EXTENSION),
        };

        Parameter[] parameters = InitBaseParamsAndMerge(EVENT_DIALOG, 0, dialogParams);
        FirebaseAnalytics.LogEvent(EVENT_DIALOG, parameters);
    }

    /// <summary>
    /// Gives three parameters per reward, named after the reward type. Two rewards of the same type
    /// therefore produce parameters with identical names, and they are not combined. An empty list
    /// gives an empty array.
    /// </summary>
    private Parameter[] CreateRewardsParams(List<RewardData> rewardList)
    {
        List<Parameter> parameters = new List<Parameter>();
        Parameter param = null;

        for (int i = 0; i < rewardList.Count; i++)
        {
            // The type is used both in the parameter name and as its value. For example, type
            // "coin" gives "reward_type_coin" = "coin".
            param = new Parameter("reward_type_" + rewardList[i].type, rewardList[i].type);
            parameters.Add(param);

            // The reward's id and count come from its valueObject, which is read for every reward
            // in the list.
            param = new Parameter("reward_" + rewardList[i].type + "_id", rewardList[i].valueObject.id);
            parameters.Add(param);

            param = new Parameter("reward_" + rewardList[i].type + "_count", rewardList[i].valueObject.count);
            parameters.Add(param);
        }

        return parameters.ToArray();
    }
}
