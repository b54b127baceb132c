// What the game's scene files would hold beyond their root scripts (no scene file exists here):
// the dialogs that LayoutManager finds by name, with their scripts on a "Small" child, the other
// objects the game finds by name, and the components it looks up on the main camera.
using System;
using System.Collections.Generic;
using manager;
using UnityEngine;

public static class SceneContent
{
	// each layout LayoutManager.GetLayoutByName looks up, with the script the game asks of it
	static readonly Dictionary<string, Type> Layouts = new Dictionary<string, Type>
	{
		{ LayoutManager.ALERT_DIALOG, typeof(AlertDialog) },
		{ LayoutManager.ALL_CLEAN_DIALOG, typeof(AllCleanDialog) },
		{ LayoutManager.BIRD_BUY_DIALOG, typeof(BirdBuyDialog) },
		{ LayoutManager.BIRD_DIALOG, typeof(BirdDialog) },
		{ LayoutManager.BIRD_INFO_DIALOG, typeof(BirdInfoDialog) },
		{ LayoutManager.BIRD_LIST_DIALOG, typeof(BirdListDialog) },
		{ LayoutManager.BOOST_INFO_DIALOG, typeof(BoostInfoDialog) },
		{ LayoutManager.BREEDING_TIP_POPUP_DIALOG, typeof(BreedingTipPopupDialog) },
		{ LayoutManager.BREED_COMPLETED_DIALOG, typeof(BreedCompletedDialog) },
		{ LayoutManager.BUY_COINS_DIALOG, typeof(BuyCoinsDialog) },
		{ LayoutManager.BUY_FEATHERS_DIALOG, typeof(BuyFeathersDialog) },
		{ LayoutManager.CAGES_DIALOG, typeof(CagesDialog) },
		{ LayoutManager.CAGES_SWITCH_PANEL, typeof(CagesDialog) },
		{ LayoutManager.CAGE_RENAME_CONTAINER, typeof(RenameCage) },
		{ LayoutManager.CARD_DIALOG, typeof(CardDialog) },
		{ LayoutManager.CAROUSEL_DIALOG, typeof(CarouselDialog) },
		{ LayoutManager.CHAT_DIALOG, typeof(Chat) },
		{ LayoutManager.CLAIMED_GIFT_DIALOG, typeof(ClaimedGiftDialog) },
		{ LayoutManager.CLAN_DIALOG, typeof(ClanDialog) },
		{ LayoutManager.DAILY_REWARD_DIALOG, typeof(DailyRewardDialog) },
		{ LayoutManager.DOG_COLLECTED_DIALOG, typeof(DogCollectedDialog) },
		{ LayoutManager.DOG_INFO_NEW_DIALOG, typeof(DogInfoNewDialog) },
		{ LayoutManager.EGG_TYPES_DIALOG, typeof(EggTypesDialog) },
		{ LayoutManager.FOOD_DELIVERY_DIALOG, typeof(FoodDeliveryDialog) },
		{ LayoutManager.FRIENDS_BIRD_DIALOG, typeof(FriendsBirdDialog) },
		{ LayoutManager.FRIENDS_DIALOG, typeof(FriendsDialog) },
		{ LayoutManager.FRIEND_INFO_DIALOG, typeof(FriendInfoDialog) },
		{ LayoutManager.GIFT_CLAIM_DIALOG, typeof(GiftClaimDialog) },
		{ LayoutManager.GIFT_CONTENT_DIALOG, typeof(GiftContentDialog) },
		{ LayoutManager.GIFT_DIALOG, typeof(GiftDialog) },
		{ LayoutManager.GIFT_INFO_DIALOG, typeof(GiftInfoDialog) },
		{ LayoutManager.GIFT_REWARD_DIALOG, typeof(DogNewDialog) },
		{ LayoutManager.GOALS_DIALOG, typeof(GoalsDialog) },
		{ LayoutManager.GOALS_REWARD_DIALOG_NEW, typeof(GoalsRewardDialogNew) },
		{ LayoutManager.GOAL_COMPLETE, typeof(GoalCompleteDialog) },
		{ LayoutManager.HELP_DIALOG, typeof(HelpDialog) },
		{ LayoutManager.ITEM_BUY_DIALOG, typeof(ItemBuyDialog) },
		{ LayoutManager.ITEM_CONFIRM, typeof(ItemConfirmDialog) },
		{ LayoutManager.ITEM_PROPERTIES, typeof(ItemPropertiesDialog) },
		{ LayoutManager.LEVEL_UP_DIALOG, typeof(LevelUpDialog) },
		{ LayoutManager.MENU_DIALOG, typeof(MenuDialog) },
		{ LayoutManager.NEST_DIALOG, typeof(NestControlProperties) },
		{ LayoutManager.NEWS_DIALOG, typeof(NewsDialog) },
		{ LayoutManager.PACK_DIALOG, typeof(PackDialog) },
		{ LayoutManager.PET_INFO_DIALOG, typeof(PetInfoDialog) },
		{ LayoutManager.PRODUCER_ITEM_DIALOG, typeof(ProducerItemDialog) },
		{ LayoutManager.PROFILE_RENAME_CONTAINER, typeof(Rename) },
		{ LayoutManager.PROLOGUE_DIALOG, typeof(PrologueDialog) },
		{ LayoutManager.QUEST_COMPLETED_DIALOG, typeof(QuestCompleteDialog) },
		{ LayoutManager.QUEST_STORY_DIALOG, typeof(QuestStoryDialog) },
		{ LayoutManager.RATE_DIALOG, typeof(RateDialog) },
		{ LayoutManager.RENAME_CONTAINER, typeof(RenameBird) },
		{ LayoutManager.REWARD_DIALOG, typeof(RewardDialog) },
		{ LayoutManager.ROOM_MENU_DIALOG, typeof(RoomMenuDialog) },
		{ LayoutManager.ROULETTE_EGG_DIALOG, typeof(RouletteEggDialog) },
		{ LayoutManager.SCREEN_SHOT, typeof(ScreenShotDialog) },
		{ LayoutManager.SELECT_AVATAR_DIALOG, typeof(AvatarSelectDialog) },
		{ LayoutManager.SETTINGS_DIALOG, typeof(SettingsDialog) },
		{ LayoutManager.SHOP_DIALOG, typeof(ShopDialog) },
		{ LayoutManager.SPECIAL_OFFER_DIALOG, typeof(SpecialOfferDialog) },
		{ LayoutManager.TUTORIAL_DIALOG, typeof(OldTutorialDialog) },
		{ LayoutManager.TUTORIAL_DIALOG_DYNAMIC, typeof(TutorialDialogDynamic) },
	};

