// What the game's scene files would hold beyond their root scripts (no scene file exists here):
// the dialogs that LayoutManager finds by name, with their scripts on a "Small" child, the other
// objects the game finds by name, the components it looks up on the main camera and on the
// dialogs' widgets, and the item prefabs the dialogs fill their lists with.
using System;
using System.Collections.Generic;
using System.Linq;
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
			EngineLoop.AddFilled(root, typeof(DialogQueueManager)); // the restore offer is an alert, shown through the queue
		};
		// the project's script execution order: the dialog queue is ready before the scene script starts
		EngineLoop.ExecutionOrder[typeof(DialogQueueManager)] = -100;
		EngineLoop.SceneContent["GameScene"] = root =>
		{
			GameObject ui = UiRoot();
			var dialogs = new Dictionary<string, Component>();
			foreach (KeyValuePair<string, Type> layout in Layouts) dialogs[layout.Key] = Layout(ui, layout.Key, layout.Value);
			foreach (Component dialog in dialogs.Values) { Dress(dialog); CloseButton(dialog); }
			foreach (string name in new[] { "Cage View Button", "BottomLeftAnchor", "BottomRightAnchor", "Left Wall Button", "Right Wall Button", "Anchor", "Dialog Container" })
				new GameObject(name).transform.SetParent(ui.transform, false);
			new GameObject("temp-navmesh"); // the room's navmesh piece the nest turns off while it breeds
			foreach (Type script in new[] { typeof(AudioSource), typeof(AmplifyColorEffect), typeof(IgnoreCamera), typeof(AppPaused), typeof(InputController),
				typeof(DialogQueueManager), typeof(CurrencyCollectorFactory), typeof(FoodDelivery), typeof(GiftGameObject) })
				EngineLoop.AddFilled(root, script);
			root.GetComponent<InputController>().uiCamera = ui.GetComponent<Camera>();
			var scene = root.GetComponent<GameScene>();
			Dress(scene);
			scene.expPopupBg.transform.localScale = new Vector3(0f, 0f, 1f); // the exp popup starts closed
			// set at run time (when a dog is opened; by Start from the main camera), not in the scene
			foreach (Component blank in new Component[] { scene.OpenedBirdController, scene.lookAtCam, scene.ignoreCamera,
				((BirdDialog)dialogs[LayoutManager.BIRD_DIALOG]).birdController, ((DogInfoNewDialog)dialogs[LayoutManager.DOG_INFO_NEW_DIALOG]).birdController,
				((FriendsBirdDialog)dialogs[LayoutManager.FRIENDS_BIRD_DIALOG]).birdController })
				UnityEngine.Object.DestroyImmediate(blank.gameObject);
			// inactive until shown: the carousel (by its dialog), the tutorial bubble (by the tutorial) and the news badge (by unread news)
			scene.newsInfoBg = Hidden(scene.newsInfoBg);
			scene.carousel = Hidden(scene.carousel);
			new GameObject("GoldenFrame").transform.SetParent(scene.carousel.transform, false); // the frame over the card in front
			scene.carousel.curveEditor.customCurve = new AnimationCurve(); // the spin's ease-in curve (a blank one)
			UnityEngine.Object.DestroyImmediate(scene.tutorialBubble);
			var bubble = (TutorialBubble)Layout(ui, LayoutManager.TUTORIAL_BUBBLE, typeof(TutorialBubble));
			scene.tutorialBubble = bubble.transform.parent.gameObject;
			scene.tutorialBubble.SetActive(false);
			// the character holds the tweening script its drop calls back; made after the bubble, so the bubble's drop ends the step before the character's hides it
			UnityEngine.Object.DestroyImmediate(bubble.character);
			bubble.character = new GameObject("character");
			bubble.character.transform.SetParent(bubble.transform, false);
			bubble.character.AddComponent<UISprite>();
			bubble.character.AddComponent<TutorialBubbleTweening>();
			bubble.bubble.AddComponent<UISprite>();
			dialogs[LayoutManager.MENU_DIALOG].gameObject.AddComponent<BoxCollider>();
			// the old tutorial's six pages on its page strip
			var tutorial = (OldTutorialDialog)dialogs[LayoutManager.TUTORIAL_DIALOG];
			tutorial.tutorialItems = Enumerable.Range(1, 6).Select(i => new GameObject("item" + i)).ToArray();
			foreach (GameObject page in tutorial.tutorialItems) page.transform.SetParent(tutorial.tutorialObjects.transform, false);
			// the room menu is always on screen
			var roomMenu = (RoomMenuDialog)Layout(ui, LayoutManager.ROOM_MENU_DIALOG, typeof(RoomMenuDialog));
			Dress(roomMenu);
			roomMenu.roomBigContainer.SetActive(false); // it starts collapsed, as its mode's first value (small) says
			// inactive until their state: a visit's loading screen, decoration mode's buttons (its mode shows and hides them), the hatching's skip
			scene.loadingBlackDialog = Hidden(scene.loadingBlackDialog);
			scene.exitDecorModeBtn = Hidden(scene.exitDecorModeBtn);
			scene.homeLabel = Hidden(scene.homeLabel);
			scene.hatchSkipBtn = Hidden(scene.hatchSkipBtn);
			scene.wallButtonsContainer = Hidden(scene.wallButtonsContainer.transform).gameObject;
			// and the badges: the shop's "!" (a shop update at the featured level), the goals' "New!" (new goals), the oven's done mark (an upgrade
			// ended), unread chat; the loading screen while a request runs
			scene.shopInfoSprite = Hidden(scene.shopInfoSprite);
			scene.goalNotification = Hidden(scene.goalNotification);
			scene.ovenDoneView = Hidden(scene.ovenDoneView);
			scene.notificationImage = Hidden(scene.notificationImage);
			scene.loadingDialogDynamic = Hidden(scene.loadingDialogDynamic);
			// the quests button's script shows its timer, "Done" or "!"; the menu button's shows its badge while gifts or friend requests wait
			EngineLoop.AddFilled(scene.questsBtn.gameObject, typeof(QuestButton));
			EngineLoop.AddFilled(scene.LeftMultimediaButton.gameObject, typeof(MenuButtonsNotifications));
			roomMenu.gameObject.SetActive(true);
			// a popup that has not started holds no scene: hidden, it leaves the dialog queue alone
			((Dialog)dialogs[LayoutManager.FRIEND_INFO_DIALOG]).gameScene = null;
			((Dialog)dialogs[LayoutManager.GIFT_INFO_DIALOG]).gameScene = null;
			// no dialog holds a click source of its own: each falls back to the main camera's
			foreach (MonoBehaviour dialog in ui.GetComponentsInChildren<Dialog>(true).Cast<MonoBehaviour>().Concat(ui.GetComponentsInChildren<SemiDialog>(true)))
			{
				var field = dialog.GetType().GetField("clickSoundSource");
				if (field.GetValue(dialog) is AudioSource blank && blank.transform.IsChildOf(dialog.transform)) UnityEngine.Object.DestroyImmediate(blank.gameObject);
				field.SetValue(dialog, null);
			}
			((CagesDialog)dialogs[LayoutManager.CAGES_DIALOG]).isCageDialog = true;
			// the friends dialog's tabs stand hidden until it shows one, a friend row's remove button until "Remove neighbors"
			var friends = (FriendsDialog)dialogs[LayoutManager.FRIENDS_DIALOG];
			foreach (Component tab in new Component[] { friends.profileTabScript, friends.friendsTabScript, friends.communityTabScript, friends.requestPanelScript, friends.giftPanelScript })
				tab.gameObject.SetActive(false);
			foreach (GameObject row in new[] { friends.friendsTabScript.friendItemPrefab, friends.communityTabScript.friendItemPrefab })
				row.GetComponent<FriendItem>().removeBtn.SetActive(false);
			Targets(scene, dialogs);
			Containers(scene, roomMenu, dialogs);
		};
		// the prefabs the game loads from Resources, with the scripts it asks of them
		EngineLoop.PrefabContent["Prefabs/TutorialArrow"] = arrow => { arrow.AddComponent<UISprite>(); arrow.AddComponent<UIPanel>(); };
		EngineLoop.PrefabContent["Prefabs/dogSound"] = sound => sound.AddComponent<AudioSource>();
		EngineLoop.PrefabContent["Prefabs/CarouselCard"] = card => EngineLoop.AddFilled(card, typeof(CarouselCard)); // the roulette's card
		// the card's atlas: a background per rarity (up to the card's five stars), a colour per gene (ShopDataManager's five)
		EngineLoop.AtlasContent["CarouselAtlas/CarouselAtlas"] = Enumerable.Range(1, 5).Select(i => "background_" + i).Concat(Enumerable.Range(1, 5).Select(i => "color_gene_" + i)).ToArray();
		foreach (KeyValuePair<string, Type> prefab in new Dictionary<string, Type> {
			{ "Prefabs/Nest Bubble", typeof(NestBubble) }, { "Prefabs/Dog Bubble", typeof(DogBubbleScript) }, { "Prefabs/AdIcon", typeof(AdIconScript) } })
			EngineLoop.PrefabContent[prefab.Key] = g => EngineLoop.AddFilled(g, prefab.Value);
		EngineLoop.PrefabContent["Prefabs/Dynamic Tutorial Item"] = g => ((DynamicTutorialItem)EngineLoop.AddFilled(g, typeof(DynamicTutorialItem))).finishBtn.gameObject.SetActive(false); // Finish on the last card only
		// the mini-game scenes, each named after its root script (nothing in the game opens one; the start's "scene NAME" does)
		foreach (Type game in new[] { typeof(TrainingGames), typeof(RunningGame), typeof(BallGameScene), typeof(LaserPlayingScene), typeof(CheckpointGames) })
			EngineLoop.Scenes[game.Name] = game;
		EngineLoop.SceneContent["TrainingGames"] = root =>
		{
			EngineLoop.AddFilled(Dog(new GameObject("huskydog")), typeof(TrainingDog)); // the dog it trains, found by name
			var training = root.GetComponent<TrainingGames>();
			foreach (UIButton gesture in new[] { training.squareGuestureBtn, training.circleGuestureBtn, training.lineGuestureBtn })
				gesture.transform.SetParent(training.guesturesContainer.transform, false);
			var card = (TrainingItem)EngineLoop.AddFilled(new GameObject("trainingCard"), typeof(TrainingItem)); // a card: a tap makes it the current training
			On(card, card.TrainingCardsClick);
		};
		EngineLoop.SceneContent["BallGameScene"] = root =>
		{
			var scene = root.GetComponent<BallGameScene>();
			EngineLoop.AddFilled(Dog(scene.playingDog), typeof(LaserPlayingDog));
			scene.ball.AddComponent<Rigidbody>();
		};
		EngineLoop.SceneContent["LaserPlayingScene"] = root =>
		{
			EngineLoop.AddFilled(Dog(root.GetComponent<LaserPlayingScene>().playingDog), typeof(LaserPlayingDog));
			// the camera looks down on the floor the laser's ray lands on
			root.transform.position = new Vector3(0f, 4f, -6f);
			root.transform.rotation = Quaternion.Euler(35f, 0f, 0f);
			new GameObject("floor").AddComponent<BoxCollider>().size = new Vector3(60f, 0.1f, 60f);
		};
		EngineLoop.PrefabContent["Prefabs/laser"] = laser => laser.AddComponent<LineRenderer>();
		EngineLoop.SceneContent["CheckpointGames"] = root =>
		{
			// the shower: its container, found by name, holds the three steps' buttons in order
			var scene = root.GetComponent<CheckpointGames>();
			scene.currontType = CheckpointGames.SHOWER;
			UnityEngine.Object.DestroyImmediate(scene.currontButton.gameObject); // set when a step's button is tapped
			scene.currontButton = null;
			var shower = new GameObject(CheckpointGames.SHOWER);
			var steps = new[] { (scene.cleanBtn, CheckpointGames.PointData.TYPE_COUNT, 20), (scene.washBtn, CheckpointGames.PointData.TYPE_TIME, 3), (scene.dryBtn, CheckpointGames.PointData.TYPE_DISTANCE, 5) };
			for (int i = 0; i < steps.Length; i++)
			{
				steps[i].Item1.transform.SetParent(shower.transform, false);
				steps[i].Item1.gameObject.AddComponent<CheckPointItem>().pointIndex = i;
				scene.points.Add(new CheckpointGames.PointData { id = i, name = steps[i].Item1.name, type = steps[i].Item2, typeCount = steps[i].Item3 });
			}
		};
		EngineLoop.PrefabContent["Prefabs/CleanParticleSystem"] = g => g.AddComponent<ParticleSystem>();
		EngineLoop.PrefabContent["Prefabs/Smelling Particle"] = g => g.AddComponent<ParticleSystem>();
		// the particle effects ParticlesManager loads: a particle system at the root; the 3D ones fly to their icon
		foreach (string effect in new[] { ParticlesManager.CLEAN_PARTICLES, ParticlesManager.HAPPY_PARTICLES, ParticlesManager.SHINE_PARTICLES, ParticlesManager.BIRTH_PARTICLES,
			ParticlesManager.COIN_PARTICLES_2D, ParticlesManager.DIAMOND_PARTICLES_2D, ParticlesManager.FOOD_PARTICLES_2D, ParticlesManager.SILVER_PARTICLES_2D })
			EngineLoop.PrefabContent[ParticlesManager.rootPath + effect] = g => g.AddComponent<ParticleSystem>();
		foreach (string effect in new[] { "Coin", "Diamond", "Food", "Silver" })
			EngineLoop.PrefabContent[ParticlesManager.rootPath + "3D/" + effect + "Particles3D"] = g => { g.AddComponent<ParticleSystem>(); EngineLoop.AddFilled(g, typeof(Particles3D)); };
	}

	// the parts the game asks of the objects a screen's fields hold: (screen, null for any; field, "*" ends a name's tail; parts).
	// A *Prefab field holds an item prefab (an asset, not in the scene) with its script, instantiated into the screen's list.
	static readonly (Type, string, Type[])[] Parts =
	{
		// lists, scroll views and their tables
		(null, "*gridView", P(typeof(UIGrid))), (null, "*GridView", P(typeof(UIGrid))), (null, "uiGrid", P(typeof(UIGrid))),
		(null, "tabsTable", P(typeof(UIGrid))), (null, "buttonsContainer", P(typeof(UIGrid))), (null, "controlButtonsTableObject", P(typeof(UIGrid))),
		(typeof(RewardDialog), "gridView", P(typeof(UITable))), (typeof(GoalsRewardDialogNew), "gridView", P(typeof(UITable))),
		(typeof(SpecialOfferDialog), "table", P(typeof(UITable))),
		(null, "gridPanel", P(typeof(UIScrollView))), (null, "*ScrollView", P(typeof(UIScrollView))), (null, "scrollViewObject", P(typeof(UIScrollView))),
		(null, "giftDragablePanel", P(typeof(UIScrollView))), (null, "membersListPanel", P(typeof(UIScrollView))), (typeof(ShopDialog), "scrollPanel", P(typeof(UIPanel))),
		// widgets that take clicks, tweens and effects
		(typeof(GameScene), "goalButton", P(typeof(UIButton))), (typeof(GameScene), "mainViewPanel", P(typeof(UIPanel))), (typeof(GameScene), "coinShineImage", P(typeof(UISpriteAnimation))),
		(typeof(RoomMenuDialog), "roomShadowOverlap", P(typeof(UIButton))), (typeof(RoomMenuDialog), "roomBigContainer", P(typeof(TweenPosition))),
		(typeof(GoalItem), "cageInfoContainer", P(typeof(UIButton))), (typeof(PrologueDialog), "prefabsContainer", P(typeof(UIButton))),
		(typeof(ProfileTab), "picture", P(typeof(UIButton))), (typeof(CardDialog), "darkRoundBg", P(typeof(UIButton))), (typeof(ClanDialog), "clanName", P(typeof(BoxCollider))),
		(typeof(BirdDialog), "breedBtn", P(typeof(BoxCollider))), (typeof(BirdListItem), "teenSellBtn", P(typeof(BoxCollider))),
		(typeof(BirdListItem), "adultSellBtn", P(typeof(BoxCollider))), (typeof(QuestStoryDialog), "dailyQuestTabBtn", P(typeof(UIToggle))),
		(typeof(FoodDeliveryDialog), "tapToClaimLabel", P(typeof(TweenScale))), (typeof(DogInfoNewDialog), "cardBtn", P(typeof(TweenScale))),
		(typeof(ShopDialog), "comeToGameObject", P(typeof(TweenScale))), (typeof(BirdDialog), "bigContainer", P(typeof(TweenPosition))),
		(typeof(PackDialog), "shineImage", P(typeof(ParticleSystem))),
		// item prefabs
		(typeof(GameScene), "coinPrefab", P(typeof(CoinPrefab), typeof(UIPanel))),
		(null, "starPrefab", P(typeof(UISprite))),
		(typeof(GoalsDialog), "goalItemPrefab", P(typeof(GoalItem))), (typeof(GoalItem), "rewardItemPrefab", P(typeof(QuestReward))),
		(typeof(QuestStoryDialog), "successRewardPrefab", P(typeof(QuestReward))), (typeof(QuestStoryDialog), "selectedDogPrefab", P(typeof(QuestStorySelectedItem))),
		(typeof(QuestStoryDialog), "nextQuestItemPrefab", P(typeof(NextQuestItem))),
		(typeof(QuestStoryDialog), "itemPrefab", P(typeof(QuestStoryItem), typeof(UIButton), typeof(UIToggle), typeof(BoxCollider))),
		(typeof(ShopDialog), "flingerItemPrefab", P(typeof(FlingerItem), typeof(TweenScale), typeof(UIButton))),
		(typeof(CagesDialog), "cageCellPrefab", P(typeof(CageCell), typeof(UIButton))), (typeof(NewsDialog), "newsItemPrefab", P(typeof(NewsItem))),
		(typeof(BirdListDialog), "birdListItemPrefab", P(typeof(BirdListItem))), (typeof(GiftDialog), "giftItemPrefab", P(typeof(GiftItem))),
		(typeof(AllCleanDialog), "giftItemPrefab", P(typeof(RewardItem))), (typeof(GoalsRewardDialogNew), "giftItemPrefab", P(typeof(RewardItem))),
		(typeof(RewardDialog), "rewardItemPrefab", P(typeof(RewardItem))), (typeof(DailyRewardDialog), "DailyRewardItemPrefab", P(typeof(DailyRewardItem))),
		(typeof(PackDialog), "rewardItemPrefab", P(typeof(PackRewardItem), typeof(UIPanel), typeof(UIButton))),
		(typeof(CardDialog), "rewardItemPrefab", P(typeof(PackRewardItem), typeof(UIPanel), typeof(UIButton))),
		(typeof(SpecialOfferDialog), "specialRewardItemPrefab", P(typeof(SpecialRewardIIem))), (null, "friendItemPrefab", P(typeof(FriendItem), typeof(UIButton))),
		(typeof(AvatarSelectDialog), "avatarSelectPrefab", P(typeof(AvatarSelectItem))), (typeof(AvatarSelectItem), "selectItemBtn", P(typeof(UIToggle))),
		(typeof(GiftPanelScript), "giftItemPrefab", P(typeof(GiftItem))), (typeof(RequestPanelScript), "requestItemPrefab", P(typeof(RequestItem))),
	};
	static Type[] P(params Type[] parts) { return parts; }

	// gives the objects a screen's fields hold the parts above, and each checkbox (a toggle) its button, as NGUI's have
	static void Dress(Component screen, HashSet<Component> done = null)
	{
		done = done ?? new HashSet<Component>();
		if (!done.Add(screen)) return;
		var fields = screen.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
		foreach (var field in fields)
		{
			var holder = field.GetValue(screen) as UnityEngine.Object;
			GameObject g = holder as GameObject ?? (holder as Component)?.gameObject;
			if (g == null) continue;
			var rules = Parts.Where(r => r.Item1 != null && r.Item1.IsInstanceOfType(screen) && r.Item2 == field.Name).ToList();
			if (rules.Count == 0) rules = Parts.Where(r => r.Item1 == null && (r.Item2 == field.Name || r.Item2[0] == '*' && field.Name.EndsWith(r.Item2.Substring(1)))).ToList();
			bool prefab = rules.Count > 0 && field.Name.EndsWith("Prefab");
			if (prefab)
			{
				UnityEngine.Object.DestroyImmediate(g);
				field.SetValue(screen, g = Resources.Load<GameObject>(field.Name));
			}
			foreach (Type part in rules.SelectMany(r => r.Item3))
				if (g.GetComponent(part) == null) EngineLoop.AddFilled(g, part);
			if (prefab) // a prefab holds no screen or dog of the scene: the screen sets it on each item it makes
				foreach (Component script in g.GetComponents<MonoBehaviour>())
					foreach (var f in script.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
						if (f.GetValue(script) is MonoBehaviour blank && (blank is Dialog || blank is DogAI) && blank.transform.IsChildOf(g.transform)) { UnityEngine.Object.DestroyImmediate(blank.gameObject); f.SetValue(script, null); }
			if (prefab || g.transform.parent == screen.transform) // its item prefabs and the scripts of its own widgets
				foreach (Component script in g.GetComponents<MonoBehaviour>())
					if (script.GetType().Assembly == screen.GetType().Assembly) Dress(script, done);
		}
		foreach (Transform t in screen.GetComponentsInChildren<Transform>(true))
			if (t.GetComponent<UIToggle>() != null && t.GetComponent<UIButton>() == null) t.gameObject.AddComponent<UIButton>();
	}

	// the targets the scene and its prefabs give buttons and toggles that the code leaves without one: each the public
	// method matching the button by name and screen that nothing else calls (a tab whose siblings' methods are uncalled
	// takes its own, and the roulette's tap area the carousel's press and release)
	static void Targets(GameScene scene, Dictionary<string, Component> dialogs)
	{
		On(scene.leftWallBtn, scene.SetLeftWall);
		On(scene.rightWallBtn, scene.SetRightWall);
		On(scene.cameraRotateLeftBtn, scene.RotateCameraLeft);
		On(scene.cameraRotateRightBtn, scene.RotateCameraRight);
		On(scene.cageNameLabel, scene.RenameCage);
		var rename = (Rename)dialogs[LayoutManager.PROFILE_RENAME_CONTAINER];
		On(Button(rename, "renameBtn"), rename.RenameUser);
		var renameCage = (RenameCage)dialogs[LayoutManager.CAGE_RENAME_CONTAINER];
		On(Button(renameCage, "renameBtn"), renameCage.Rename);
		On(Button(renameCage, "cancelBtn"), renameCage.Cancel);
		var renameBird = (RenameBird)dialogs[LayoutManager.RENAME_CONTAINER];
		On(Button(renameBird, "renameBtn"), renameBird.Rename);
		On(Button(renameBird, "cancelBtn"), renameBird.Cancel);
		var offer = (SpecialOfferDialog)dialogs[LayoutManager.SPECIAL_OFFER_DIALOG];
		On(Button(offer, "buyBtn"), offer.BuyOffer);
		On(scene.specialOfferBtn, offer.Show);
		On(Button(dialogs[LayoutManager.CAROUSEL_DIALOG], "tapArea"), () => { scene.carousel.Pressed(true); scene.carousel.Pressed(false); }); // "tap to spin", "tap to stop"
		var friends = (FriendsDialog)dialogs[LayoutManager.FRIENDS_DIALOG];
		On(friends.profileToggle, friends.ProfileTabSelected);
		On(friends.friendsToggle, friends.FriendTabSelected);
		On(friends.communityToggle, () => friends.CommunityTabSelected());
		On(friends.requestToggle, friends.RequestTabSelected);
		On(friends.giftToggle, friends.GiftTabSelected);
		On(Button(friends.communityTabScript, "searchBtn"), friends.communityTabScript.SearchUser);
		foreach (FriendItem item in new[] { friends.friendsTabScript.friendItemPrefab, friends.communityTabScript.friendItemPrefab }.Select(p => p.GetComponent<FriendItem>()))
		{
			On(item.sendGiftBtn, item.SendGift);
			On(item.removeBtn, item.RemoveUser);
			On(item.findInCommunityBtn, item.AddFriendBtn);
			On(item.fbInviteButton, item.FBLogIn);
		}
		On(scene.giftGameObject, scene.GetComponent<GiftGameObject>().SetGiftDialog); // the home screen's gift button: the received gifts
		var giftContent = (GiftContentDialog)dialogs[LayoutManager.GIFT_CONTENT_DIALOG];
		On(Button(giftContent, "giftBoxBtn"), giftContent.SetGiftBox); // the gift box offer's button
		GiftItem gift = friends.giftPanelScript.giftItemPrefab.GetComponent<GiftItem>();
		On(gift.messageBtn, gift.ShowMessage);
		GoalItem goal = ((GoalsDialog)dialogs[LayoutManager.GOALS_DIALOG]).goalItemPrefab.GetComponent<GoalItem>();
		On(goal.ClaimBtn, goal.InitClaim);
		var shop = (ShopDialog)dialogs[LayoutManager.SHOP_DIALOG];
		On(Button(shop.shopContentPanel.transform, "backBtn"), shop.BackToMenuPanel); // the category view's Back, with its backLabel
		foreach (var tab in new (Component, EventDelegate.Callback)[] {
			(shop.themeFloorBtn, shop.SetFloorCategory), (shop.themeWallBtn, shop.SetWallCategory), (shop.themeRoofBtn, shop.SetRoofCategory), (shop.themeModelBtn, shop.SetModelCategory),
			(shop.inventoryBirdsBtn, shop.SetInventoryBirds), (shop.inventoryItemsBtn, shop.SetInventoryItems), (shop.inventoryFloorBtn, shop.SetInventoryFloor),
			(shop.inventoryWallBtn, shop.SetInventoryWall), (shop.inventoryRoofBtn, shop.SetInventoryRoof), (shop.inventoryModelBtn, shop.SetInventoryModel),
			(shop.decorCarpetBtn, shop.SetDecorCarpetCategory), (shop.decorSofaBtn, shop.SetDecorSofaCategory), (shop.decorArmchairBtn, shop.SetDecorArmchairCategory),
			(shop.decorLampBtn, shop.SetDecorLampCategory), (shop.decorBedBtn, shop.SetDecorBedCategory), (shop.decorShelfBtn, shop.SetDecorShelfCategory),
			(shop.decorPictureBtn, shop.SetDecorPictureCategory), (shop.decorTableBtn, shop.SetDecorTableCategory), (shop.decorMiscBtn, shop.SetDecorMiscCategory),
			(shop.dogAllBtn, shop.SetDogAllCategory), (shop.dogSportingBtn, shop.SetDogMolosserCategory), (shop.dogHerdingBtn, shop.SetDogHerdingCategory), (shop.dogHoundBtn, shop.SetDogHoundsCategory),
			(shop.dogTerriersBtn, shop.SetDogTerriersCategory), (shop.dogToyBtn, shop.SetDogToyCategory) })
			On(tab.Item1, tab.Item2);
		var tutorial = (OldTutorialDialog)dialogs[LayoutManager.TUTORIAL_DIALOG];
		On(Button(tutorial, "moveRightBtn"), tutorial.MoveRight);
		On(Button(tutorial, "moveLeftBtn"), tutorial.MoveLeft);
		BirdListItem pet = ((BirdListDialog)dialogs[LayoutManager.BIRD_LIST_DIALOG]).birdListItemPrefab.GetComponent<BirdListItem>();
		On(pet.editName, pet.RenameBird);
		On(pet.adultSellBtn, pet.confirmBirdSellDialog);
		On(pet.teenSellBtn, pet.confirmBirdSellDialog);
		On(pet.adultMoveBtn, pet.Move);
		On(pet.teenMoveBtn, pet.Move);
		var eggs = (EggTypesDialog)dialogs[LayoutManager.EGG_TYPES_DIALOG];
		foreach (var egg in new (Component, EventDelegate.Callback)[] { (eggs.egg1, eggs.Egg1Handler), (eggs.egg2, eggs.Egg2Handler), (eggs.egg3, eggs.Egg3Handler), (eggs.egg4, eggs.Egg4Handler), (eggs.egg5, eggs.Egg5Handler) })
			On(egg.Item1, egg.Item2);
	}

	// the widgets a container holds stand inside it, as in the game's scenes and prefabs, so hiding the container hides them
	static void Containers(GameScene scene, RoomMenuDialog roomMenu, Dictionary<string, Component> dialogs)
	{
		Inside(scene, "cameraRotateButtonsContainer", "cameraRotateLeftBtn", "cameraRotateRightBtn");
		Inside(scene, "ovenButtonClockContainer", "ovenButtonTimer");
		Inside(scene, "ovenButtonUpgradeClockContainer", "ovenButtonUpgradeTimer");
		Inside(scene, "foodReadyIcon", "foodReadyExclamationSign");
		Inside(scene, "questsBtn", "questsBtnLabel");
		var questButton = scene.questsBtn.GetComponent<QuestButton>();
		Inside(questButton, "questTimerView", "questTimer");
		scene.questToDoLabel.transform.SetParent(questButton.questNewView.transform, false);
		scene.questDoneLabel.transform.SetParent(questButton.questDoneView.transform, false);
		Inside(scene.LeftMultimediaButton.GetComponent<MenuButtonsNotifications>(), "notification", "notificationSign");
		Inside(scene, "ovenButton", "ovenButtonLabel");
		Inside(scene, "goalButton", "goalsBtnLabel", "goalNotification");
		Inside(scene, "goalNotification", "goalButtonNewText");
		Inside(scene, "shopInfoSprite", "shopInfoSpriteLabel");
		Inside(scene, "exitDecorModeBtn", "exitLabel");
		Inside(scene, "wallButtonsContainer", "frontWallBtn", "leftWallBtn", "rightWallBtn", "backWallBtn");
		Inside(scene, "hatchSkipBtn", "skipLabel");
		Inside(roomMenu, "roomSmallContainer", "roomExpandButton", "roomCollectBtn", "collectVal");
		Inside(roomMenu, "roomBigContainer", "roomCollapseButton", "roomCollectBtnBig", "collectValBig", "roomUbgradeBtn", "upgradeVal", "roomLevelContainer");
		Inside(roomMenu, "roomUbgradeBtn", "roomUbgradeBtnArrow");
		Inside(roomMenu, "roomLevelContainer", "roomLVLabel", "roomLevelValLabel");
		Component pet = ((BirdListDialog)dialogs[LayoutManager.BIRD_LIST_DIALOG]).birdListItemPrefab.GetComponent<BirdListItem>();
		Inside(pet, "adultBirdContainer", "adultSellBtn", "adultMoveBtn");
		Inside(pet, "teenBirdContainer", "teenSellBtn", "teenMoveBtn");
		var friends = (FriendsDialog)dialogs[LayoutManager.FRIENDS_DIALOG];
		foreach (FriendItem row in new[] { friends.friendsTabScript.friendItemPrefab, friends.communityTabScript.friendItemPrefab }.Select(p => p.GetComponent<FriendItem>()))
		{
			Inside(row, "visitedFlag", "visited");
			row.visitedFlag.SetActive(false); // shown for a friend visited within the last 12 hours
			Inside(row, "mainContainer", "friendsContainer", "inviteContainer", "acceptContainer", "waitingContainer");
			Inside(row, "friendsContainer", "sendGiftBtn", "sendGiftLabel", "giftIcon", "visitBtnNew", "visitLabel", "removeBtn");
			Inside(row, "removeBtn", "removeLabel");
			Inside(row, "inviteContainer", "inviteBtn", "inviteLabel");
			Inside(row, "acceptContainer", "acceptBtn", "acceptLbl", "hasSentYouRequestLbl");
			Inside(row, "waitingContainer", "youHaveSentFriendRequestLbl", "waitingForResponseLbl");
			Inside(row, "FindInCommunityContainer", "findInCommunityBtn", "findInCommunityLabel");
			Inside(row, "inviteFriendContainer", "fbInviteButton", "fbInviteConnectLabel", "fbInviteGetFreeLabel", "fbGemCountLabel");
		}
		Inside(friends, "requestNotification", "requestNotificationSign");
		Inside(friends, "giftCountContainer", "giftCount");
		Inside(friends.friendsTabScript, "addFriendContainer", "addFriendLabel", "addFriendBtn", "addFriendBtnLabel");
		Inside(friends.requestPanelScript, "noRequestsContainer", "noRequestsLabel");
		Inside(friends.giftPanelScript, "noGiftsContainer", "noGiftsLabel");
		// the Google sign-out button stands in for the sign-in one after a sign-in
		var settings = (SettingsDialog)dialogs[LayoutManager.SETTINGS_DIALOG];
		Inside(settings, "gplusSignInBtn", "googleBtnLabel");
		Inside(settings, "gplusSignOutBtn", "googleBtnSignOutLabel");
		Inside(friends.profileTabScript, "gplusSignInBtn", "googleBtnLabel");
		Inside(friends.profileTabScript, "gplusSignOutBtn", "googleSignOutBtnLabel");
		settings.gplusSignOutBtn.SetActive(false);
		friends.profileTabScript.gplusSignOutBtn.SetActive(false);
		// a gift's message button for a gift with a message, "Expired" for an expired gift
		foreach (GiftItem gift in new[] { friends.giftPanelScript.giftItemPrefab, ((GiftDialog)dialogs[LayoutManager.GIFT_DIALOG]).giftItemPrefab }.Select(p => p.GetComponent<GiftItem>()))
		{
			gift.messageBtn.gameObject.SetActive(false);
			gift.expireLbl.gameObject.SetActive(false);
		}
		Component nest = dialogs[LayoutManager.NEST_DIALOG];
		Inside(nest, "EmptyNestContainer", "breedBtn", "breedLabel", "emptyBreedRoomLabel", "emptyNestLabel", "NextBreedStoryContainer");
		Inside(nest, "breedBtn", "breedBtnLabel");
		Inside(nest, "NextBreedStoryContainer", "nextBreedStoryLabel");
		Inside(nest, "EmptyBasketContainer", "basketBtn", "emptyNursery");
		Inside(nest, "FullNestContainerWithTimer", "firstBreedDogTexture", "secondBreedDogTexture", "questionIcon", "breedProgressBar", "breedProgressTimerLabel",
			"speedUpBreedBtn", "breedSpeedUpLabel", "breedFreeSpeedUpLabel", "breedSpeedUpPriceLabel");
		Inside(nest, "FullNestClaimableContainer", "claimableFirstDog", "claimableSecondDog", "SucceseedDogTexture", "successedLabel", "claimBreedBtn", "moveToNurseryLabel");
		Inside(nest, "FullBasketContainerWithTimer", "inProgressDogTexture", "inProgressLabel", "basketProgressBar", "basketProgressTimerLabel",
			"speedUpBasketBtn", "basketSpeedUpLabel", "basketFreeSpeedUpLabel", "basketSpeedUpPriceLabel");
		Inside(nest, "FullBasketClaimableContainer", "basketBirdTexture", "readyLabel", "claimBasketBtn", "placeLabel");
		var story = (QuestStoryDialog)dialogs[LayoutManager.QUEST_STORY_DIALOG];
		Inside(story, "questContainer", "questTabBubble", "bubbleToptext", "startBtn", "questFreeStartContainer", "questPaidStartContainer", "claimBtn",
			"questReadyLabel", "returnContainer", "returnIntext", "returnTimeText", "returnTimeTextRight", "returnTimeTextRightBg", "successChanceSlider", "sliderValue",
			"successChanceText", "successGridView", "selectedQuestDogsGrid", "questShadow", "nextQuestOpenBtn");
		Inside(story, "startBtn", "startText");
		Inside(story, "questFreeStartContainer", "freeStartLabel");
		Inside(story, "questPaidStartContainer", "questStartValue");
		Inside(story, "claimBtn", "questClaimButtonText");
		Inside(story, "nextQuestOpenBtn", "nextQuestBtnLabel");
		Inside(story, "dailyQquestContainer", "dailyQuestTabBubble", "bubbleTopDailytext", "dailyStartBtn", "dailyQuestStartValue", "dailyClaimBtn", "dailyQuestReadyLabel",
			"returnContainerDaily", "returnIntextDaily", "returnTimeTextDaily", "returnTimeTextDailyRight", "returnTimeTextDailyRightBg", "dailySuccessChanceSlider",
			"dailySliderValue", "dailySuccessChanceText", "dailySuccessGridView", "selectedDailyQuestDogsGrid", "dailyQuestShadow");
		Inside(story, "dailyStartBtn", "dailyStartText");
		Inside(story, "dailyClaimBtn", "dailyQuestClaimButtonText");
		Inside(story, "breedContainer", "breedTabBubble", "bubbleTopBreedText", "breedStartBtn", "breedClaimBtn", "youWillSpinLabel", "breedSpeedupButton", "breedHintButton",
			"selectedBreedLeft", "selectedBreedRight", "selectedBreedItemsGrid", "breedresultContainer", "breedFirstGeneImage", "breedSecondGeneImage", "breedFinalGeneImage",
			"breedResultText", "breedPointsText", "breedGeneText", "breedGeneImage", "breedMoreText", "nextBreedLabel", "nextBreedLabelBg", "breedProgressTimerLabel", "breedProgressTimerLabelBg");
		Inside(story, "breedStartBtn", "breedStartText");
		Inside(story, "breedClaimBtn", "breedClaimButtonText");
		Inside(story, "breedSpeedupButton", "breedSpeedupLabel", "breedSpeedupPriceLabel", "speedUpLabel", "freeSpeedUpLabel", "speedupPriceBg");
		Inside(story, "breedHintContainer", "breedHintTitleLabel", "closeBreedHintButton");
		Inside(story, "nextQuestContainer", "nextQuestLabel", "nextQuestCloseBtn", "nextQuestGridView");
		Inside(story, "dailyQuestRemainingTimeContainer", "dailyQuestRemainingTimeTitle", "dailyQuestRemainingTimeText", "dailyQuestRemainingTime");
		Inside(story, "questTabNewIcon", "questTabNewIconLabel");
		Inside(story, "dailyQuestTabNewIcon", "dailyQuestTabNewIconLabel");
		Inside(story, "breedTabNewIcon", "breedTabNewIconLabel");
		foreach (Component slot in new Component[] { story.selectedBreedLeft, story.selectedBreedRight, story.selectedDogPrefab.GetComponent<QuestStorySelectedItem>() })
		{
			Inside(slot, "EmptyContainer", "emptyGeneImage", "emptyContainerLevel", "emptyContainerLevelNum", "emptySpecieLabel", "emptyLevel", "emptyDesc", "starEmptyGrid");
			Inside(slot, "EmptyBreedContainer", "emptyBreedGeneImage", "emptyBreedLabel", "emptyBreedDesc");
			Inside(slot, "FullContainer", "fullContainerBg", "fullGeneImage", "fullSpecieLabel", "fullContainerLevel", "fullContainerLevelValue", "title", "dogTexture", "starGrid", "removeBtn", "requirementsContainer");
			Inside(slot, "requirementsContainer", "requirementLevelGreen", "requirementLevelRed", "requirementDogGreen", "requirementDogRed", "requirementStarGreen", "requirementStarRed");
			Inside(slot, "requirementLevelGreen", "requirementLevelTextGreen");
			Inside(slot, "requirementLevelRed", "requirementLevelTextRed");
		}
		var shop = (ShopDialog)dialogs[LayoutManager.SHOP_DIALOG];
		Inside(shop, "themebuttonsContainer", "themeFloorBtn", "themeWallBtn", "themeRoofBtn", "themeModelBtn");
		Inside(shop, "inventoryButtonsContainer", "inventoryBirdsBtn", "inventoryItemsBtn", "inventoryFloorBtn", "inventoryWallBtn", "inventoryRoofBtn", "inventoryModelBtn");
		Inside(shop, "DecorButtonsContainer", "decorFloorBtn", "decorWallBtn", "decorCarpetBtn", "decorSofaBtn", "decorArmchairBtn", "decorLampBtn", "decorBedBtn",
			"decorShelfBtn", "decorPictureBtn", "decorTableBtn", "decorMiscBtn");
		Inside(shop, "DogButtonsContainer", "dogAllBtn", "dogSportingBtn", "dogHerdingBtn", "dogHoundBtn", "dogTerriersBtn", "dogWorkingBtn", "dogToyBtn", "dogNonSportingBtn");
		// the shop opens on its category buttons; a category shows its title, strip and list, and Back returns to the categories
		Inside(shop, "shopMenuPanel", "newButton", "featuredLabel", "featuredIcon", "birdButton", "dogsLabel", "decorButton", "decorLabel", "accessoriesButton", "accessoriesLabel",
			"themeButton", "roomLabel", "inventory", "inventoryLabel", "searchBtn", "searchButtonLabel", "cashBtn", "chestsLabel");
		Inside(shop, "featuredIcon", "featuredIconLabel");
		shop.featuredIcon.gameObject.SetActive(false); // shown with the home's shop "!"
		Inside(shop, "shopPanelCoinButton", "shopPanelCoinLabel");
		Inside(shop, "shopPanelFeatherButton", "shopPanelFeatherLabel");
		Inside(shop, "shopPanelBoneButton", "shopPanelBoneLabel");
		shop.shopPanelBoneButton.gameObject.SetActive(false); // shown for a dog category
		Inside(shop, "searchContainer", "searchInput", "searchLabel", "searchItemBtn", "clearSearchBtn");
		Inside(shop, "emptyItemBg", "emptyItemsLabel", "goToShopBtn");
		Inside(shop, "goToShopBtn", "goToShopLabel");
		Inside(shop, "capacityBg", "capacity");
		Inside(shop, "shopContentPanel", "curCategoryLabel", "curCategoryBg", "themebuttonsContainer", "inventoryButtonsContainer", "DecorButtonsContainer", "DogButtonsContainer",
			"WrapContentGO", "backLabel", "birdToggle", "itemToggle", "searchContainer", "emptyItemBg", "capacityBg");
		shop.shopContentPanel.SetActive(false);
		shop.clearSearchBtn.gameObject.SetActive(false); // shown while the search input holds text
		FlingerItem flinger = shop.flingerItemPrefab.GetComponent<FlingerItem>();
		Inside(flinger, "cardsLimitContainer", "cardsLimitLabel");
		Inside(flinger, "salesContainer", "salesLabel");
		Inside(flinger, "unlockLayout", "unlockLabel");
		Inside(flinger, "CardLeftToUnlockContainer", "CradLeftToUnlock");
		// a cell shows its card's or its chest's widgets only for a dog card or a chest
		Inside(flinger, "cardContainer", "CardButtonsGrid", "cardName", "rarity", "dogSpecie", "geneImage", "starGrid", "cardNewIcon", "cardUnlockedLabel",
			"UnlockBtnLimitTxt", "cardUseValueBg", "CardLeftToUnlockContainer");
		Inside(flinger, "cardUseValueBg", "cardUseLabel", "cardUseValue");
		Inside(flinger, "newIcon", "newLabel");
		Inside(flinger, "cardNewIcon", "cardNewLabel");
		Inside(flinger, "CardButtonsGrid", "cardUnlockButton", "cardBuyButton", "cardNurtureButton", "heartBtn");
		Inside(flinger, "cardUnlockButton", "cardUnlockLabel");
		Inside(flinger, "cardBuyButton", "cardBuyLabel", "cardBuyPrice");
		Inside(flinger, "cardNurtureButton", "cardNurtureLabel");
		Inside(flinger, "chestContainer", "chestNameLabel", "chestLabel", "chestTimer", "chestCountLabel", "chestOpenButton", "chestOpenButtonWithCount", "chestBuyButton");
		Inside(flinger, "chestOpenButton", "chestOpenLabel");
		Inside(flinger, "chestOpenButtonWithCount", "chestOpenWithCountLabel", "chestOpenCountLabel");
		Inside(flinger, "chestBuyButton", "chestBuyLabel", "chestBuyPriceLabel", "chestBuyCurrencySprite");
		flinger.cardContainer.SetActive(false);
		flinger.chestContainer.SetActive(false);
		flinger.useLabel.gameObject.SetActive(false); // the game only ever shows it
		flinger.newIcon.gameObject.SetActive(false); // shown for a new entry (a chest's cell never sets it)
		Component chest = dialogs[LayoutManager.GOALS_REWARD_DIALOG_NEW];
		Inside(chest, "chestContainerBg", "chestImageBig", "chestCount", "goToChestButton");
		Inside(chest, "goToChestButton", "openChestBtnLabel");
		var goals = (GoalsDialog)dialogs[LayoutManager.GOALS_DIALOG];
		Inside(goals, "emptyContainer", "emptyLabel");
		GoalItem goal = goals.goalItemPrefab.GetComponent<GoalItem>();
		Inside(goal, "ClaimBtn", "claimLabel");
		Inside(goal, "GoToItemBtn", "showLabel");
		Inside(goal, "newIcon", "newLabel");
		Inside(goal, "cageInfoContainer", "cageInfo");
		// a reward shows its card's widgets for a card, the others' for the rest, and a count badge above one
		foreach (QuestReward reward in new[] { goal.rewardItemPrefab, story.successRewardPrefab }.Select(p => p.GetComponent<QuestReward>()))
		{
			Inside(reward, "DefaultContainer", "rewardImage", "ItemRewardTexture", "rewardLabel", "defaultCountBg");
			Inside(reward, "defaultCountBg", "defaultCountLabel");
			Inside(reward, "CardContainer", "CardBgDynamic", "CardBgInner", "CardRewardTexture", "rarity", "geneImage", "starGrid", "cardCountBg");
			Inside(reward, "cardCountBg", "cardCountLabel");
			foreach (GameObject shown in new[] { reward.DefaultContainer, reward.CardContainer, reward.defaultCountBg.gameObject, reward.cardCountBg.gameObject }) shown.SetActive(false);
		}
		Component dogInfo = dialogs[LayoutManager.DOG_INFO_NEW_DIALOG];
		Inside(dogInfo, "cardsRequiredContainer", "requiredCardsLabel");
		Inside(dogInfo, "growBtn", "growText", "growValue");
		Inside(dogInfo, "cardBtn", "cardValue");
		Component oven = dialogs[LayoutManager.FOOD_DELIVERY_DIALOG];
		Inside(oven, "orderBtn", "orderLabel", "orderCoinSprite", "orderValueLabel");
		Inside(oven, "upgradeBtn", "upgradeBtnSprite", "upgradeBtnIcon");
		Inside(oven, "upgradePriceContainer", "upgradePrice", "upgradePriceCoin");
		CageCell cell = ((CagesDialog)dialogs[LayoutManager.CAGES_DIALOG]).cageCellPrefab.GetComponent<CageCell>();
		Inside(cell, "collectBtn", "roomCollectLabel");
		cell.collectBtn.gameObject.SetActive(false); // shown for a room with coins waiting
		Inside(cell, "texturesContainer", "floorTexture", "wallTexture");
		Inside(cell, "AddRoomContainer", "addRoomLabel", "cageBuyPrice");
		Inside(cell, "GoContainer", "goLabel");
		Inside(cell, "MoveContainer", "moveLabel");
		// Add Room for a room to buy, Go for another owned room, Move while moving, set-default in the edit view, the mark on the current room
		foreach (GameObject shown in new[] { cell.AddRoomContainer, cell.GoContainer, cell.MoveContainer, cell.setDefaultBtn.gameObject, cell.defaultBtnBg.gameObject, cell.curRuumBg.gameObject })
			shown.SetActive(false);
		((CarouselDialog)dialogs[LayoutManager.CAROUSEL_DIALOG]).tapToClaimLabel.gameObject.SetActive(false); // "Tap to stop" once the wheel spins
		Component tip = dialogs[LayoutManager.BREEDING_TIP_POPUP_DIALOG];
		Inside(tip, "BreedingTipContainer", "breedingTipBg", "breedingTipTitle", "orLabel");
		Inside(tip, "BredContainer", "breedingTipCollectedBg", "bredTitle");
		Inside(dialogs[LayoutManager.ITEM_CONFIRM], "itemPriceContainer", "itemPrice", "coinImg");
		foreach (PackRewardItem card in new[] { ((PackDialog)dialogs[LayoutManager.PACK_DIALOG]).rewardItemPrefab, ((CardDialog)dialogs[LayoutManager.CARD_DIALOG]).rewardItemPrefab }.Select(p => p.GetComponent<PackRewardItem>()))
		{
			Inside(card, "buttonsContainer", "nurtureBtn", "moveToInventoryBtn");
			Inside(card, "nurtureBtn", "nurtureLabel");
			Inside(card, "moveToInventoryBtn", "moveToInventoryBtnLabel");
			Inside(card, "alreadyHaveDogContainer", "alreadyaveDogLabel");
			Inside(card, "newDogCardContainer", "newLabel");
			Inside(card, "CardContainer", "dogName", "dogSpecie", "dogGeneImage", "starGrid");
			Inside(card, "SimpleRewardContainer", "rewardCountImage", "rewardCount");
			foreach (GameObject shown in new[] { card.buttonsContainer, card.alreadyHaveDogContainer, card.newDogCardContainer }) shown.SetActive(false); // shown for a dog's card
		}
		Component menu = dialogs[LayoutManager.MENU_DIALOG];
		Inside(menu, "cagesBtn", "roomLabel");
		Inside(menu, "friendsBtn", "friendsLabel");
		Inside(menu, "breedBtn", "breedLabel");
		Inside(menu, "inventoryBtn", "inventoryLabel");
	}

	// puts the widgets that the named fields of a screen hold under the one its container field holds
	static void Inside(Component screen, string container, params string[] fields)
	{
		Func<string, Transform> held = name => { object o = screen.GetType().GetField(name).GetValue(screen); return o is GameObject g ? g.transform : ((Component)o).transform; };
		Transform inside = held(container);
		foreach (string field in fields) held(field).SetParent(inside, false);
	}

	// a scene's widget made anew, inactive (the scene builder wakes the blanks it made)
	static T Hidden<T>(T blank) where T : Component
	{
		var hidden = new GameObject(blank.name);
		hidden.SetActive(false);
		UnityEngine.Object.DestroyImmediate(blank.gameObject);
		return (T)(typeof(T) == typeof(Transform) ? hidden.transform : EngineLoop.AddFilled(hidden, typeof(T)));
	}

	// a clickable widget calls the target (a toggle's click goes through its button, as NGUI's does)
	static void On(UnityEngine.Object widget, EventDelegate.Callback target)
	{
		GameObject g = widget as GameObject ?? ((Component)widget).gameObject;
		EventDelegate.Add((g.GetComponent<UIButton>() ?? g.AddComponent<UIButton>()).onClick, target);
	}

	// a mini-game's dog, with the animator its script plays
	static GameObject Dog(GameObject dog)
	{
		dog.AddComponent<Animator>();
		return dog;
	}

	// a button the screen's script holds no field for, under the screen
	static Component Button(Component screen, string name)
	{
		var button = new GameObject(name);
		button.transform.SetParent(screen.transform, false);
		return button.AddComponent<UIButton>();
	}

	// a screen whose script wires no close button of its own has one in the scene, calling its Hide
	static void CloseButton(Component screen)
	{
		if (!(screen is Dialog dialog) || screen.GetType().GetFields().Any(f => f.Name == "closeBtn" || f.Name == "closeButton" || f.Name.EndsWith("Close"))) return;
		var close = new GameObject("closeBtn");
		close.transform.SetParent(screen.transform, false);
		EventDelegate.Add(close.AddComponent<UIButton>().onClick, dialog.Hide);
	}

	// the NGUI root with its camera, under which the dialogs stand, away from the room (its colliders are not in the room's rays)
	static GameObject UiRoot()
	{
		var ui = new GameObject("UI Root (2D)");
		ui.transform.position = new Vector3(0f, -1000f, 0f);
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
