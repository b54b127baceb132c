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
		// the project's script execution order: the dialog queue is ready before the scene script starts
		EngineLoop.ExecutionOrder[typeof(DialogQueueManager)] = -100;
		EngineLoop.SceneContent["GameScene"] = root =>
		{
			GameObject ui = UiRoot();
			var dialogs = new Dictionary<string, Component>();
			foreach (KeyValuePair<string, Type> layout in Layouts) dialogs[layout.Key] = Layout(ui, layout.Key, layout.Value);
			foreach (string name in new[] { "Cage View Button", "BottomLeftAnchor", "BottomRightAnchor", "Left Wall Button", "Right Wall Button", "Anchor", "Dialog Container" })
				new GameObject(name).transform.SetParent(ui.transform, false);
			foreach (Type script in new[] { typeof(AudioSource), typeof(AmplifyColorEffect), typeof(IgnoreCamera), typeof(LookAtCam), typeof(AppPaused), typeof(InputController),
				typeof(DialogQueueManager), typeof(CurrencyCollectorFactory), typeof(FoodDelivery), typeof(GiftGameObject) })
				EngineLoop.AddFilled(root, script);
			root.GetComponent<InputController>().uiCamera = ui.GetComponent<Camera>();
			var scene = root.GetComponent<GameScene>();
			// set at run time (when a dog is opened; by Start from the main camera), not in the scene
			foreach (Component blank in new Component[] { scene.OpenedBirdController, scene.lookAtCam, scene.ignoreCamera,
				((BirdDialog)dialogs[LayoutManager.BIRD_DIALOG]).birdController, ((DogInfoNewDialog)dialogs[LayoutManager.DOG_INFO_NEW_DIALOG]).birdController,
				((FriendsBirdDialog)dialogs[LayoutManager.FRIENDS_BIRD_DIALOG]).birdController })
				UnityEngine.Object.DestroyImmediate(blank.gameObject);
			// inactive until shown: the carousel (by its dialog) and the tutorial bubble (by the tutorial)
			UnityEngine.Object.DestroyImmediate(scene.carousel.gameObject);
			var carousel = new GameObject("carousel");
			carousel.SetActive(false);
			scene.carousel = (CreateCarousel)EngineLoop.AddFilled(carousel, typeof(CreateCarousel));
			UnityEngine.Object.DestroyImmediate(scene.tutorialBubble);
			var bubble = (TutorialBubble)Layout(ui, LayoutManager.TUTORIAL_BUBBLE, typeof(TutorialBubble));
			scene.tutorialBubble = bubble.transform.parent.gameObject;
			scene.tutorialBubble.SetActive(false);
			bubble.character.AddComponent<UISprite>();
			bubble.bubble.AddComponent<UISprite>();
			// the components the scene script asks of its objects
			scene.goalButton.AddComponent<UIButton>();
			scene.mainViewPanel.AddComponent<UIPanel>();
			dialogs[LayoutManager.MENU_DIALOG].gameObject.AddComponent<BoxCollider>();
			// the room menu is always on screen
			var roomMenu = (RoomMenuDialog)Layout(ui, LayoutManager.ROOM_MENU_DIALOG, typeof(RoomMenuDialog));
			roomMenu.roomShadowOverlap.gameObject.AddComponent<UIButton>();
			roomMenu.roomBigContainer.AddComponent<TweenPosition>();
			roomMenu.gameObject.SetActive(true);
		};
		// the prefabs the game loads from Resources, with the scripts it asks of them
		EngineLoop.PrefabContent["Prefabs/TutorialArrow"] = arrow => { arrow.AddComponent<UISprite>(); arrow.AddComponent<UIPanel>(); };
		EngineLoop.PrefabContent["Prefabs/dogSound"] = sound => sound.AddComponent<AudioSource>();
		foreach (KeyValuePair<string, Type> prefab in new Dictionary<string, Type> {
			{ "Prefabs/Nest Bubble", typeof(NestBubble) }, { "Prefabs/Dog Bubble", typeof(DogBubbleScript) }, { "Prefabs/AdIcon", typeof(AdIconScript) } })
			EngineLoop.PrefabContent[prefab.Key] = g => EngineLoop.AddFilled(g, prefab.Value);
	}

	// the NGUI root with its camera, under which the dialogs stand
	static GameObject UiRoot()
	{
		var ui = new GameObject("UI Root (2D)");
		ui.AddComponent<Camera>().orthographic = true;
		return ui;
	}

	// a dialog's layout under the UI root, its script on the "Small" child
	static Component Layout(GameObject ui, string name, Type script)
	{
		var layout = new GameObject(name);
		layout.transform.SetParent(ui.transform, false);
		var small = new GameObject("Small");
		small.transform.SetParent(layout.transform, false);
		small.SetActive(false); // a dialog stays inactive until shown
		return EngineLoop.AddFilled(small, script);
	}
}