	// fills the engine stand-in's scene table with the game's scene scripts and their content
	public static void Register()
	{
		EngineLoop.Scenes["Loading"] = typeof(LoadingScene);
		EngineLoop.Scenes["GameScene"] = typeof(GameScene);
		EngineLoop.SceneContent["Loading"] = root =>
		{
			Layout(UiRoot(), LayoutManager.ALERT_DIALOG, typeof(AlertDialog));
			root.GetComponent<LoadingScene>().progressBarSlider.gameObject.AddComponent<ProgressBar>();
		};
		EngineLoop.SceneContent["GameScene"] = root =>
		{
			GameObject ui = UiRoot();
			foreach (KeyValuePair<string, Type> layout in Layouts) Layout(ui, layout.Key, layout.Value);
			foreach (string name in new[] { "Cage View Button", "BottomLeftAnchor", "BottomRightAnchor", "Left Wall Button", "Right Wall Button", "Anchor", "Dialog Container" })
				new GameObject(name).transform.SetParent(ui.transform, false);
			foreach (Type script in new[] { typeof(AudioSource), typeof(AmplifyColorEffect), typeof(IgnoreCamera), typeof(LookAtCam), typeof(AppPaused), typeof(InputController) })
				EngineLoop.AddFilled(root, script);
			root.GetComponent<InputController>().uiCamera = ui.GetComponent<Camera>();
		};
	}

	// the NGUI root with its camera, under which the dialogs stand
	static GameObject UiRoot()
	{
		var ui = new GameObject("UI Root (2D)");
		ui.AddComponent<Camera>().orthographic = true;
		return ui;
	}

	static void Layout(GameObject ui, string name, Type script)
	{
		var layout = new GameObject(name);
		layout.transform.SetParent(ui.transform, false);
		var small = new GameObject("Small");
		small.transform.SetParent(layout.transform, false);
		EngineLoop.AddFilled(small, script);
	}
}
