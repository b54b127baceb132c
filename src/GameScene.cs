using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BitBenderGames;
using Facebook.Unity;
using GooglePlayGames;
using loader;
using logger;
using manager;
using UnityEngine;
using util;
using global::data;
using global::item;
using Object = UnityEngine.Object;

public class GameScene : GlobalScene
{
	/// <summary>
	/// Durations in seconds of the iTween scale that opens the experience popup (selectorAnimSpeed)
	/// and closes it (selectorAnimOutSpeed).
	/// </summary>
	private float selectorAnimSpeed = 0.3f;
	private float selectorAnimOutSpeed = 0.1f;
    
	/// <summary>
	/// Margin factor for pet portraits in LoadAndSavePicture: the larger side of the pet's bounds
	/// is multiplied by it, so a pet 2 units wide is framed in a square about 2.33 units across.
	/// </summary>
	public static readonly float picCoef = 1.1666666f;
	public static float dragItemXDistance = 30f;
	public static float dragItemZDistance = 28f;
	/// <summary>
	/// Length in seconds of every camera move, camera rotation and field-of-view tween.
	/// RotateCameraInvoke and ActivateCeiling are scheduled with Invoke after this same delay, so
	/// they run when the matching tween is due to end; change one and the other follows.
	/// </summary>
	public static float tweenTime = 1.5f;
    public CreateCarousel carousel;
	public Camera picCam;
	public Light picLight;
	public SpriteRenderer picBg;
	/// <summary>
	/// Gate for the experience popup. It is cleared when an open or close tween starts and set
	/// again by OnPopupComplete, so taps made during the animation are ignored.
	/// </summary>
	private bool allowExpPopupTouch = true;

	public GameObject rtsCameraRoot;
	public Vector2 topBarWH;
	public Vector2 bottomBarWH;
	public GameObject RoomButtonsContainer;
	/// <summary>
	/// Pets hidden by SetPetsEnability(false). SetPetsEnability(true) shows them again and then
	/// empties the list.
	/// </summary>
	public IList<GameObject> disabledPets = new List<GameObject>();
	/// <summary>
	/// Timer whose completion handler is itemPositionUpdate. Start creates it with a 10 second
	/// period and adds it to the updateables, so moved items are sent in batches rather than on
	/// every drag.
	/// </summary>
	private Timer timerItemPositionUpdate;
	private string backgroundName;
	private string cageName;
	public GameObject cageViewButton;
	public Transform coinIcon;
	/// <summary>
	/// Lets the first-frame block in Update (tutorial start and shop button state) run once only.
	/// </summary>
	private bool firstUpdate = true;

	public UISprite coinShineImage;

	public Transform diamondIcon;
	public Transform foodIcon;
	public Transform silverIcon;
	public bool enableShopBtn = true;
	/// <summary>
	/// Scales the viewport drag offset into world X movement in DragCamera. For example, a drag
	/// across half the screen gives a viewport offset of 0.5 and a move of 0.25 units.
	/// </summary>
	private float dragSpeed = 0.5f;
	/// <summary>
	/// Half-width limit for camera drag. DragCamera overwrites it on each call with half the X of
	/// the object named rightwall.
	/// </summary>
	private float xMaxDrag = 5f;
	/// <summary>
	/// Viewport drag offset from the previous frame. DragCamera compares it with the current offset
	/// to notice when the finger turns back.
	/// </summary>
	public Vector3 lastPos = new Vector3(0, 0, 0);

	public UIButton coinButton;
	public UIButton featherButton;
	public UIButton feedBtn;
	public UIButton settingsBtn;
	public UIButton foodBtn;
	public UIButton boneBtn;
	public UIButton fullScreenBtn;
	public UILabel coinsLabel;
	public UILabel foodLabel;
	public UISprite foodReadyIcon;
	public UILabel foodReadyExclamationSign;
	public UILabel boneLabel;
	public UILabel feathersLabel;
	public UILabel userLevelLabel;
	public UILabel expLevel;
	public UILabel expValueLabel;
	public UILabel expSliderLabel;
	public UILabel birdCountLabel;
	public int birdcounter; 

	public UILabel cageNameLabel;
	public UILabel clubLevelLabel;
	public UILabel clubProgressBarValue;
	public UISlider expProgressBar;
	public UISlider happyProgressBar;
	public UISlider hungerProgressBar;
	public UISlider clubProgressBar;
    
	public UIToggle cleanToggle;
	public UIToggle itemToggle;
	public UIToggle birdToggle;
	public UIToggle handToggle;
	public UIToggle feedToggle;
	private UIToggle currentToggle;

	public UIButton exitDecorModeBtn;
	public UIButton questsBtn;
	public UILabel questsBtnLabel;
	public Loading loadingDialog;
	public DynamicLoading loadingDialogDynamic;
	public LoadingBlack loadingBlackDialog;
    
	public GameObject bottomLeftAnchor;
	public GameObject bottomRightAnchor;

	public AudioSource musicSource;
	public AudioSource clickSoundSource;
	public AudioSource cleanSoundSource;
	public AudioSource eggHatchSoundSource;
	public AudioSource wheelSource;

	public UILabel exitLabel;
	public UILabel homeLabel;
	public GameObject goalButton;
    
	/// <summary>
	/// Position ShowGoalBtn puts the goal button back to. HideGoalBtn also compares the button's X
	/// against it to tell whether the button is already hidden.
	/// </summary>
	private Vector3 goalBtnPos;
	private Vector3 goalBtnScale;

	/// <summary>
	/// Cached copies of what the HUD shows. SetCoins, SetFood, SetBone and SetFeathers update a
	/// field together with its label, and the Animate*Text methods count their labels up from these
	/// values.
	/// </summary>
	private int bones, foods, coins, feathers, userLevel, birdCount;
	private long experience;
	/// <summary>
	/// Experience bounds of the current level, taken from the leveling table: expMaxVal is the
	/// entry for the level and expMinVal the entry below it. setExp draws the bar between them.
	/// </summary>
	private int expMaxVal, expMinVal;
	/// <summary>
	/// Timer whose completion handler is initHungerTimer. Start gives it a 5 second period to
	/// refresh the room's hunger and happiness bars.
	/// </summary>
	private Timer timerHappyHungerProgressBar;

	/// <summary>
	/// Read only in setCage: while it is false, setCage first syncs the room being left through
	/// callSyncCage.
	/// </summary>
	private bool fillingCageFirstTime;
	/// <summary>
	/// Cage the scene is switching to. setCage or one of the server callbacks sets it;
	/// userCageSetRunnable, friendCagesSetRunnable, DataLoadingSuccess, InitRoomModel and
	/// setCageName read it. It must be set before any of those readers runs.
	/// </summary>
	private CageData cageSetRunnableCageData;
	/// <summary>
	/// Friend whose room setCage was asked to open, or null for the user's own rooms.
	/// DataLoadingSuccess shows its first name and friendCagesSetRunnable checks it against the
	/// friend list.
	/// </summary>
	private FriendData cageSetRunnableFriendData;
	private CageData friendCage;
	/// <summary>
	/// Cage id passed to setCage. getFriendCageInfoSuccess1 uses it to pick the friend's cage and
	/// falls back to the friend's first cage when it is null.
	/// </summary>
	private string userCageId;
	private bool allowTaskClick;
  
	public BirdDialog birdDialogScript { get; set; }
	public UIButton chatButton;
	public UIButton cageViewBtn;

	public UISprite notificationImage;
	public int instantGrowCount;
	public bool setBgSize = false;
	public UISprite shopInfoSprite;
	public UILabel shopInfoSpriteLabel;
	public UISprite clubInfoSprite;
	private float bgWidth;
	private float bgHeight;

	private GameObject newBackground;

	private Timer breedPeriodTimer;
	private Timer dogHungerUpdate;
	public Timer petStatsTimer;
	private float nextBubblePosChangeTime;

	public Color disabledButtonsColor;
	public Color pressedButtonsColor;
	public GameObject goalButtonPosition;
	public GameObject clubExpPosition;
	public UIButton specialOfferBtn;
	public UILabel specialOfferTimeLbl;
	public UIButton getFreeSeastarBtn;
    
	public UISprite fishAnimIcon;
	public UISprite newsInfoBg;
	public GameObject mainViewPanel;
	public UISprite expPopupBg;

	public bool isExpPopupOpened;

	public bool isTutorialGuideOpen;
	public float bottomItemsY;
	public Vector3 bottomSize;
	public Vector3 bottomCenter;
	public float topItemsY;

	public Color blueToastColor;
	public Color darkToastColor;

	public float fishZMin;
	public float fishZMax;
	public GameObject coinPrefab;
	public GameObject pawPrefab;
	public GameObject animatedCoinPrefab;
	public GameObject animatedDiamondPrefab;

	public UIButton LeftMultimediaButton;
	public UIButton expPopupButton;
	public GameObject LeftMultimediaGameObj;
	public GameObject leftContainerGrid;

	public GameObject roomLight;
	public static int wallMouseOver;
	/// <summary>
	/// Index into cameraP and cameraR. RotateCamera wraps it into range. SetCameraUp halves it to
	/// choose one of the four overhead presets, so indices 0 and 1 share overhead preset 0, indices
	/// 2 and 3 share preset 1, and so on.
	/// </summary>
	public int cameraIndex;
	public Vector3 viewRoomMin = default(Vector3);
	public Vector3 viewRoomMax;
	public Vector3 viewRoomMaxRotate;
	/// <summary>
	/// Whether the ceiling is drawn opaque. RefreshCeiling reads it to hide the ceiling again after
	/// a wall, floor or ceiling model is replaced.
	/// </summary>
	public bool isCeilingVisible = true;
	public GameObject wallButtonsContainer;
	public GameObject cameraRotateButtonsContainer;
	public UIButton frontWallBtn;
	public UIButton leftWallBtn;
	public UIButton rightWallBtn;
	public UIButton backWallBtn;
	public UIButton cameraRotateLeftBtn;
	public UIButton cameraRotateRightBtn;
	public UIButton wallBtn;
	public UIButton panoramaWallBtn;
	public UISprite currencyCoingImg;
	public UISprite currencyDiamondImg;
	public BitBenderGames.MobileTouchCamera topViewController;
	public UIButton hatchSkipBtn;
	public UILabel skipLabel;
	public UIButton tutorialSkipBtn;
	public UILabel tutorialSkipLabel;
	public DogAI OpenedBirdController;
	public bool isHatched = false;
	public UIButton chestButton;
	public UIButton dogButton;
	public UISprite chestCountBg;
	public UISprite dogCountBg;
	public UILabel chestCount;
	public UILabel dogCount;
	public UISprite questNotification;
	public UISprite goalNotification;
	public bool isQuestNotificationsShown;
	public GameObject giftGameObject;
	public RuntimeAnimatorController dogRunTimeAnimatorController;
	public UITexture questHero;
	public UISprite questIcon;
	public UILabel goalsBtnLabel;
	public UILabel questToDoLabel;
	public UILabel goalButtonNewText;
	public UILabel questBusyLabel;
	public UILabel questDoneLabel;
	public UIButton ovenButton;
	public UILabel ovenButtonLabel;
	public UILabel ovenButtonTimer;
	public UILabel ovenButtonUpgradeTimer;
	public GameObject ovenButtonClockContainer;
	public GameObject ovenButtonUpgradeClockContainer;
	public UISprite ovenDoneView;
	public UILabel chestIconTimerLabel;
	/// <summary>
	/// Layer indices looked up by name in Start. The dogs and decors layers are then set to ignore
	/// collisions with each other.
	/// </summary>
	public static int dogLayer;
	public static int itemLayer;
	public static int itemNewLayer;
	public static int dogNewLyaer;
	/// <summary>
	/// Pet that the birth or arrival sequence is about to show. AddBirdByData sets it for pets that
	/// do not come from the inventory, BornAndShine and SkipNewBirthProcess activate it, and
	/// BackFromCloseup clears it.
	/// </summary>
	public GameObject newBornDog;
	private GameObject ceiling;
	private GameObject leftArrow;
	private GameObject rightArrow;
	public GameObject tutorialBubble;
	/// <summary>
	/// Set first thing in Start. The quests button handler reaches the quest story dialog through
	/// it.
	/// </summary>
	public static GameScene instance;
	public LookAtCam lookAtCam;
	public IgnoreCamera ignoreCamera;
	private Vector2 linePosition;
	private Vector3 dragOrigin;
	private Dialog dialog;
	public bool birthSkipped;
	public Vector3 bornPos;
	/// <summary>
	/// Animation controllers of items placed through AddItem. RemoveItem removes an entry and
	/// clearScene empties the list.
	/// </summary>
	public List<BaseAnimation> allObjects = new List<BaseAnimation>();
	/// <summary>
	/// Objects that SetDecorsLayer moves back to the decors layer; the list is emptied once that is
	/// done.
	/// </summary>
	public List<GameObject> disableGameObjects = new List<GameObject>();
	public List<ItemController> itemsWithRange = new List<ItemController>();
	private IList<float> intersectionPoints = new List<float>();
	private IList<float> intersectionRanges = new List<float>();

	/// <summary>
	/// Gives one pet a square portrait texture, cached in DataLoader.textures under its PNG path
	/// and saved to disk. A cached texture ends the call, an existing file is loaded through
	/// DataLoader instead of rendering again, and otherwise the pet is rendered alone with picCam,
	/// picLight and the picBg backdrop.
	/// </summary>
	public void LoadAndSavePicture(MeshRenderer petRenderer, string userPetId)
	{
		// The path is also the cache key, for example
		// persistentDataPath/ScreenShot/<userPetId>.png, so a pet id maps to exactly one file and
		// one texture.
		string PicDir = Application.persistentDataPath + "/ScreenShot";
		string picPath = string.Format("{0}/{1}.png", PicDir, userPetId);
		if(DataLoader.getInstance().textures.ContainsKey(picPath))
			return;
        
		if(File.Exists(picPath))
		{
			DataLoader.getInstance().LoadTexture(picPath);  
			return;
		}
        
		if (!Directory.Exists (PicDir)) 
		{
			Directory.CreateDirectory (PicDir);
		}
        
		// Every light in the scene is turned off so that only picLight lights the portrait. The
		// same array is used at the end to turn them back on, so lights that were already off
		// before the call are also switched on.
		Light[] sceneLights = (Light[]) FindObjectsOfType(typeof(Light));
		for(int j = 0; j < sceneLights.Length; j++)
		{
			sceneLights[j].gameObject.SetActive(false); 
		}
		picLight.gameObject.SetActive(true);          
		// The pet moves to PicLayer for the shot. At the end it is set to Default, not to the
		// layer it had before.
		petRenderer.gameObject.layer = LayerMask.NameToLayer("PicLayer");
		// A negative X scale (a mirrored pet) is made positive so each portrait faces the same
		// way. The original scale is put back after the render.
		Vector3 ocale = petRenderer.transform.localScale;
		petRenderer.transform.localScale = new Vector3(Mathf.Abs(ocale.x), ocale.y, ocale.z);
        
		Vector3 boundsCenter = petRenderer.bounds.center;
		// picCam keeps the main camera's depth but is centred on the pet's bounds.
		boundsCenter.z = Camera.main.transform.position.z; 
        
		picCam.gameObject.SetActive(true);
		InputController.GetInstance().uiCamera.gameObject.SetActive(false);
        
		picCam.transform.position = boundsCenter;
		Vector2 boundsSize = petRenderer.bounds.size;
		// Worked example: bounds of 1.2 by 0.9 give size 1.2 × 1.1666666 = 1.4, and an
		// orthographic size of 0.7 makes the visible square 1.4 units tall.
		float size = boundsSize.x > boundsSize.y ? boundsSize.x : boundsSize.y;
		size *= picCoef;
		picCam.orthographicSize = size / 2;

		// picBg is drawn behind the pet and scaled to fill the square. Dividing its current bounds
		// by its current scale gives its unscaled size, and size over that is the new scale: a
		// sprite 2 units wide at scale 1 becomes 0.7 wide for size 1.4.
		picBg.sortingOrder = -5;
		Vector2 bgScale = picBg.transform.localScale;
		Vector2 picBgSize = picBg.bounds.size;
		picBgSize.x /= bgScale.x;
		picBgSize.y /= bgScale.y;
		picBg.transform.localScale = new Vector2(size / picBgSize.x, size / picBgSize.y);
        
		Vector2 winSize = new Vector2(Screen.width, Screen.height);
		// The capture is a square with the shorter screen side, for example 1080 by 1080 on a 1920
		// by 1080 screen.
		int min = winSize.x < winSize.y ? (int)winSize.x : (int)winSize.y;
        
		RenderTexture render = new RenderTexture (min, min, 24);
        
		picCam.targetTexture = render;
        
		Texture2D result = new Texture2D(min, min, TextureFormat.RGB24, false);
        
		// Rendering into the target texture and making it active lets ReadPixels copy the image
		// into result. Both settings are cleared afterwards and the render texture destroyed, so
		// later rendering is unaffected.
		picCam.Render ();
        
		RenderTexture.active = render;
        
		result.ReadPixels(new Rect(0, 0, min, min), 0, 0);
		result.Apply();
        
		// The texture enters the cache before the file is written, so any later call returns at
		// the cache check even if writing the file fails.
		DataLoader.getInstance().textures.Add(picPath, result);
		picCam.targetTexture = null;
		RenderTexture.active = null;
		Destroy (render);
        
		byte[] byteArray = result.EncodeToPNG();
		FileStream fileStream = File.OpenWrite(picPath);
		fileStream.Write(byteArray, 0, byteArray.Length);
		fileStream.Close ();
        
		// Turns the portrait camera off and the UI camera back on. This must happen before the
		// lights loop and the scale reset so the scene is back in its normal state when the method
		// returns.
		picCam.gameObject.SetActive(false);
		InputController.GetInstance().uiCamera.gameObject.SetActive(true);
		for (int j = 0; j < sceneLights.Length; j++)
		{
			sceneLights [j].gameObject.SetActive(true); 
		}
        
		petRenderer.transform.localScale = ocale;
		petRenderer.gameObject.layer = LayerMask.NameToLayer("Default");
	}

	public CagesDialog cagesDialogScript{ get; set; }
	public PrologueDialog prologueDialog{ get; set; }
	public CagesDialog cagesSwitchDialogScript{ get; set; }
	public GoalsDialog goalsDialogScript{ get; set; }
	public RenameBird renameBirdScript{ get; set; }
	public AllCleanDialog allCleanDialogScript{ get; set; }
	public BreedCompletedDialog breedCompletedScript{ get; set; }
	public QuestCompleteDialog questCompleteDialogScript{ get; set; }
	public RenameCage renameCageScript{ get; set; }
	public Rename renameUserScript{ get; set; }
	public TutorialBubble tutorialBubbleScript{ get; set; }
	public GiftDialog giftDialogScript{ get; set; }
	public FriendsBirdDialog friendsBirdDialogScript{ get; set; }
	public GoalCompleteDialog goalCompleteDialogScript{ get; set; }
	public ItemPropertiesDialog itemPropertiesDialogScript{ get; set; }
	public DogInfoNewDialog dogInfoNewDialog{ get; set; }
	public ItemConfirmDialog itemConfirmDialogScript{ get; set; }
	public MenuDialog menuDialogScript{ get; set; }
	public RoomMenuDialog roomMenuDialogScript{ get; set; }
	public NestControlProperties nestPropetiesDialogScript{ get; set; }
	public ShopDialog ShopDialogScript{ get; set; }
	public FriendsDialog friendsDialogScript{ get; set; }
	public Chat chatScript{ get; set; }
	public ScreenShotDialog screenShotDialogScript{ get; set; }
	public OldTutorialDialog tutorialDialogScript{ get; set; }
	public TutorialDialogDynamic tutorialDialogDynamic { get; set; }
	public BirdBuyDialog birdBuyDialogScript{ get; set; }
	public ItemBuyDialog itemBuyDialogScript{ get; set; }
	public ClaimedGiftDialog claimedGiftDialogScript{ get; set; }
	public GiftContentDialog giftContentDialogScript{ get; set; }
	public ProducerItemDialog producerItemDialog{ get; set; }
	public BuyCoinsDialog buyCoinsDialogScript{ get; set; }
	public BuyFeathersDialog buyFeathersDialog{ get; set; }
	public SettingsDialog settingsDialog{ get; set; }
	public HelpDialog helpDialog{ get; set; }
	public BirdInfoDialog birdInfoDialog{ get; set; }
	public EggTypesDialog eggTypesDialog{ get; set; }
	public ClanDialog clanDialog{ get; set; }
	public GiftClaimDialog giftClaimDialog{ get; set; }
	public RouletteEggDialog rouletteEggDialogScript{ get; set; }
	public BoostInfoDialog boostInfoDialogScript{ get; set; }
	public SpecialOfferDialog specialOfferDialog{ get; set; }
	public BirdListDialog birdListDialog{ get; set; }
	public DailyRewardDialog dailyRewardDialog{ get; set; }
	public GoalsRewardDialogNew goalsRewardDialogNew{ get; set; }
	public RewardDialog rewardDialog{ get; set; }
	public CardDialog cardDialog{ get; set; }
	public PackDialog packDialog{ get; set; }
	public QuestStoryDialog questStoryDialog{ get; set; }
	public NewsDialog newsDialog{ get; set; }
	public PetInfoDialog petInfoDialog{ get; set; }
	public BreedingTipPopupDialog breedingTipPopupDialog{ get; set; }
	public FriendInfoDialog friendInfoDialog{ get; set; }
	public GiftInfoDialog giftInfoDialog{ get; set; }
	public CarouselDialog carouselDialog{ get; set; }
	public DogNewDialog dogNewDialog{ get; set; }
	public DogCollectedDialog dogCollectedDialog{ get; set; }
	public AvatarSelectDialog avatarSelectDialog{ get; set; }
	public FoodDeliveryDialog foodDeliveryDialog{ get; set; }
	public Dialog lastDialog { get; set; }
	public AlertDialog alertDialogScript{ get; set; }
	public LevelUpDialog levelUpDialogScript{ get; set; }
	public RateDialog rateDialogScript{ get; set; }

	public List<GameObject> foodList{ get; set; }

	public InputController inputController{ get; set; }
    
	public string cageSetUserCageId{ get; set; }

	public bool showMainViewFlag{ get; set; }

	private Vector3 startPos;
	private Vector3 endPos;

	public List<UnityEngine.Vector3> cameraP{ get; set; }

	public List<UnityEngine.Vector3> cameraR{ get; set; }

	private List<UnityEngine.Vector3> cameraUpP ;
	private List<UnityEngine.Vector3> cameraUpR;

	public List<UnityEngine.Vector3> cameraWallPos{ get; set; }

	public List<UnityEngine.Vector3> cameraWallRotation{ get; set; }

	public int wallPosIndex{ get; set; }

	private Vector3 returnCameraPos;
	private Vector3 returnCameraRot;
	public bool rotateCameraFlag {get;set;}
	public System.Action cameraPositionComplete;

	private int frameCount = 0;

	/// <summary>
	/// Averages hunger and happiness over hatched pets, each taken as a fraction of that pet's
	/// maxValue, and shows the two averages on the bars. For example, pets at hunger 50 of 100 and
	/// 100 of 100 give 0.75. Objects without DogAI and eggs are left out of both the sums and the
	/// count.
	/// </summary>
	public void initHungerTimer()
	{
		int birdCount = 0;
		float countHunger = 0;
		float hungerPersent;
		float countHappy = 0;
		float happyPersent;
		for(int j=0;j<DataManager.GetInstanse().birdObjects.Count;j++)
		{
			GameObject bird = DataManager.GetInstanse().birdObjects[j];
			
			if(bird.GetComponent<DogAI>() != null && bird.GetComponent<DogAI>().dogData.age != BirdData.egg)
			{    
				birdCount ++;
				countHunger += bird.GetComponent<DogAI>().dogData.hunger / bird.GetComponent<DogAI>().dogData.maxValue;
				countHappy += bird.GetComponent<DogAI>().dogData.happy / bird.GetComponent<DogAI>().dogData.maxValue;
			}
		}

		hungerPersent = countHunger/birdCount;
		happyPersent = countHappy/birdCount;

		setCageHunger(hungerPersent);
		setCageHappyness(happyPersent);

	}

	public void setCageHappyness(float persent)
	{
		happyProgressBar.value = persent;
	}

	public void setCageHunger(float persent)
	{
		hungerProgressBar.value = persent;
	}

	public void HideShowRoomLight()
	{
		roomLight.gameObject.SetActive(!roomLight.gameObject.activeSelf);
	}

	/// <summary>
	/// Looks up the three bottom widgets by scene name only when cageViewButton is unset, then
	/// hides them. ShowBottomWidgets uses the same references with no lookup, so it needs them to
	/// have been assigned first.
	/// </summary>
	public void HideBottomWidgets()
	{
		if (cageViewButton == null)
		{
			cageViewButton = GameObject.Find("Cage View Button");
			bottomLeftAnchor = GameObject.Find("BottomLeftAnchor");
			bottomRightAnchor = GameObject.Find("BottomRightAnchor");
		}
            
		cageViewButton.SetActive(false);
		bottomLeftAnchor.SetActive(false);
		bottomRightAnchor.SetActive(false);
	}

	public void ShowBottomWidgets()
	{
		cageViewButton.SetActive(true); 
		bottomLeftAnchor.SetActive(true); 
		bottomRightAnchor.SetActive(true);

	}

	/// <summary>
	/// Scene entry point. The camera pose and the cached user values are set before base.Start. The
	/// rest runs inside one try block, so an exception is reported to the server and the console
	/// and every later setup step is skipped.
	/// </summary>
	public void Start()
	{
		instance = this;
		lookAtCam = Camera.main.gameObject.AddComponent<LookAtCam>();
		lookAtCam.enabled = false;
		this.ignoreCamera = Camera.main.GetComponent<IgnoreCamera>();

		// GameModeManager receives the scene before anything else, since later steps such as the
		// decor and interaction mode checks go through it.
		manager.GameModeManager.instance.Init(this);

		// Same values as preset 0 in InitCameraRotation: the object starts at (-3.26, 2.5, 0.01)
		// with a 23 degree pitch and yaw 90. InitCameraRotation later stores this pose as the
		// return pose, so it has to be set first.
		float cameraXAngle = 23f;
		float height = 2.5f;
		float cameraDistance = 3.26f;
		base.transform.position = new Vector3(-cameraDistance, height, 0.01f);
		base.transform.rotation = Quaternion.Euler(new Vector3(cameraXAngle, 90, 0));
		Physics.IgnoreLayerCollision(23, 23);
		Physics.IgnoreLayerCollision(10, 14);

		cageName = DataManager.GetInstanse().userData.cageData.name;

		coins = DataManager.GetInstanse().userData.coin;
		foods = DataManager.GetInstanse().userData.food;
		bones = DataManager.GetInstanse().userData.bone;
		feathers = DataManager.GetInstanse().userData.feather;
		dogLayer = LayerMask.NameToLayer("dogs");
		userLevel = DataManager.GetInstanse().userData.level;
		itemLayer = LayerMask.NameToLayer("decors");
		int bigBirdsCount = DataManager.GetInstanse().GetUserCurCage().getCageBigBirdsCount(DataManager.GetInstanse().GetUserCurCage().index); 
		Physics.IgnoreLayerCollision(dogLayer, itemLayer);
		experience = DataManager.GetInstanse().userData.experience;
		// Experience bounds of the current level: with leveling {0, 100, 250} and level 2,
		// expMaxVal is 250 and expMinVal 100. Level must be at least 1 for the lower index to
		// exist.
		expMaxVal = DataManager.GetInstanse().userData.configData.leveling[DataManager.GetInstanse().userData.level];
		expMinVal = DataManager.GetInstanse().userData.configData.leveling[DataManager.GetInstanse().userData.level - 1];
        
		try
		{
			base.Start();

			FB.Init();
			if (!PreferenceManager.getInstance().IsTutorialPassed())
			{
				// A player with some experience at tutorial step 0, or any player above level 6,
				// skips the tutorial.
				if (PreferenceManager.getInstance().GetTutorialStepIndex() == 0 && DataManager.GetInstanse().userData.experience > 0 || DataManager.GetInstanse().userData.level > 6)
				{
					PreferenceManager.getInstance().SetTutorialPassed(true);
				}
				else
				{
					// The new object carries a TutorialManager component. No reference is kept
					// here; SkipTutorial reaches it later through TutorialManager.instance.
					GameObject modelTemp = new GameObject("TutorialManager", typeof(TutorialManager));
				}
			}
			// Builds the rotation presets and records the return pose. It must run before any
			// rotation, close-up or decor-camera call, since those index cameraP, cameraR and the
			// overhead lists.
			InitCameraRotation();
			CalculateTopBottomBounds();
			ceiling = GameObject.Find("ceiling");
			Purchaser.GetInstance().Init(this);
			NotificationManager.instance.Init();
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			InitCameraDecorPositions();
			// Registering the claim timers of the user and of the first cage as updateables lets
			// the base scene's update advance them.
			AddUpdateable(DataManager.GetInstanse().userData.claimTimer);
			AddUpdateable(DataManager.GetInstanse().userData.cages[0].claimTimer);
			// The offer timer is registered only when an offer exists. Its completion handler,
			// offerTimerComplete, either refreshes the countdown label or removes the offer
			// button.
			if (SpecialOfferManager.GetInstance().OfferExists())
			{
				SpecialOfferManager.GetInstance().offerTimer.completeTimerHandler += offerTimerComplete;
				AddUpdateable(SpecialOfferManager.GetInstance().offerTimer);
			}
            
			DbAdapter.GetInstance();
                
				// Both object lists are emptied before initCage fills them again, so objects left
				// from an earlier scene are not counted or synced.
				DataManager.GetInstanse().itemObjects.Clear();
				DataManager.GetInstanse().birdObjects.Clear();
				this.foodList = new List<GameObject>();
				// Three audio sources are added to this object for music, cleaning and hatching,
				// and a fourth for the wheel, which does not play on awake. Click sounds use the
				// audio source already on the main camera.
				musicSource = this.gameObject.AddComponent<AudioSource>();
				musicSource.volume = 0.7F;
				cleanSoundSource = this.gameObject.AddComponent<AudioSource>();
				eggHatchSoundSource = this.gameObject.AddComponent<AudioSource>();
				wheelSource = this.gameObject.AddComponent<AudioSource>();
				wheelSource.playOnAwake = false;
				this.clickSoundSource = Camera.main.GetComponent<AudioSource>();
				Camera.main.GetComponent<AmplifyColorEffect>().Exposure = 0.98f;
				Camera.main.GetComponent<AmplifyColorEffect>().BlendAmount =  0.65f;
				showMainViewFlag = true;
				SoundManager.getInstance().PlayGameMusic(musicSource); //GAME music
				// Each dialog script is looked up once by its layout name and kept in a property
				// for the rest of the scene. Later code reads these properties directly, so every
				// lookup must come before the first use.
				goalsDialogScript = LayoutManager.GetInstance().GetLayoutByName<GoalsDialog>(LayoutManager.GOALS_DIALOG);
				prologueDialog = LayoutManager.GetInstance().GetLayoutByName<PrologueDialog>(LayoutManager.PROLOGUE_DIALOG);
				cagesDialogScript = LayoutManager.GetInstance().GetLayoutByName<CagesDialog>(LayoutManager.CAGES_DIALOG);
				cagesSwitchDialogScript = LayoutManager.GetInstance().GetLayoutByName<CagesDialog>(LayoutManager.CAGES_SWITCH_PANEL);
				itemPropertiesDialogScript = LayoutManager.GetInstance().GetLayoutByName<ItemPropertiesDialog>(LayoutManager.ITEM_PROPERTIES);
				itemConfirmDialogScript = LayoutManager.GetInstance().GetLayoutByName<ItemConfirmDialog>(LayoutManager.ITEM_CONFIRM);
				roomMenuDialogScript = LayoutManager.GetInstance().GetLayoutByName<RoomMenuDialog>(LayoutManager.ROOM_MENU_DIALOG);
				menuDialogScript = LayoutManager.GetInstance().GetLayoutByName<MenuDialog>(LayoutManager.MENU_DIALOG);
				nestPropetiesDialogScript = LayoutManager.GetInstance().GetLayoutByName<NestControlProperties>(LayoutManager.NEST_DIALOG);
				renameBirdScript = LayoutManager.GetInstance().GetLayoutByName<RenameBird>(LayoutManager.RENAME_CONTAINER);
				renameCageScript = LayoutManager.GetInstance().GetLayoutByName<RenameCage>(LayoutManager.CAGE_RENAME_CONTAINER);
				renameUserScript = LayoutManager.GetInstance().GetLayoutByName<Rename>(LayoutManager.PROFILE_RENAME_CONTAINER);
				ShopDialogScript = LayoutManager.GetInstance().GetLayoutByName<ShopDialog>(LayoutManager.SHOP_DIALOG);
				allCleanDialogScript = LayoutManager.GetInstance().GetLayoutByName<AllCleanDialog>(LayoutManager.ALL_CLEAN_DIALOG);
				breedCompletedScript = LayoutManager.GetInstance().GetLayoutByName<BreedCompletedDialog>(LayoutManager.BREED_COMPLETED_DIALOG);
				questCompleteDialogScript = LayoutManager.GetInstance().GetLayoutByName<QuestCompleteDialog>(LayoutManager.QUEST_COMPLETED_DIALOG);
				goalCompleteDialogScript = LayoutManager.GetInstance().GetLayoutByName<GoalCompleteDialog>(LayoutManager.GOAL_COMPLETE);
				friendsDialogScript = LayoutManager.GetInstance().GetLayoutByName<FriendsDialog>(LayoutManager.FRIENDS_DIALOG);
				screenShotDialogScript = LayoutManager.GetInstance().GetLayoutByName<ScreenShotDialog>(LayoutManager.SCREEN_SHOT);
				alertDialogScript = LayoutManager.GetInstance().GetLayoutByName<AlertDialog>(LayoutManager.ALERT_DIALOG);
				levelUpDialogScript = LayoutManager.GetInstance().GetLayoutByName<LevelUpDialog>(LayoutManager.LEVEL_UP_DIALOG);
				rateDialogScript = LayoutManager.GetInstance().GetLayoutByName<RateDialog>(LayoutManager.RATE_DIALOG);
				tutorialDialogScript = LayoutManager.GetInstance().GetLayoutByName<OldTutorialDialog>(LayoutManager.TUTORIAL_DIALOG);
				tutorialDialogDynamic = LayoutManager.GetInstance().GetLayoutByName<TutorialDialogDynamic>(LayoutManager.TUTORIAL_DIALOG_DYNAMIC);
				birdBuyDialogScript = LayoutManager.GetInstance().GetLayoutByName<BirdBuyDialog>(LayoutManager.BIRD_BUY_DIALOG);
				itemBuyDialogScript = LayoutManager.GetInstance().GetLayoutByName<ItemBuyDialog>(LayoutManager.ITEM_BUY_DIALOG);
				claimedGiftDialogScript = LayoutManager.GetInstance().GetLayoutByName<ClaimedGiftDialog>(LayoutManager.CLAIMED_GIFT_DIALOG);
				giftContentDialogScript = LayoutManager.GetInstance().GetLayoutByName<GiftContentDialog>(LayoutManager.GIFT_CONTENT_DIALOG);
				producerItemDialog = LayoutManager.GetInstance().GetLayoutByName<ProducerItemDialog>(LayoutManager.PRODUCER_ITEM_DIALOG);
				buyCoinsDialogScript = LayoutManager.GetInstance().GetLayoutByName<BuyCoinsDialog>(LayoutManager.BUY_COINS_DIALOG);
				buyFeathersDialog = LayoutManager.GetInstance().GetLayoutByName<BuyFeathersDialog>(LayoutManager.BUY_FEATHERS_DIALOG);
				settingsDialog = LayoutManager.GetInstance().GetLayoutByName<SettingsDialog>(LayoutManager.SETTINGS_DIALOG);
				helpDialog = LayoutManager.GetInstance().GetLayoutByName<HelpDialog>(LayoutManager.HELP_DIALOG);
				birdInfoDialog = LayoutManager.GetInstance().GetLayoutByName<BirdInfoDialog>(LayoutManager.BIRD_INFO_DIALOG);
				clanDialog = LayoutManager.GetInstance().GetLayoutByName<ClanDialog>(LayoutManager.CLAN_DIALOG);
				giftClaimDialog = LayoutManager.GetInstance().GetLayoutByName<GiftClaimDialog>(LayoutManager.GIFT_CLAIM_DIALOG);
				rouletteEggDialogScript = LayoutManager.GetInstance().GetLayoutByName<RouletteEggDialog>(LayoutManager.ROULETTE_EGG_DIALOG);
				boostInfoDialogScript = LayoutManager.GetInstance().GetLayoutByName<BoostInfoDialog>(LayoutManager.BOOST_INFO_DIALOG);
				birdListDialog = LayoutManager.GetInstance().GetLayoutByName<BirdListDialog>(LayoutManager.BIRD_LIST_DIALOG);
				dailyRewardDialog = LayoutManager.GetInstance().GetLayoutByName<DailyRewardDialog>(LayoutManager.DAILY_REWARD_DIALOG);
				goalsRewardDialogNew = LayoutManager.GetInstance().GetLayoutByName<GoalsRewardDialogNew>(LayoutManager.GOALS_REWARD_DIALOG_NEW);
				questStoryDialog = LayoutManager.GetInstance().GetLayoutByName<QuestStoryDialog>(LayoutManager.QUEST_STORY_DIALOG);
				newsDialog = LayoutManager.GetInstance().GetLayoutByName<NewsDialog>(LayoutManager.NEWS_DIALOG);
				petInfoDialog = LayoutManager.GetInstance().GetLayoutByName<PetInfoDialog>(LayoutManager.PET_INFO_DIALOG);
				breedingTipPopupDialog = LayoutManager.GetInstance().GetLayoutByName<BreedingTipPopupDialog>(LayoutManager.BREEDING_TIP_POPUP_DIALOG);
				friendInfoDialog = LayoutManager.GetInstance().GetLayoutByName<FriendInfoDialog>(LayoutManager.FRIEND_INFO_DIALOG);
				giftInfoDialog = LayoutManager.GetInstance().GetLayoutByName<GiftInfoDialog>(LayoutManager.GIFT_INFO_DIALOG);
				carouselDialog = LayoutManager.GetInstance().GetLayoutByName<CarouselDialog>(LayoutManager.CAROUSEL_DIALOG);
				dogNewDialog = LayoutManager.GetInstance().GetLayoutByName<DogNewDialog>(LayoutManager.GIFT_REWARD_DIALOG);
				rewardDialog = LayoutManager.GetInstance().GetLayoutByName<RewardDialog>(LayoutManager.REWARD_DIALOG);
				cardDialog = LayoutManager.GetInstance().GetLayoutByName<CardDialog>(LayoutManager.CARD_DIALOG);
				packDialog = LayoutManager.GetInstance().GetLayoutByName<PackDialog>(LayoutManager.PACK_DIALOG);
				dogCollectedDialog = LayoutManager.GetInstance().GetLayoutByName<DogCollectedDialog>(LayoutManager.DOG_COLLECTED_DIALOG);
				foodDeliveryDialog = LayoutManager.GetInstance().GetLayoutByName<FoodDeliveryDialog>(LayoutManager.FOOD_DELIVERY_DIALOG);
		        specialOfferDialog = LayoutManager.GetInstance ().GetLayoutByName<SpecialOfferDialog> (LayoutManager.SPECIAL_OFFER_DIALOG);		
				chatScript = LayoutManager.GetInstance().GetLayoutByName<Chat>(LayoutManager.CHAT_DIALOG);
				eggTypesDialog = LayoutManager.GetInstance().GetLayoutByName<EggTypesDialog>(LayoutManager.EGG_TYPES_DIALOG);
				avatarSelectDialog = LayoutManager.GetInstance().GetLayoutByName<AvatarSelectDialog>(LayoutManager.SELECT_AVATAR_DIALOG);
				// Item positions are sent every 10 seconds through itemPositionUpdate; adding the
				// timer to the updateables lets the base scene advance it.
				timerItemPositionUpdate = new Timer(10f, true, true);
				timerItemPositionUpdate.completeTimerHandler += this.itemPositionUpdate;
				AddUpdateable(timerItemPositionUpdate);
				// Quests are requested from the server only at or above the configured unlock
				// level.
				if (DataManager.GetInstanse().userData.level >= DataManager.GetInstanse().userData.configData.questUnlockLevel)
				{
					QuestsManager.GetInstance().GetUserQuests();
				}

				ChestManager.GetInstance().GetChests();
				// fishZMin and fishZMax are half the world X at the left and right screen edges on
				// plane 0. If the left edge maps to x = -6, fishZMin is -3.
				Vector2 result = Util.GetWorldPositionOnPlane(Vector2.zero, 0);         
				fishZMin = result.x / 2;
				result = Util.GetWorldPositionOnPlane(new Vector2(Screen.width, 0), 0);
				fishZMax = result.x / 2;
            
				// The room is built before initUI because initUI reads the cage's pet counts.
				// inputController must also be assigned before initUI, which reads its tutorial
				// flag.
				initCage();
				ShopDataManager.scene = this;
				inputController = Camera.main.GetComponent<InputController>();

				initUI();
				goalsBtnLabel.text = StringsConstants.GOALS;
				questToDoLabel.text = StringsConstants.EXCLAMATION_SIGN;
				shopInfoSpriteLabel.text = StringsConstants.EXCLAMATION_SIGN;
				foodReadyExclamationSign.text = StringsConstants.EXCLAMATION_SIGN;
				goalButtonNewText.text = StringsConstants.NEW_WITH_EXCLAMATION;
				questDoneLabel.text = StringsConstants.DONE;
				ovenButtonLabel.text = StringsConstants.OVEN; 
				questsBtnLabel.text = StringsConstants.STORY;
				roomMenuDialogScript.roomLVLabel.text = StringsConstants.LV;
				skipLabel.text = StringsConstants.SKIP;
				tutorialSkipLabel.text = StringsConstants.SKIP_TUTORIAL; 

				// The hatch skip button ends the birth sequence early and the tutorial skip button
				// ends the tutorial at its current step.
				EventDelegate.Add(hatchSkipBtn.onClick, new EventDelegate.Callback(SkipNewBirthProcess));
				EventDelegate.Add(tutorialSkipBtn.onClick, new EventDelegate.Callback(SkipTutorial));
            
				// Refreshes the room's hunger and happiness bars every 5 seconds through
				// initHungerTimer.
				timerHappyHungerProgressBar = new Timer(5f, true, true);
				timerHappyHungerProgressBar.completeTimerHandler += this.initHungerTimer;
				AddUpdateable(timerHappyHungerProgressBar);

				birdDialogScript = LayoutManager.GetInstance().GetLayoutByName<BirdDialog>(LayoutManager.BIRD_DIALOG);
				dogInfoNewDialog = LayoutManager.GetInstance().GetLayoutByName<DogInfoNewDialog>(LayoutManager.DOG_INFO_NEW_DIALOG);
				friendsBirdDialogScript = LayoutManager.GetInstance().GetLayoutByName<FriendsBirdDialog>(LayoutManager.FRIENDS_BIRD_DIALOG);
				giftDialogScript = LayoutManager.GetInstance().GetLayoutByName<GiftDialog>(LayoutManager.GIFT_DIALOG);

                // The feather button opens the buy dialog only when payments are not disabled in
                // the config; otherwise a tap does nothing.
                EventDelegate.Add(featherButton.onClick, delegate
                    {
                     	if (!DataManager.GetInstanse().userData.configData.disablePayment)
                           manager.DialogManager.GetInstance().ShowBuyFeatherDialog();
                    });

                EventDelegate.Add(settingsBtn.onClick, delegate
                    {
                        manager.DialogManager.GetInstance().ShowSettingsDialog();
                    });

                EventDelegate.Add(goalButton.GetComponent<UIButton>().onClick, delegate
                    {
						manager.DialogManager.GetInstance().ShowGoalsDialog();
                    });

                // AddEventToQuestButton clears this button's handlers and installs another one,
                // replacing this default.
                EventDelegate.Add(questsBtn.GetComponent<UIButton>().onClick, delegate
                    {
                        manager.DialogManager.GetInstance().ShowQuestsStoryDialog(true);
						instance.questStoryDialog.CheckQuestTab();
                        QuestData mainQuestData = manager.QuestsManager.GetInstance().GetStoryQuestData();
                        instance.questStoryDialog.ShowQuestTabBubble(mainQuestData);
                    });

                // Taps on the chest button are ignored until ShopDataManager is initialized. The
                // dog button below opens the shop with no such check.
                EventDelegate.Add(chestButton.GetComponent<UIButton>().onClick, delegate
                    {
                        if (manager.ShopDataManager.IsInitialized)
                        {
                            manager.DialogManager.GetInstance().ShowShopDialog();
                            ShopDialogScript.ShowChestView();
                        }
                    });

                EventDelegate.Add(dogButton.GetComponent<UIButton>().onClick, delegate
                    {
                        manager.DialogManager.GetInstance().ShowShopDialog();
                        ShopDialogScript.ShowShopBirdView();
                    });

                EventDelegate.Add(ovenButton.GetComponent<UIButton>().onClick, delegate
                    {
                        manager.DialogManager.GetInstance().ShowFoodDeliveryDialog();                
                    });

				HideGetFreeSeastarBtn();
				// The ad package flag is true only when the config allows it and the config
				// version equals the Google config version.
				AdManager.GetInstance().InitData(DataManager.GetInstanse().userData.configData.showAds
                                                , DataManager.GetInstanse().userData.configData.showAdPackage && UtilConstants.CONFIG_VERSION.Equals(UtilConstants.GOOGLE_CONFIG_VERSION));

				// When an ad is available, the feather reward (configData.adRewardFeathers) is
				// given in the callback passed to ShowAd. When none is available, a toast says so.
				EventDelegate.Add(getFreeSeastarBtn.onClick, delegate
					{
						if (AdvertManager.GetInstance().AdExists())
						{
							AdvertManager.GetInstance().ShowAd(() => {
								ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_FEATHER, DataManager.GetInstanse().userData.configData.adRewardFeathers, false);
							});
						}
						else
						{
							Util.ShowToastMassage(StringsConstants.NO_VIDEO_AVAILABLE, Color.white, UtilConstants.TOAST_TIME);
						}	
					});

				// Sign-in runs on its own only when the connect dialog flag is set.
				// GoogleAuthenticate sets that flag on success and GooglePlusSignOut clears it.
				if (PreferenceManager.getInstance().IsGooglePlusConnectDialogViewed())
				{

					GoogleAuthenticate();
				}

				DataManager.GetInstanse().userData.setServerTimeTimer();
				FacebookManager.GetInstance().GetUserInfo();

				chatScript.StartChatTimers();

				// DogHungerComplete runs once a second to lower hunger and happiness in the cage
				// data.
				dogHungerUpdate = new Timer(1f, true, true);
				dogHungerUpdate.completeTimerHandler += this.DogHungerComplete;
				AddUpdateable(dogHungerUpdate);

				// petStatsUpdater runs once a second to count down age, breed and rest times and
				// to refresh any open pet dialogs.
				petStatsTimer = new Timer(1f, true, true);
				petStatsTimer.completeTimerHandler += this.petStatsUpdater;
				AddUpdateable(petStatsTimer);
            
				menuDialogScript.BlockButtonsByLevel();
                
				InitClubButtonExpBar();

                NewsManager.GetInstance().ShowNotificationOnIcon();

                // In decor mode the left button opens the shop; otherwise it toggles the menu.
                // ChangeMenuSprite swaps the button's sprite to match the mode.
                EventDelegate.Add(LeftMultimediaButton.onClick, delegate
                    {
                        if (manager.GameModeManager.instance.IsDecorMode())
                            manager.DialogManager.GetInstance().ShowShopDialog();
                        else
                            InitLeftMultimedia();
                    });

                EventDelegate.Add(expPopupButton.onClick, delegate
                    {
                        InitExpPopup();
                    });

                EventDelegate.Add(exitDecorModeBtn.onClick, delegate
                    {
                        manager.GameModeManager.instance.SetInteractionMode();
                    });

                menuDialogScript.SetMenuSize();
				exitLabel.text = StringsConstants.EXIT.ToUpper();
				homeLabel.text = StringsConstants.SHOP_TITLE.ToUpper();

				// The touch camera controller is on this object. Rotation is allowed but the
				// controller stays disabled until EnterTopViewMode turns it on.
				topViewController = base.gameObject.GetComponent<BitBenderGames.MobileTouchCamera>();
				if (topViewController != null)
				{
					topViewController.EnableRotation = true;
					topViewController.enabled = false;
				}

				// A visit reminder is scheduled only when the configured delay is positive.
				if (DataManager.GetInstanse().userData.configData.visitGameNotification > 0)
				{
					NotificationManager.instance.SendScheduleNotification(DataManager.GetInstanse().userData.configData.visitGameNotification, string.Empty, StringsConstants.VISIT_THE_GAME_NOTIFICCATION, NotificationManager.VISIT_THE_GAME_NOTIFICCATION);
				}
                
				CurrencyCollectorFactory.instance.InitFactory();
				GiftGameObject.instance.InitGiftLimits();

				FoodDelivery.instance.Init();
			}
			catch (Exception e)
			{
				HttpClientManager.getInstance().SendLog(e);
				Debug.LogException(e);
			}
	}

	/// <summary>
	/// The oven's done view is shown once no upgrade time remains and hidden while an upgrade is
	/// still counting down.
	/// </summary>
	public void InitFoodUpgradeDoneView()
	{
        if (FoodDelivery.instance.userFoodContractData.upgradeRemainingTime > 0)
        {
            HideOvenDoneView();
        }
        else
        {
           ShowOvenDoneView(); 
        }   
	}

	/// <summary>
	/// Looks up the arrow objects by name only the first time. ShowRotateArrows does no lookup, so
	/// it needs this method to have run at least once.
	/// </summary>
	public void HideRotateArrows()
	{
		if (leftArrow == null)
		{
			leftArrow = GameObject.Find("Left Wall Button");
			rightArrow = GameObject.Find("Right Wall Button"); 
		}

		leftArrow.SetActive(false);
		rightArrow.SetActive(false);
	}

	public void ShowRotateArrows()
	{
		leftArrow.SetActive(true);
		rightArrow.SetActive(true);
	}

	public void PlayCoinShine()
	{
		coinShineImage.GetComponent<UISpriteAnimation>().Play();
	}


	/// <summary>
	/// Called every frame from Update to refresh the oven button. The main clock shows the
	/// remaining production time, or the upgrade time when production is at 0. For example,
	/// production 0 and upgrade 90 give val 90: the clock is shown and then hidden again below, the
	/// ready icon follows the produced food, and the upgrade clock shows val while
	/// upgradeRemainingTime is above 0.
	/// </summary>
	public void InitOvenTimer()
	{      
        if (ovenButtonTimer != null && FoodDelivery.instance != null )
        {   
            int val = FoodDelivery.instance.GetFoodProduceRemainingTime();
            if(val == 0)
            {
                val = FoodDelivery.instance.GetUpgradeRemainingTime();
            }
            // Showing the clock also hides the ready icon, so InitOvenButtonReadyContainer below
            // is what turns the icon back on in the same frame.
            ShowOvenButtonClockContainer();
            ovenButtonTimer.text = Util.convertTimeInSecondsToString(val);

            if (FoodDelivery.instance.GetFoodProduceRemainingTime() <= 0)
            {
                HideOvenButtonClockContainer();
                InitOvenButtonReadyContainer(FoodDelivery.instance);
            }

            if (FoodDelivery.instance.userFoodContractData != null)
            {
               if (FoodDelivery.instance.userFoodContractData.upgradeRemainingTime > 0 )
                {
                   ShowOvenButtonUpgradeClockContainer();
                   ovenButtonUpgradeTimer.text = Util.convertTimeInSecondsToString(val);
                }
                else
                {
                   HideOvenButtonUpgradeClockContainer(); 
                } 
            }  
        }
	}

    public void ShowOvenButtonUpgradeClockContainer()
    {
        ovenButtonUpgradeClockContainer.SetActive(true);
    }

    public void HideOvenButtonUpgradeClockContainer()
    {
        ovenButtonUpgradeClockContainer.SetActive(false);
    }

	/// <summary>
	/// The only oven helper with null checks, so it can run before the container or icon is
	/// assigned.
	/// </summary>
	public void ShowOvenButtonClockContainer()
	{
      if(ovenButtonClockContainer != null)
        ovenButtonClockContainer.SetActive(true);
      if(foodReadyIcon != null)
        foodReadyIcon.gameObject.SetActive(false);
	}

	public void HideOvenButtonClockContainer()
	{
      ovenButtonClockContainer.SetActive(false);
	}

	/// <summary>
	/// The done view stays hidden while the food delivery dialog is open.
	/// </summary>
	public void ShowOvenDoneView()
	{
        if (!foodDeliveryDialog.IsOpen)
        {
          ovenDoneView.gameObject.SetActive(true);
        }
	}

	public void HideOvenDoneView()
	{
     ovenDoneView.gameObject.SetActive(false);
	}
    
	/// <summary>
	/// The produced amount comes back as a string and is parsed as an int; a value above 0 shows
	/// the ready icon and punches the exclamation mark.
	/// </summary>
	public void InitOvenButtonReadyContainer(FoodDelivery foodDelivery)
	{
		if (foodDelivery != null && int.Parse(foodDelivery.GetproducedFood()) > 0)
		{
			foodReadyIcon.gameObject.SetActive(true);
			Util.PunchScaleGO(foodReadyExclamationSign.gameObject);
		}
		else
		{
			foodReadyIcon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Puts a downloaded texture from DataLoader's cache onto the quest hero. If no hero texture is
	/// assigned, a UITexture on this object is used instead; if there is none, nothing happens.
	/// </summary>
	public void ImgDownloadComplete(string path)
	{
		if (this.questHero == null)
		{
			this.questHero = this.GetComponent<UITexture>();
			if (this.questHero == null)
			{
				return;
			}
		}
			this.questHero.mainTexture = DataLoader.getInstance().textures[path];
	}
	
    /// <summary>
    /// Clears all handlers on the quests button, including the one Start installed, and leaves only
    /// the given callback.
    /// </summary>
    public void AddEventToQuestButton(EventDelegate.Callback eventCallback)
    {
        questsBtn.onClick.Clear();
        EventDelegate.Add(questsBtn.GetComponent<UIButton>().onClick, delegate
            {
                eventCallback.Invoke();
            });
    }

	/// <summary>
	/// The click audio source is fetched from the main camera on first use if Start has not set it
	/// yet.
	/// </summary>
	public void ClaimSound()
	{
		if (clickSoundSource == null)
		{
			clickSoundSource = Camera.main.GetComponent<AudioSource>();
		}

		SoundManager.getInstance().playSound(SoundManager.COIN_CLAIM, this.clickSoundSource, false);
	}

	/// <summary>
	/// Takes the level to upgrade to (initCage passes the current level plus one) and shows its
	/// coin cost, or FULL when no upgrade data exists for that level. The level label always shows
	/// the current cage level.
	/// </summary>
	public void InitUpgradeValueByLevel(int level)
	{
		CageUpgrade cageUpgradeData = DataManager.GetInstanse().GetCageUpgradeData(level, DataManager.GetInstanse().GetUserCurCage().cageId);
		if (cageUpgradeData != null)
		{
			roomMenuDialogScript.upgradeVal.text = cageUpgradeData.levelUpgradeCoin.ToString();
		}
		else
		{
			roomMenuDialogScript.upgradeVal.text = StringsConstants.FULL;
		}
		roomMenuDialogScript.roomLevelValLabel.text = DataManager.GetInstanse().userData.cageData.level.ToString();
	}

	public void ShowRoomButtonsContainer()
	{
		RoomButtonsContainer.SetActive(true);
	}

	public void HideRoomButtonsContainer()
	{
		RoomButtonsContainer.SetActive(false);
	}

	/// <summary>
	/// Switches to the overhead camera. The RTS camera copies the main camera's pose, field of view
	/// and clip planes so the hand-over shows no jump, the main camera is disabled, pet bubbles are
	/// hidden, and SetCameraUp tweens the RTS rig overhead.
	/// </summary>
	public void SetCameraUpMode()
	{
		manager.GameModeManager.instance.StartCameraUpMode();
        
		rtsCameraRoot.gameObject.SetActive(true);
		rtsCameraRoot.transform.position = Camera.main.transform.position;
		rtsCameraRoot.transform.rotation = Camera.main.transform.rotation;

		Camera rtsCam = rtsCameraRoot.transform.FindChild("RTSCamera").GetComponent<Camera>();
		rtsCam.fieldOfView = Camera.main.fieldOfView;
		rtsCam.nearClipPlane = Camera.main.nearClipPlane;
		rtsCam.farClipPlane = Camera.main.farClipPlane;

		Camera.main.enabled = false;
        
		foreach (GameObject bird in DataManager.GetInstanse().birdObjects)
		{
			if (bird.GetComponent<DogAI>() != null && bird.GetComponent<DogAI>().bubbleScript != null)
			{
				bird.GetComponent<DogAI>().bubbleScript.gameObject.SetActive(false);
			}
		}

		SetCameraUp(); 
	}

	/// <summary>
	/// Reverses SetCameraUpMode: the main camera is enabled again, the RTS rig is deactivated and
	/// pet bubbles are shown again.
	/// </summary>
	public void ExitCameraUpMode()
	{
		Camera.main.enabled = true;
		rtsCameraRoot.gameObject.SetActive(false);
        
		foreach (GameObject bird in DataManager.GetInstanse().birdObjects)
		{
			if (bird.GetComponent<DogAI>() != null && bird.GetComponent<DogAI>().bubbleScript != null)
			{
				bird.GetComponent<DogAI>().bubbleScript.gameObject.SetActive(true);
			}
		}
	}

	public void EnableLut()
	{
	}

	public void DisableLut()
	{
	}

	public void AddRangeItems()
	{
		this.itemsWithRange.Add((ItemController)QuestsBreedManager.GetInstance().nest);
	}

	/// <summary>
	/// Opens the pet before the given one in close-up. Candidates are active pets with DogAI that
	/// are not eggs and not in a breed interruption; curIndex is how many candidates come before
	/// cur. With candidates A, B, C and cur B, curIndex is 1 and (1 + 3 − 1) % 3 = 0 picks A; from
	/// A it picks C. Nothing happens with fewer than two candidates.
	/// </summary>
	public void ActivatePrevDogMode(GameObject cur)
	{
		IList<GameObject> offsetNotClosedDogs = new List<GameObject>();
		
		IList<GameObject> dogs = DataManager.GetInstanse().birdObjects;
		int curIndex = 0;
		
		for (int i = 0, idx = 0; i < dogs.Count; i++)
		{
			if (dogs[i] == cur)
			{
				curIndex = idx;
			}
			
			DogAI dogAI = dogs[i].GetComponent<DogAI>();
			if (dogs[i].activeSelf && dogAI != null && dogAI.dogData.age != BirdData.egg && dogAI.GetCurActionByType<BreedInterruption>() == null)
			{
				offsetNotClosedDogs.Add(dogs[i]);
				idx++;
			}
		}

		if (offsetNotClosedDogs.Count > 1)
		{         
			// Adding Count before subtracting 1 keeps the index from going negative, so the first
			// candidate wraps to the last.
			var dogBeforeObj = offsetNotClosedDogs[(curIndex + offsetNotClosedDogs.Count - 1) % offsetNotClosedDogs.Count]; 
			dogInfoNewDialog.Show(dogBeforeObj.GetComponent<DogAI>());
			manager.GameModeManager.instance.StartCloseUpView(dogBeforeObj.transform, false);
		}
	}

	/// <summary>
	/// Opens the pet after the given one in close-up, using the same candidate rules as
	/// ActivatePrevDogMode. With candidates A, B, C and cur C, curIndex is 2 and (2 + 1) % 3 = 0
	/// wraps to A. Nothing happens with fewer than two candidates.
	/// </summary>
	public void ActivateNextDogMode(GameObject cur)
	{
        IList<GameObject> offsetNotClosedDogs = new List<GameObject>();

        IList<GameObject> dogs = DataManager.GetInstanse().birdObjects;
        int curIndex = 0;

        for (int i = 0, idx = 0; i < dogs.Count; i++)
        {
            if (dogs[i] == cur)
            {
                curIndex = idx;
            }

            DogAI dogAI = dogs[i].GetComponent<DogAI>();
            if (dogs[i].activeSelf  && dogAI != null && dogAI.dogData.age != BirdData.egg && dogAI.GetCurActionByType<BreedInterruption>() == null)
            {
                offsetNotClosedDogs.Add(dogs[i]);
                idx++;
            }
        }

        if (offsetNotClosedDogs.Count > 1)
        {         
            var nextDogObj = offsetNotClosedDogs[(curIndex + 1) % offsetNotClosedDogs.Count]; 
            dogInfoNewDialog.Show(nextDogObj.GetComponent<DogAI>());
            manager.GameModeManager.instance.StartCloseUpView(nextDogObj.transform, false);
        }
	}

	/// <summary>
	/// Flips showMainViewFlag. Update fades the main panel's alpha toward 1 or 0 at 4 per second,
	/// so a full fade takes about a quarter of a second.
	/// </summary>
	public void ShowMainViewPanel()
	{
		if (showMainViewFlag)
			showMainViewFlag = false;
		else
			showMainViewFlag = true;
	}

	/// <summary>
	/// Starts a close-up: LookAtCam takes over the camera, IgnoreCamera is disabled and the rotate
	/// buttons are hidden until CloseUpEnd restores them.
	/// </summary>
	public void CloseUp()
	{
		lookAtCam.enabled = true;
		ignoreCamera.enabled = false;
		cameraRotateButtonsContainer.SetActive(false);
		birdDialogScript.CloseUpStarted();
	}

	/// <summary>
	/// Ends a close-up by picking the rotation preset nearest in angle to the camera's current
	/// rotation; on a tie the lower index wins. LookAtCam then flies back to that preset, and its
	/// completion callback hands control back to IgnoreCamera and shows the rotate buttons.
	/// </summary>
	public void CloseUpEnd()
	{
		Quaternion currentRotation = Camera.main.transform.rotation;
		int bestIndex = 0;

		for (int i = 1; i < cameraR.Count; ++i)
		{
			if (Quaternion.Angle(Quaternion.Euler(cameraR[i]), currentRotation) < Quaternion.Angle(Quaternion.Euler(cameraR[bestIndex]), currentRotation))
			{
				bestIndex = i;
			}
		}

		cameraIndex = bestIndex;

		lookAtCam.ExitMode(cameraP[cameraIndex], Quaternion.Euler(cameraR[cameraIndex]), delegate()
			{
				lookAtCam.enabled = false;
				ignoreCamera.enabled = true;
				cameraRotateButtonsContainer.SetActive(true);
			});
		birdDialogScript.CloseUpEnded();
	}

	public void SetGoalRewardData(GoalData goalData)
	{
		if (goalsRewardDialogNew != null)
		{
			goalsRewardDialogNew.goalData = goalData;
		}
	}

	/// <summary>
	/// Runs once a second and lowers hunger and happiness in the current cage's pet data, clamping
	/// both at 0. With maxValue 100 and hungerSpeed 36, hunger drops by 100 × 36 / 360000 = 0.01
	/// per tick; with happySpeed 36, happiness drops by 36 / 3600 = 0.01 per tick, whatever
	/// maxValue is. Values already at 0 are left alone.
	/// </summary>
	private void DogHungerComplete()
	{
		
		float hungerSpeed = DataManager.GetInstanse().userData.configData.hungerSpeed;
		float happySpeed = DataManager.GetInstanse().userData.configData.happySpeed;
        
		IList<BirdData> bList = DataManager.GetInstanse().userData.cageData.birdDataList;
		for (int j = 0; j < bList.Count; j++)
		{
			if (bList[j].hunger > 0)
			{
				bList[j].hunger -= bList[j].maxValue * hungerSpeed / 360000;
				if (bList[j].hunger < 0)
					bList[j].hunger = 0;
			}

			if (bList[j].happy > 0)
			{
				bList[j].happy -= happySpeed/ 3600;
				if (bList[j].happy < 0)
					bList[j].happy = 0;
			}
		}
	}

	/// <summary>
	/// Tags the four wall colliders wall1-collider to wall4-collider as wall, and tags objects
	/// named wallobstacle1, wallobstacle2 and so on in order. Tagging stops at the first missing
	/// number or at 100, so with a gap at 3, obstacles 4 and later stay untagged.
	/// </summary>
	public void InitRoomTags()
	{
		for (int i = 1; i <= 4; i++)
		{
			GameObject go = GameObject.Find("wall" + i + "-collider");
			go.tag = "wall";
           
		}

		for (int i = 1; i <= 100; i++)
		{
			GameObject go = GameObject.Find("wallobstacle" + i);
			if (go != null)
			{
				go.tag = "wallobstacle";
			}
			else
			{
				break;
			}
		}
	}

	public void ShowShopDialog()
	{
		if (ShopDialogScript != null)
		{
			ShopDialogScript.Show();
		}
	}

	/// <summary>
	/// Toggles the menu: closes it when it is open and otherwise opens it.
	/// </summary>
	public void InitLeftMultimedia()
	{
		if (menuDialogScript.IsOpen)
		{
			menuDialogScript.Hide();
		}
		else
		{
			menuDialogScript.Show(false);
		}
	}

	/// <summary>
	/// ScaleFrom starts the image at 1.1 and returns it to its own scale over 0.01 seconds, a quick
	/// pop on currency change.
	/// </summary>
	public void AnimateCurrencyCoinImage()
	{
		iTween.ScaleFrom(currencyCoingImg.gameObject, iTween.Hash(
            "x", 1.1f,
            "y", 1.1f,
			"time", 0.01f,
            "easetype", iTween.EaseType.easeOutBack));
	}

	public void AnimateCurrencyDiamondImage()
	{
		iTween.ScaleFrom(currencyDiamondImg.gameObject, iTween.Hash(
            "x", 1.1f,
            "y", 1.1f,
			"time", 0.01f,
            "easetype", iTween.EaseType.easeOutBack));
	}

    /// <summary>
    /// Closes the experience popup by scaling it to 0. The call is ignored when the popup is
    /// already closed or still animating. isExpPopupOpened changes at once, while touch stays
    /// blocked until OnPopupComplete runs at the end of the tween.
    /// </summary>
    public void CloseExpPopup()
    {
        if (!isExpPopupOpened || !allowExpPopupTouch)
        {
            return;
        }

        allowExpPopupTouch = false;
        iTween.ScaleTo(expPopupBg.gameObject, iTween.Hash(
                    "x", 0,
                    "y", 0,
                    "time", selectorAnimOutSpeed,
                    "oncomplete", "OnPopupComplete",
                    "onCompleteTarget", gameObject,
					"onstarttarget", gameObject,
                    "transition", "linear"));

        isExpPopupOpened = false;
    }

    /// <summary>
    /// Opens the experience popup by scaling it to 1. The call is ignored when the popup is already
    /// open or still animating; touch stays blocked until OnPopupComplete.
    /// </summary>
    public void OpenExpPopup()
    {
        if (isExpPopupOpened || !allowExpPopupTouch)
        {
            return;
        }

        allowExpPopupTouch = false;
        iTween.ScaleTo(expPopupBg.gameObject, iTween.Hash(
                    "x", 1,
                    "y", 1,
                    "time", selectorAnimSpeed,
                    "oncomplete", "OnPopupComplete",
                    "onCompleteTarget", gameObject,
					"onstarttarget", gameObject,
                    "easetype", "transition", "linear", iTween.EaseType.easeOutBack));

        isExpPopupOpened = true;
    }

	public void InitExpPopup()
	{
        if (isExpPopupOpened)
		{
            CloseExpPopup();
        }
        else
		{
            OpenExpPopup();
        }
	}

    /// <summary>
    /// iTween completion target of both popup tweens; it lets the popup respond to taps again.
    /// </summary>
    public void OnPopupComplete()
    {
        allowExpPopupTouch = true;
    }

	public void ShowGetFreeSeastarBtn()
	{
		getFreeSeastarBtn.gameObject.SetActive(true);
	}

	public void HideGetFreeSeastarBtn()
	{
		getFreeSeastarBtn.gameObject.SetActive(false);
	}

    public void ShowNewsDialog()
    {
        newsDialog.Show();
    }

	/// <summary>
	/// The club progress bar is shown only when the user has clan data and the config allows club
	/// experience; otherwise it is hidden.
	/// </summary>
	public void InitClubButtonExpBar()
	{
        if (DataManager.GetInstanse().userData.clanData != null && DataManager.GetInstanse().userData.configData.canShowClubExp)
        {
            clubProgressBar.gameObject.SetActive(true);
            SetClubSlider();
            clubLevelLabel.text = DataManager.GetInstanse().userData.clanData.clanLevel.ToString();
        }
        else
        {
            clubProgressBar.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Steps to the previous decor wall preset, wrapping backward: with four presets, index 0
	/// becomes (0 + 4 − 1) % 4 = 3.
	/// </summary>
	public void SetLeftWall()
	{
		wallPosIndex = (wallPosIndex + cameraWallPos.Count - 1) % cameraWallPos.Count;
		SetCameraPosition(cameraWallPos[wallPosIndex], cameraWallRotation[wallPosIndex]);
	}

	/// <summary>
	/// Steps to the next decor wall preset, wrapping forward: with four presets, index 3 becomes 0.
	/// </summary>
	public void SetRightWall()
	{
		wallPosIndex = (wallPosIndex + 1) % cameraWallPos.Count;
        SetCameraPosition(cameraWallPos[wallPosIndex], cameraWallRotation[wallPosIndex]);
	}

	/// <summary>
	/// Builds eight room presets at height 2.5 and a 23 degree pitch, with the yaw stepping by 45
	/// degrees around the room; even indices sit at the middle of a side and odd ones at a corner.
	/// It also builds four overhead presets at height 10 with a 65 degree pitch, resets the field
	/// of view to 45 and records the current pose as the pose ReturnCamera goes back to.
	/// </summary>
	public void InitCameraRotation()
	{
		this.cameraP = new List<Vector3>();
		this.cameraR = new List<Vector3>();

		this.cameraUpP = new List<Vector3>();
		this.cameraUpR = new List<Vector3>();
		Camera.main.fieldOfView = 45f;
		curFieldOfView = 45f;
		targetFieldOfView = 45f;

		float cameraXAngle = 23f;
		float height = 2.5f;
		float cameraDistance = 3.26f;

		cameraP.Add(new Vector3(-cameraDistance, height, 0.01f));
		cameraR.Add(new Vector3(cameraXAngle, 90, 0));

		cameraP.Add(new Vector3(-cameraDistance, height, cameraDistance));
		// A yaw of -225 is the same heading as 135.
		cameraR.Add(new Vector3(cameraXAngle, -225, 0));

		cameraP.Add(new Vector3(-0.188f, height, cameraDistance));
		cameraR.Add(new Vector3(cameraXAngle, -180, 0));

		cameraP.Add(new Vector3(cameraDistance, height, cameraDistance));
		cameraR.Add(new Vector3(cameraXAngle, -135, 0));

		cameraP.Add(new Vector3(cameraDistance, height, 0.28f));
		cameraR.Add(new Vector3(cameraXAngle, -90, 0));

		cameraP.Add(new Vector3(cameraDistance, height, -cameraDistance));
		cameraR.Add(new Vector3(cameraXAngle, -45, 0));

		cameraP.Add(new Vector3(-0.17f, height, -cameraDistance));
		cameraR.Add(new Vector3(cameraXAngle, 1, 0));

		cameraP.Add(new Vector3(-cameraDistance, height, -cameraDistance));
		cameraR.Add(new Vector3(cameraXAngle, 45, 0));

		cameraXAngle = 65f;

		cameraUpP.Add(new Vector3(-0.188f, 10, 3.3f));
		cameraUpR.Add(new Vector3(cameraXAngle, -180, 0));

		cameraUpP.Add(new Vector3(3.201f, 10, 0.28f));
		cameraUpR.Add(new Vector3(cameraXAngle, -90, 0));


		cameraUpP.Add(new Vector3(-0.17f, 10, -3.052f));
		cameraUpR.Add(new Vector3(cameraXAngle, 1, 0));

		cameraUpP.Add(new Vector3(-29f, 10, 3.6f));
		cameraUpR.Add(new Vector3(cameraXAngle, 90, 0));

		returnCameraPos = base.transform.position;
		returnCameraRot = base.transform.rotation.eulerAngles;
	}

	/// <summary>
	/// Four decor presets, one above each corner at height 4 with a 45 degree pitch, each turned
	/// toward the room's centre (yaws -45, 45, 135, -135). wallPosIndex restarts at 0.
	/// </summary>
	public void InitCameraDecorPositions()
	{
		wallPosIndex = 0;

		this.cameraWallPos = new List<Vector3>();
		this.cameraWallRotation = new List<Vector3>();


		this.cameraWallPos.Add(new Vector3(2, 4f, -2));
		this.cameraWallRotation.Add(new Vector3(45, -45, 0));

		this.cameraWallPos.Add(new Vector3(-2, 4f, -2));
		this.cameraWallRotation.Add(new Vector3(45, 45, 0));

		this.cameraWallPos.Add(new Vector3(-2, 4f, 2));
		this.cameraWallRotation.Add(new Vector3(45, 135, 0));

		this.cameraWallPos.Add(new Vector3(2, 4f, 2));
		this.cameraWallRotation.Add(new Vector3(45, -135, 0));
	}

	/// <summary>
	/// Tweens the RTS rig to the overhead preset for the current view, cameraUpR[cameraIndex / 2]
	/// (cameraIndex 5 gives preset 2), while moving it locally to a fixed point. The ceiling is
	/// hidden first, and rotateCameraFlag stays set until RotateCameraInvoke clears it after
	/// tweenTime.
	/// </summary>
	public void SetCameraUp()
	{
		HideCeiling();
		rotateCameraFlag = true;
		startPos = base.transform.position;
		endPos = cameraUpP[cameraIndex / 2];

		Vector3 temp = new Vector3(0.5f, 10f, 4f);

        
		iTween.RotateTo(rtsCameraRoot.transform.gameObject, iTween.Hash(
                            "x", cameraUpR[cameraIndex / 2].x,
                            "y", cameraUpR[cameraIndex / 2].y,
                            "z", cameraUpR[cameraIndex / 2].z,
                            "time", tweenTime));

		iTween.MoveTo(rtsCameraRoot.transform.gameObject, iTween.Hash(
                            "x", temp.x,
                            "y", temp.y,
                            "z", temp.z,
							"time", tweenTime,
							"islocal", true));

		Invoke("RotateCameraInvoke", tweenTime);
	}

	/// <summary>
	/// Moves back to the stored return pose. After the tween, ActivateCeiling shows the ceiling
	/// only if the camera ends up below it.
	/// </summary>
	public void ReturnCamera()
	{
		SetCameraPosition(returnCameraPos, returnCameraRot);
		Invoke("ActivateCeiling", tweenTime);
	}

	/// <summary>
	/// Shows the ceiling only when the camera is below the ceiling's height, so an overhead view
	/// keeps it hidden.
	/// </summary>
	public void ActivateCeiling()
	{
		if (base.transform.position.y < ceiling.transform.position.y)
		{
			ShowCeiling();
		}
	}

	public void RotateSound()
	{
		if (clickSoundSource == null)
		{
			clickSoundSource = Camera.main.GetComponent<AudioSource>();
		}

		SoundManager.getInstance().playSound(SoundManager.ROOM_TRANSITION_SOUND, this.clickSoundSource, false);
	}

	/// <summary>
	/// Turns one preset to the right by lowering cameraIndex; RotateCamera wraps the result. When
	/// the camera is above the ceiling and the index is odd, it takes one extra step, so the move
	/// covers two presets.
	/// </summary>
	public void RotateCameraRight()
	{
		RotateSound();

		if (base.transform.position.y > ceiling.transform.position.y && cameraIndex % 2 != 0)
		{
			cameraIndex--;
		}
		cameraIndex--;
		RotateCamera();
	}

	/// <summary>
	/// Turns one preset to the left by raising cameraIndex; RotateCamera wraps the result. When the
	/// camera is above the ceiling and the index is even, it takes one extra step, so the move
	/// covers two presets.
	/// </summary>
	public void RotateCameraLeft()
	{
		RotateSound();
        
		if (base.transform.position.y > ceiling.transform.position.y && cameraIndex % 2 == 0)
		{
			cameraIndex++;
		}
		cameraIndex++;
		RotateCamera();
	}

	/// <summary>
	/// Wraps cameraIndex by one lap only: 8 becomes 0 and -1 becomes 7 with eight presets. It then
	/// tweens to that preset and makes it the pose ReturnCamera goes back to.
	/// </summary>
	public void RotateCamera()
	{
			if (cameraIndex >= cameraP.Count)
			{
				cameraIndex = 0;
			}
			else if (cameraIndex < 0)
			{
				cameraIndex = cameraP.Count - 1;
			}

			SetCameraPosition(cameraP[cameraIndex], cameraR[cameraIndex]);

			returnCameraPos = cameraP[cameraIndex];
			returnCameraRot = cameraR[cameraIndex];
	}

	/// <summary>
	/// Sets the layer on the object and on every descendant, including inactive ones, since
	/// GetComponentsInChildren(true) also returns the root's own transform. A null object is
	/// ignored.
	/// </summary>
	public void SetLayerRecursively(GameObject go, string layerName)
	{
		if (go == null)
			return;
		foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = LayerMask.NameToLayer(layerName);
		}
	}

	/// <summary>
	/// Moves every active object with the given tag onto the named layer.
	/// </summary>
	public void SetObstaclesLayerByTag(string layer, string tag)
	{
		GameObject[] allMGO= GameObject.FindGameObjectsWithTag(tag);
		foreach(GameObject go in allMGO)
			go.layer = LayerMask.NameToLayer(layer);
	}

	/// <summary>
	/// Returns each recorded object to the decors layer, skipping entries that were destroyed, then
	/// empties the list so the next call starts fresh.
	/// </summary>
	public void SetDecorsLayer()
	{
		for (int i = 0; i < this.disableGameObjects.Count; i++)
		{
			if (this.disableGameObjects [i] != null)
			{
				this.disableGameObjects [i].layer = LayerMask.NameToLayer ("decors");
			}

		}
		this.disableGameObjects.Clear();
	}

	public void SetWallsIgnoreLayer()
	{
		
	}

	/// <summary>
	/// Finds the clan level entry that matches the clan's level and fills the bar from that level's
	/// MinExp toward the next level's MinExp; at the last level it uses that level's own MaxExp.
	/// For example, MinExp 100, next MinExp 300 and clan experience 160 give (160 − 100) / 200 =
	/// 0.3 and the label 160/300. Without a matching entry the bar is left as it was.
	/// </summary>
	public void SetClubSlider()
	{
		float minSliderVal;
		IList<ClanLevelData> clanLavelsData = DataManager.GetInstanse().userData.clanLevelDataList;
		ClanData clanData = DataManager.GetInstanse().userData.clanData;
        
		
		for (int i = 0; i < clanLavelsData.Count; i ++)
		{
			if (clanData.clanLevel == clanLavelsData[i].Level)
			{
				minSliderVal = DataManager.GetInstanse().userData.clanLevelDataList[i].MinExp;
				if (i < clanLavelsData.Count -1)
				{
					clubProgressBar.value = (float)(clanData.clanExp - minSliderVal) / (float)(clanLavelsData[i + 1].MinExp - minSliderVal);
					clubProgressBarValue.text = clanData.clanExp + "/" + clanLavelsData[i + 1].MinExp;
				}
				else
				{
					clubProgressBar.value = (float)(clanData.clanExp - minSliderVal) / (float)(clanLavelsData[i].MaxExp - minSliderVal);
					clubProgressBarValue.text = clanData.clanExp + "/" + clanLavelsData[i].MaxExp;
				}
			}
		}
	}

	public void BubbleTimerHandler()
	{
		// Random.Range with int bounds excludes the upper one, so 1 to 3 bubbles are spawned.
		int cloudCount = UnityEngine.Random.Range(1, 4);

		for (int i = 0; i < cloudCount; i++)
		{
			GameObject bubble = (GameObject)Instantiate(Resources.Load("Prefabs/bubble"));
		}
	}

	/// <summary>
	/// Records a feed action and drops four food objects in a row from the touch point. The gap
	/// grows each time, so they land at X offsets 0, 0.1, 0.3 and 0.6. Each object is added to
	/// foodList, which clearScene destroys.
	/// </summary>
	public void AddFood(Vector2 touchPosition)
	{
		Vector2 position = Util.GetWorldPositionOnPlane(touchPosition, 0.0f);
		GameObject instance;
		float delta = 0.1f;
		ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_FEED, null, false);
		for (float up = 0; up < 4; up++)
		{
			instance = (GameObject)Instantiate(Resources.Load("Prefabs/food"));
			instance.GetComponent<Renderer>().sortingOrder = 2;
			instance.transform.position = position;
			position.Set(position.x + delta, position.y);
			delta += 0.1f;
			this.foodList.Add(instance);
		}
	}

	/// <summary>
	/// The coin animation starts at the world origin, projected through the main camera's screen
	/// space into the UI camera's world space.
	/// </summary>
	public void AnimateCoins () {
		Util.AnimateCoins(UtilConstants.ANIMATED_COIN_COUNT, this, false, InputController.GetInstance().uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(Vector2.zero)), true);
	}

	public void AnimateDiamonds () {
		Util.AnimateDiamonds(UtilConstants.ANIMATED_DIAMOND_COUNT, this, false, InputController.GetInstance().uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(Vector2.zero)), true);
	}

	/// <summary>
	/// Counts the coin label up from the cached value to cached plus newSum. The cached field
	/// itself is left unchanged here; SetCoins updates it.
	/// </summary>
	public void AnimateCoinText(int newSum){
		this.gameObject.AddComponent<TextUpdater>().Set(this.coinsLabel, this.coins, this.coins + newSum, 1, "N0");
	}

	public void AnimateFoodText(int newSum){
		this.gameObject.AddComponent<TextUpdater>().Set(this.foodLabel, this.foods, this.foods + newSum, 1, "N0");
	}

	public void AnimateDiamondText(int newSum){
		this.gameObject.AddComponent<TextUpdater>().Set(this.feathersLabel, this.feathers, this.feathers + newSum, 1, "N0");
	}

	public void AnimateBoneText(int newSum){
		this.gameObject.AddComponent<TextUpdater>().Set(this.boneLabel, this.bones, this.bones + newSum, 1, "N0");
	}

	public void ShowRouletteEggDialog (UILabel title, GameObject eggObject) {
		rouletteEggDialogScript.Show(title.text, eggObject);
	}
    
	public void EnableShopInfoButton()
	{
		shopInfoSprite.gameObject.SetActive(true);
		Util.PunchScaleGO(shopInfoSpriteLabel.gameObject);
	}

	public void DisableShopInfoButton()
	{
		shopInfoSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Fixed sizes of the top and bottom HUD bars in world units.
	/// </summary>
	private void CalculateTopBottomBounds()
	{
		bottomBarWH = new Vector2(6.4f, 0.3f);
		topBarWH = new Vector2(5.9f, 0.5f);

	}

	public void btnCancelInit()
	{
        
	}

	/// <summary>
	/// Saves all user data before the base class quits.
	/// </summary>
	public override void QuitApplication()
	{
		PreferenceManager.getInstance().saveUserData(true, true, true, true, true);
		base.QuitApplication();
	}

	/// <summary>
	/// Sends the positions of moved items in one request. Nothing is sent in friend view. The flag
	/// on each item is cleared before the request is made, so a change is sent from here once,
	/// whatever the reply. An item whose components throw a null reference is logged and skipped,
	/// and the rest still go out.
	/// </summary>
	public void itemPositionUpdate()
	{
		if (util.Global.currentViewMode == util.Global.ViewMode.viewModeFriend)
		{
			return;
		}

		IList itemChangedArray = new ArrayList();
		IList<GameObject> items = DataManager.GetInstanse().itemObjects;
		for (int j = 0; j < items.Count; j++)
		{
			try
			{
				ItemController itemController = items[j].GetComponent<ItemController>();
				if (itemController.isPositionChanged)
				{
					// Goal 35 is reported once for each moved item.
					manager.GoalManager.getInstance().HandleGoal(35);
					itemController.isPositionChanged = false;
					IDictionary param = new Hashtable();
					Vector3 pos = new Vector3(itemController.itemData.x, itemController.itemData.y, itemController.itemData.z);
					// Builds the position as a single string, for example
					// "x:1.5,y:0,z:-2,rotateY:90,wallIndex:0", with a decimal point in any culture.
					param.Add("position", string.Format(System.Globalization.CultureInfo.InvariantCulture, "x:{0},y:{1},z:{2},rotateY:{3},wallIndex:{4}", pos.x, pos.y, pos.z, itemController.itemData.rotateY, itemController.itemData.wallIndex));
					param.Add("user_item_id", itemController.itemData.userItemId);
					param.Add("user_cage_id", itemController.itemData.userCageId);
					itemChangedArray.Add(param);
				}
			}
			catch (NullReferenceException nre)
			{
				Debug.LogError(nre.Message);
			}
		}
      
		if (itemChangedArray.Count != 0)
		{
			HttpClientManager.getInstance().setItmesPosition(MiniJSON.Json.Serialize(itemChangedArray), new HttpClientManager.RequestObject());
		}
	}

	/// <summary>
	/// Zeroes the pending counters that the last syncCage call carried, then saves the user data.
	/// The counters are passed to syncCage as values, so clearing them afterwards does not change
	/// the request already made.
	/// </summary>
	public void ResetSyncRequestParams()
	{
		ActionManager.getInstanse().rouletteSpin = 0;
		ActionManager.getInstanse().sendingMoney = 0;
		ActionManager.getInstanse().sendingFeather = 0;
		ActionManager.getInstanse().sendingExp = 0;
		ActionManager.getInstanse().instantGrowFeather = 0;
		ActionManager.getInstanse().breedSpeedUpFeather = 0;
		ActionManager.getInstanse().eggHatchFeather = 0;
		ActionManager.getInstanse().sendingTokenDataList.Clear();
		ActionManager.getInstanse().sendingCardDataList.Clear();
		ActionManager.getInstanse().sendingFood = 0;
		ActionManager.getInstanse().sendingBone = 0;

		PreferenceManager.getInstance().saveUserData(true, true, true, true, true);
	}

	/// <summary>
	/// Syncs one cage, found by id, sending its pets' state and any pending counters at that cage's
	/// level; items, cards, gifts and goals are passed as null. An unknown id throws inside the try
	/// block and is logged and reported instead of sent.
	/// </summary>
	public void CallSyncCageById(string userCageId)
	{
		try
		{
			IList dogs = null;
			CageData cageData = DataManager.GetInstanse().userData.getCageDataByUserCageId(userCageId);
			IList<BirdData> dogDataList = cageData.birdDataList;
			for (int i = 0; i < dogDataList.Count; i++)
			{
				IDictionary dogParams = new Hashtable();
				BirdData dogData = dogDataList[i];
				dogParams.Add("user_parrot_id", dogData.userBirdId);
				dogParams.Add("happiness", dogData.happy);
				dogParams.Add("hunger", dogData.hunger);
				dogParams.Add("stage", dogData.getAgeAsString());
				dogParams.Add("current_level_food", dogData.currentLevelFood);
				dogParams.Add("pet_level", dogData.level);
				dogParams.Add("collected_amount", dogData.collectedAmount);
				// A pause-time entry is added only for hatched pets, under the key that
				// GetPauseTimeType returns.
				if (dogData.age != BirdData.egg)
				{
					dogParams.Add(dogData.GetPauseTimeType(), dogData.GetPauseTimeValue());
				}
				if (dogs == null)
				{
					dogs = new ArrayList();
				}
				dogs.Add(dogParams);
			}

			// The request is sent only when the cage has pets or a pending amount is not zero.
			if (dogs != null || ActionManager.getInstanse().sendingMoney != 0 ||
				ActionManager.getInstanse().sendingFeather != 0 || ActionManager.getInstanse().sendingExp != 0 ||
				ActionManager.getInstanse().sendingFood != 0 || ActionManager.getInstanse().sendingBone != 0)
			{
				var requestObj = new HttpClientManager.RequestObject();
				// The success callback may run off the main thread, so the HUD refresh is queued
				// with RunOnMainThread.
				requestObj.onSuccess += delegate(object jsonObject) {
					RunOnMainThread(() => { UpdateSceneUIView(); });
				};

				logger.Logger.GetInstance().DebugLog("sending money = " + ActionManager.getInstanse().sendingMoney);
				HttpClientManager.getInstance().syncCage(
					cageData.level,
					ActionManager.getInstanse().sendingFood,
					ActionManager.getInstanse().sendingBone,
					ActionManager.getInstanse().instantGrowFeather,
					ActionManager.getInstanse().breedSpeedUpFeather,
					ActionManager.getInstanse().eggHatchFeather,
					ActionManager.getInstanse().rouletteSpin,
					ActionManager.getInstanse().sendingMoney,
					ActionManager.getInstanse().sendingExp,
					ActionManager.getInstanse().sendingFeather,
					null,
					dogs,
					null,
					null,
					null,
					null,
					requestObj
				);
				ResetSyncRequestParams();
			}
		}
		catch (Exception e)
		{
			HttpClientManager.getInstance().SendLog(e);
			Debug.Log(e.Message + " " + e.StackTrace);
		}
	}

	/// <summary>
	/// Full sync of the current cage. It first sends moved item positions, then collects feeder
	/// fullness, each pet's state, token and card counts, gifts whose ExpireTime is 0 and goals
	/// claimed but not yet synced, and sends them with the pending counters. Counters are zeroed
	/// once the call is made.
	/// </summary>
	public void callSyncCage()
	{
		itemPositionUpdate();
		int dogInfoMaxUpdatesGap = 5;
		try
		{
			IList items = null;
			IList<GameObject> itemObjects = DataManager.GetInstanse().itemObjects;
			for (int i = 0; i < itemObjects.Count; i++)
			{
				ItemController itemController = ((ItemController)itemObjects[i].GetComponent<ItemController>());
				ItemData itemData = itemController.itemData;
				IDictionary itemParams = new Hashtable();
				if (itemData.isFeed)
				{
					itemParams.Add("user_item_id", itemData.userItemId);
					itemParams.Add("value", itemData.currentFullness);
					if (items == null)
					{
						items = new ArrayList();
					}
					items.Add(itemParams);
				}
			}

			IList dogs = null;
			IList<GameObject> dogObjects = DataManager.GetInstanse().birdObjects;
			for (int i = 0; i < dogObjects.Count; i++)
			{
				GameObject dogObject = dogObjects[i];
				IDictionary dogParams = new Hashtable();
				// Each pet object must carry an Egg component, since its data is read from there.
				BirdData dogData = dogObject.GetComponent<Egg>().dogData;
				dogParams.Add("user_parrot_id", dogData.userBirdId);
				dogParams.Add("happiness", dogData.happy);
				dogParams.Add("hunger", dogData.hunger);
				dogParams.Add("stage", dogData.getAgeAsString());
				dogParams.Add("current_level_food", dogData.currentLevelFood);
				dogParams.Add("pet_level", dogData.level);
				dogParams.Add("collected_amount", dogData.collectedAmount);
				if (dogData.age != BirdData.egg)
				{
					dogParams.Add(dogData.GetPauseTimeType(), dogData.GetPauseTimeValue());
				}
				if (dogs == null)
				{
					dogs = new ArrayList();
				}
				dogs.Add(dogParams);
			}

			IList cards = null;
			var tokenList = ActionManager.getInstanse().sendingTokenDataList;
			foreach (var keyValuePair in tokenList)
			{
				IDictionary cardParams = new Hashtable();
				cardParams.Add("token_id", keyValuePair.Key);
				cardParams.Add("token_count", keyValuePair.Value);

				if (cards == null)
				{
					cards = new ArrayList();
				}
				cards.Add(cardParams);
			}

			IList decorCards = null;
			var cardList = ActionManager.getInstanse().sendingCardDataList;
			foreach (var keyValuePair in cardList)
			{
				IDictionary cardParams = new Hashtable();
				cardParams.Add("card_id", keyValuePair.Key);
				cardParams.Add("card_count", keyValuePair.Value);

				if (decorCards == null)
				{
					decorCards = new ArrayList();
				}
				decorCards.Add(cardParams);
			}

			IList gifts = null;
			if (DataManager.GetInstanse().userData.giftsList != null)
			{
				var presents = DataManager.GetInstanse().userData.giftsList;
				for (int pi = 0; pi < presents.Count; pi++)
				{
					if (presents[pi].ExpireTime == 0)
					{
						if (gifts == null)
						{
							gifts = new ArrayList();
						}
						gifts.Add(presents[pi].Id);
					}
				}
			}

			List<GoalData> claimedNotSynchedGoals = null;
			IList claimedGoals = new ArrayList();
			// Unsynced goals are read from DbAdapter only while its dataChanged flag is false.
			if (!DbAdapter.GetInstance().dataChanged)
			{
				claimedNotSynchedGoals = DbAdapter.GetInstance().getNotSynchedClaimedGoals();
				if (claimedNotSynchedGoals != null && claimedNotSynchedGoals.Count > 0)
				{
					for (int gi = 0; gi < claimedNotSynchedGoals.Count; gi++)
					{
						claimedGoals.Add(claimedNotSynchedGoals[gi].Id);
					}
				}
			}

			// claimedGoals is created above even when it stays empty, so this condition holds on
			// every call and a sync is always sent.
			if (items != null || dogs != null || cards != null || decorCards != null ||
				ActionManager.getInstanse().sendingMoney != 0 || ActionManager.getInstanse().sendingFeather != 0 ||
				ActionManager.getInstanse().sendingExp != 0 || ActionManager.getInstanse().sendingFood != 0 || ActionManager.getInstanse().sendingBone != 0 ||
				gifts != null || claimedGoals != null)
			{
				var requestObj = new HttpClientManager.RequestObject();
				requestObj.onSuccess += delegate(object jsonObject) {
					RunOnMainThread(() => { UpdateSceneUIView(); });

					bool isAnyGoalSynced = false;
					// Stored goals are marked Synced only when unsynced goals were sent and the
					// reply carries claimed_goals equal to 1.
					if (claimedNotSynchedGoals != null && claimedNotSynchedGoals.Count > 0)
					{
						isAnyGoalSynced = Util.OptInt((IDictionary) jsonObject, "claimed_goals", 0) == 1;
						if (isAnyGoalSynced)
						{
							for (int i = 0; i < claimedNotSynchedGoals.Count; i++)
							{
								GoalData goalData = claimedNotSynchedGoals[i];
								// Synching all goals 
								goalData.Synced = 1;
								DbAdapter.GetInstance().CreateOrUpdateGoal(goalData);
							}
						}
					}
				};

				logger.Logger.GetInstance().DebugLog("sending money = " + ActionManager.getInstanse().sendingMoney);
				HttpClientManager.getInstance().syncCage(
					DataManager.GetInstanse().GetUserCurCage().level,
					ActionManager.getInstanse().sendingFood,
					ActionManager.getInstanse().sendingBone,
					ActionManager.getInstanse().instantGrowFeather,
					ActionManager.getInstanse().breedSpeedUpFeather,
					ActionManager.getInstanse().eggHatchFeather,
					ActionManager.getInstanse().rouletteSpin,
					ActionManager.getInstanse().sendingMoney,
					ActionManager.getInstanse().sendingExp,
					ActionManager.getInstanse().sendingFeather,
					items,
					dogs,
					cards,
					decorCards,
					gifts,
					claimedGoals,
					requestObj
				);
				ResetSyncRequestParams();
			}
		}
		catch (Exception e)
		{
			HttpClientManager.getInstance().SendLog(e);
			Debug.Log(e.Message + " " + e.StackTrace);
		}
	}

	/// <summary>
	/// Fills the HUD from the values cached in Start: coins, feathers, the pet count as big pets
	/// over the cage's pet limit (for example 3/5), the cage name, the room level, experience,
	/// food, bones and the button states. The quests button is hidden during the tutorial unless
	/// the preference allows it, and the goal button is hidden when goals are disabled.
	/// </summary>
	public void initUI()
	{
		SetCoins(coins);
		feathersLabel.text = feathers.ToString();
        
		birdCount = DataManager.GetInstanse().GetUserCurCage().getCageBigBirdsCount(DataManager.GetInstanse().GetUserCurCage().index);
		birdCountLabel.text = birdCount.ToString()+"/"+ DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level, DataManager.GetInstanse().GetUserCurCage().cageId).petCount;
		cageNameLabel.text = cageName;
        
		roomMenuDialogScript.roomLevelValLabel.text = DataManager.GetInstanse().userData.cageData.level.ToString();
		roomMenuDialogScript.SetRoomImage();
        
		setExp(experience, expMaxVal, expMinVal, userLevel);
		SetFood(foods);
		SetBone(bones);
		this.SetButtonsView();

		if (inputController.isTutorialMode && !(PreferenceManager.getInstance().GetShowQuestButton()))
		{
			questsBtn.gameObject.SetActive(false);
		}

		if ( GoalManager.getInstance().isDisabled)
		{
			HideGoalBtn();
		}
	}

	/// <summary>
	/// The quests button shows outside the tutorial, or during it once the preference allows it.
	/// </summary>
	public void ShowHideQuestBtn()
	{
		if (!inputController.isTutorialMode || PreferenceManager.getInstance().GetShowQuestButton())
		{
			questsBtn.gameObject.SetActive(true);
		}
		else
		{
			questsBtn.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// The chest, quest, card, oven and goal buttons appear only in the user's own view and in
    /// interaction mode; in any other view or mode the quest, oven, dog and goal buttons are
    /// hidden.
    /// </summary>
    public void SetButtonsView()
    {
        if (util.Global.currentViewMode == util.Global.ViewMode.viewModeUser &&
            GameModeManager.instance.IsInteractionMode())
        {
            SetChestCount(ChestManager.GetInstance().userChests.Count);

            ShowHideQuestBtn();
            SetUserCardsCount();
            ovenButton.gameObject.SetActive(true);
            goalButton.gameObject.SetActive(true);
        }
        else
        {
            questsBtn.gameObject.SetActive(false);
            ovenButton.gameObject.SetActive(false);
            dogButton.gameObject.SetActive(false);
            goalButton.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Updates the cached bone count and its label, and the shop's bone label while the shop is
	/// open.
	/// </summary>
	public void SetBone(int bone)
	{
		bones = bone;
		boneLabel.text = bone.ToString();

        if (ShopDialogScript != null && ShopDialogScript.IsOpen)
        {
            ShopDialogScript.shopPanelBoneLabel.text = bone.ToString();
        }

	}

	public void SetFood(int food)
	{
		foods = food;
		foodLabel.text = food.ToString();
	}

	/// <summary>
	/// Updates the cached coin count and its label, and the open shop and quest story dialogs' coin
	/// labels.
	/// </summary>
	public void SetCoins(int coins)
	{
		this.coins = coins;
		coinsLabel.text = coins.ToString();

		if (ShopDialogScript != null && ShopDialogScript.IsOpen)
		{
			ShopDialogScript.shopPanelCoinLabel.text = coins.ToString();
		}

        if (questStoryDialog != null && questStoryDialog.IsOpen)
        {
            questStoryDialog.coinLabel.text = coins.ToString();
        }
	}

	/// <summary>
	/// Updates the cached feather count and its label, and the open shop and quest story dialogs'
	/// feather labels.
	/// </summary>
	public void SetFeathers(int feathers)
	{
		this.feathers = feathers;
		feathersLabel.text = feathers.ToString();

        if (ShopDialogScript != null && ShopDialogScript.IsOpen)
        {
            ShopDialogScript.shopPanelFeatherLabel.text = feathers.ToString();
        }

        if (questStoryDialog != null && questStoryDialog.IsOpen)
        {
            questStoryDialog.diamondLabel.text = feathers.ToString();
        }
	}

	/// <summary>
	/// Moves every item to Ignore Raycast; SetItemDecorsLayer moves them back to decors.
	/// </summary>
	public void SetItemsIgnoeLayer()
	{
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			DataManager.GetInstanse().itemObjects[i].layer = LayerMask.NameToLayer("Ignore Raycast");
		}
	}

	public void SetItemDecorsLayer()
	{
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			DataManager.GetInstanse().itemObjects[i].layer = LayerMask.NameToLayer("decors");
		}
	}

	public void HideBirdNewDialog()
	{
		if (this.birdDialogScript.IsOpen)
		{
			this.birdDialogScript.Hide();
		}
	}

	public void ChangeMenuSprite(bool toShop)
	{
		if (toShop)
		{
			LeftMultimediaButton.normalSprite = "shopBtn";
		}
		else
		{
			LeftMultimediaButton.normalSprite = "menuIcon";
		}
	}

	/// <summary>
	/// Enters decor mode. Pets are released from bird houses before the pets are hidden, items go
	/// to the decors layer, the left button becomes the shop button, any open semi-dialog is
	/// closed, and the camera moves to the nearest wall preset.
	/// </summary>
	public void DecorationStart()
	{
		ReleaseBirdsFromFishHouse();
		SetPetsEnability(false);
		SetItemDecorsLayer();
		ChangeMenuSprite(true);
		if (SemiDialog.GetCurDialog() != null)
		{
			SemiDialog.GetCurDialog().Hide();
		}

		SetClosestDecorCamera();
	}

    /// <summary>
    /// Picks the wall preset whose rotation is nearest in angle to the current room preset, tweens
    /// there and widens the field of view to 70. For example, cameraIndex 1 (yaw -225, the same
    /// heading as 135) picks wall index 2, whose yaw is 135. On a tie the lower index wins.
    /// </summary>
    public void SetClosestDecorCamera(System.Action onComplete = null)
	{
		Quaternion currentRotation = Quaternion.Euler(cameraR[cameraIndex]);
		int bestIndex = 0;
		for (int i = 1; i < this.cameraWallRotation.Count; ++i)
		{
			if (Quaternion.Angle(Quaternion.Euler(cameraWallRotation[i]), currentRotation) < Quaternion.Angle(Quaternion.Euler(cameraWallRotation[bestIndex]), currentRotation))
			{
				bestIndex = i;
			}
		}
		wallPosIndex = bestIndex;
		SetCameraPosition(cameraWallPos[wallPosIndex], cameraWallRotation[wallPosIndex], onComplete);
		targetFieldOfView = 70f;
		this.startFieldOfView = Camera.main.fieldOfView;
		SetFieldOfView(this.startFieldOfView, targetFieldOfView);
		this.HideCeiling();
	}

	/// <summary>
	/// Picks the room preset nearest in angle to the current wall preset, tweens there and narrows
	/// the field of view back to 45. For example, wall index 2 (yaw 135) picks cameraIndex 1. A
	/// pending item purchase is cancelled and the item properties dialog is hidden.
	/// </summary>
	public void SetClosestGameCamera(System.Action onComplete = null)
	{
		Quaternion currentRotation = Quaternion.Euler(cameraWallRotation[wallPosIndex]);
		int bestIndex = 0;

		for (int i = 1; i < this.cameraR.Count; ++i)
		{
			if (Quaternion.Angle(Quaternion.Euler(cameraR[i]), currentRotation) < Quaternion.Angle(Quaternion.Euler(cameraR[bestIndex]), currentRotation))
			{
				bestIndex = i;
			}
		}
		cameraIndex = bestIndex;
        
		SetCameraPosition(cameraP[cameraIndex], cameraR[cameraIndex], onComplete);

		targetFieldOfView = 45f;
		this.startFieldOfView = Camera.main.fieldOfView;
		SetFieldOfView(this.startFieldOfView, targetFieldOfView);
		itemConfirmDialogScript.CancelBuy();
		itemPropertiesDialogScript.Hide();
	}

	/// <summary>
	/// Makes every item opaque again through Util.SetTransparency and puts it on the decors layer.
	/// </summary>
	public void SetItemsNonTransparent()
	{
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			Util.SetTransparency(false, DataManager.GetInstanse().itemObjects[i], 0.6f, false);
			DataManager.GetInstanse().itemObjects[i].layer = LayerMask.NameToLayer("decors");
		}
	}

	public void SetItemsNormaleState()
	{
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			DataManager.GetInstanse().itemObjects[i].GetComponent<ItemController>().SetItemNormalState();
			DataManager.GetInstanse().itemObjects[i].layer = LayerMask.NameToLayer("decors");
		}
	}

	/// <summary>
	/// Leaves decor mode: pets are shown again, items are reset and made opaque, the camera returns
	/// to the nearest room preset, the ceiling is checked after the tween, and moved items are sent
	/// at once instead of waiting for the timer.
	/// </summary>
	public void DecorationEnd()
	{
		SetPetsEnability(true);
		SetItemDecorsLayer();
		ChangeMenuSprite(false);
		this.SetItemsNonTransparent();
		this.SetItemsNormaleState();
		this.SetClosestGameCamera();
		Invoke("ActivateCeiling", tweenTime);
		itemPositionUpdate();
	}

	/// <summary>
	/// Brings wallPosIndex back into range by one lap: past the end it becomes 0, below 0 it
	/// becomes the last index.
	/// </summary>
	public void CheckWallIndex()
	{
		if (wallPosIndex >= cameraWallPos.Count)
		{
			wallPosIndex = 0;
		}
		else if (wallPosIndex < 0)
		{
			wallPosIndex = cameraWallPos.Count - 1;
		}
	}

	/// <summary>
	/// Refreshes the HUD from the latest user data, using the leveling entries at the current level
	/// and the one below as the experience bounds. Nothing happens while the app is paused.
	/// </summary>
	public void UpdateSceneUIView()
	{
		if (!AppPaused.instance.isPaused) {
			UserData userData = DataManager.GetInstanse ().userData;
			int curUserLvl = userData.level;
			int curMaxExp = userData.configData.leveling [userData.level];
			int curMinExp = userData.configData.leveling [userData.level - 1];
			
			SetCoins (userData.coin);
			SetFood (userData.food);
			SetBone (userData.bone);
			setExp ((long)userData.experience, curMaxExp, curMinExp, curUserLvl);
			SetFeathers (userData.feather);
		}
  	}

	/// <summary>
	/// Tweens the main camera to a pose over tweenTime. Only one completion callback is kept, so a
	/// new call replaces the callback of a move still in progress. rotateCameraFlag stays set until
	/// RotateCameraInvoke clears it after tweenTime; the callback itself runs through
	/// CameraPositionComplete when the move tween ends.
	/// </summary>
	public void SetCameraPosition(Vector3 position, Vector3 rotation, System.Action onComplete = null)
	{
		this.cameraPositionComplete = onComplete;
		rotateCameraFlag = true;
		startPos = base.transform.position;
		endPos = position;
		iTween.RotateTo(Camera.main.transform.gameObject, iTween.Hash(
							"x", rotation.x,
							"y", rotation.y,
							"z", rotation.z,
							"time", tweenTime));
		iTween.MoveTo(Camera.main.transform.gameObject, iTween.Hash(
							"x", position.x,
							"y", position.y,
						   "z", position.z,
							"time", tweenTime,
							"oncomplete", "CameraPositionComplete"));
		Invoke("RotateCameraInvoke", tweenTime);
	}

	/// <summary>
	/// Stops any running field-of-view tween by name so two tweens never fight over the camera,
	/// then tweens from startValue to targetValue with an ease-out and passes each value to
	/// tweenOnUpdateCallBack.
	/// </summary>
	public void SetFieldOfView(float startValue, float targetValue)
	{
		iTween.StopByName(this.gameObject, "field_of_view_tween");
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"name", "field_of_view_tween",
			"from", startValue,
			"to", targetValue,
			"time", tweenTime,
			"onupdatetarget", this.gameObject,
			"onupdate", "tweenOnUpdateCallBack",
			"easetype", iTween.EaseType.easeOutExpo));
	}

	/// <summary>
	/// Turns the tweened value into a fraction of the way from start to target and lerps the
	/// camera's field of view by it. From 45 to 70, a value of 57.5 gives t = 0.5 and a field of
	/// view of 57.5. Lerp clamps t, so the result never leaves the range.
	/// </summary>
	private void tweenOnUpdateCallBack(float newValue)
	{
		float t = (newValue - this.startFieldOfView) / (targetFieldOfView - startFieldOfView);
		Camera.main.fieldOfView = Mathf.Lerp(this.startFieldOfView, targetFieldOfView, t);
	}

	

	/// <summary>
	/// The callback is cleared before it runs, so if it starts another camera move, that move can
	/// register its own callback.
	/// </summary>
	public void CameraPositionComplete()
	{
		if (this.cameraPositionComplete != null)
		{
			System.Action callback = this.cameraPositionComplete;
			this.cameraPositionComplete = null;
            callback();
		}
	}

	/// <summary>
	/// Invoked tweenTime after a camera move starts; it marks the rotation as finished.
	/// </summary>
	public void RotateCameraInvoke()
	{
		rotateCameraFlag = false;
	}

	/// <summary>
	/// Clears the rotation flag and shows the ceiling unless decor mode is on.
	/// </summary>
	public void RotateCameraOncomplete()
	{
		rotateCameraFlag = false;
		if (!manager.GameModeManager.instance.IsDecorMode())
		{
			ShowCeiling();
		}
	}

	/// <summary>
	/// Picks any placed item at random; Random.Range with int bounds excludes the count, so every
	/// index is possible.
	/// </summary>
	public GameObject GetItemForSniff()
	{
		GameObject itemActor = DataManager.GetInstanse().itemObjects[UnityEngine.Random.Range(0, DataManager.GetInstanse().itemObjects.Count)];
		return itemActor;
	}

	/// <summary>
	/// Collects feeders the pet can eat from, given its position, nav area mask, radius and the
	/// amount it wants, skipping excludeItemActor, and returns one at random. Returns null when
	/// none qualify.
	/// </summary>
	public FeederItem GetRandomFeeder(float eatValue, Vector3 dogPosition, int areaMask, float dogRadius, FeederItem excludeItemActor = null)
	{
		IList<FeederItem> feederItems = new List<FeederItem>();
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			FeederItem feeder = DataManager.GetInstanse().itemObjects[i].GetComponent<FeederItem>();
			if (feeder != null)
			{
				if (excludeItemActor == null || feeder != excludeItemActor)
				{
					if (feeder.CanEat(dogPosition, areaMask, dogRadius, eatValue))
					{
						feederItems.Add(feeder);
					}
				}
			}
		}

		if (feederItems.Count == 0)
		{
			return null;
		}
		return feederItems[UnityEngine.Random.Range(0, feederItems.Count)];
	}

	/// <summary>
	/// Returns a random bedding item with a free sleep point for this pet, or null when none has
	/// one.
	/// </summary>
	public BeddingItem GetRandomBeddingItem(DogAI dog)
	{
		List<BeddingItem> items = new List<BeddingItem>();
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			BeddingItem bedding = DataManager.GetInstanse().itemObjects[i].GetComponent<BeddingItem>();
			if (bedding != null && bedding.GetFreeSleepPoint(dog) != null)
			{
				items.Add(bedding);
			}
		}

		if (items.Count == 0)
		{
			return null;
		}
		return items[UnityEngine.Random.Range(0, items.Count)];
	}

	/// <summary>
	/// Returns a random bed with a free match target for this pet, or null when none has one.
	/// </summary>
	public BedItem GetRandomBed(DogAI dog)
	{
		List<BedItem> items = new List<BedItem>();
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			BedItem bedding = DataManager.GetInstanse().itemObjects[i].GetComponent<BedItem>();
			if (bedding != null && bedding.GetFreeMatchTarget(dog) != null)
			{
				items.Add(bedding);
			}
		}
		if (items.Count == 0)
		{
			return null;
		}
		return items[UnityEngine.Random.Range(0, items.Count)];

	}

	/// <summary>
	/// Returns a random sofa with a free match target for this pet, or null when none has one.
	/// </summary>
	public SofaItem GetRandomSofa(DogAI dog)
	{
		List<SofaItem> items = new List<SofaItem>();
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			SofaItem sofaItem = DataManager.GetInstanse().itemObjects[i].GetComponent<SofaItem>();
			if (sofaItem != null && sofaItem.GetFreeMatchTarget(dog) != null)
			{
				items.Add(sofaItem);
			}
		}	

		if (items.Count == 0)
		{
			return null;
		}
		return items[UnityEngine.Random.Range(0, items.Count)];
	}
    
	public delegate WatchableItem Del (DogAI dogAI, bool force, bool checkOn);
	/// <summary>
	/// Calls GetRandomWatchableItem with a type known only at runtime. A null type or one that is
	/// neither WatchableItem nor a subclass returns null. Otherwise the generic method is looked up
	/// by name, closed over the given type and invoked, so a subclass X behaves like
	/// GetRandomWatchableItem&lt;X&gt;.
	/// </summary>
	public WatchableItem GetRandomWatchableItemByType(Type watchableType, DogAI dogAI, bool forceGetWatchableItem = false, bool checkOn = true)
	{
		if (watchableType == null)
		{
			return null;
		}
		if (watchableType != typeof(WatchableItem) && !watchableType.IsSubclassOf(typeof(WatchableItem)))
		{
			return null;
		}
		object[] param = new object[]{dogAI, forceGetWatchableItem, checkOn};
		Del del = this.GetRandomWatchableItem<WatchableItem>;
		MethodInfo method = typeof(GameScene).GetMethod(del.Method.Name);
		method = method.MakeGenericMethod(watchableType);
		return (WatchableItem)method.Invoke(this, param);
	}

	/// <summary>
	/// Returns a random item of type T that a pet may watch. When forceGetWatchableItem is true,
	/// every item of type T counts, even one with no free watch point, because the || binds looser
	/// than the &amp;&amp;. Otherwise the item must be on (unless checkOn is false) and must have a
	/// free watch point.
	/// </summary>
	public WatchableItem GetRandomWatchableItem<T>(DogAI dogAI, bool forceGetWatchableItem = false, bool checkOn = true) where T : WatchableItem
	{
		List<WatchableItem> items = new List<WatchableItem>();
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			WatchableItem watchableItem = DataManager.GetInstanse().itemObjects[i].GetComponent<T>();
			if (watchableItem != null)
			{
				if (forceGetWatchableItem || (!checkOn || watchableItem.IsWatchableItemOn() ) 
					&& watchableItem.GetFreeWatchPoint(dogAI, false) != null)
				{
						items.Add(watchableItem);
				}
			}
		}

		if (items.Count == 0)
		{
			return null;
		}
		return items[UnityEngine.Random.Range(0, items.Count)];
	}

	/// <summary>
	/// Every item flagged isBirdHouse must be a BirdHouseItem, since it is cast without a check.
	/// </summary>
	public void ReleaseBirdsFromFishHouse()
	{
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			ItemController itemController = DataManager.GetInstanse().itemObjects[i].GetComponent<ItemController>();

			if (itemController.itemData.isBirdHouse)
			{
				((BirdHouseItem)itemController).ReleaseBirds();
			}
		}
	}

	/// <summary>
	/// Picks a random point within 10 units of the origin and returns the nearest point found on
	/// nav area 1 within the same distance.
	/// </summary>
	public Vector3 SetDogOnFreePos()
	{
		float scopeSize = 10f;
		Vector3 randomDirection = UnityEngine.Random.insideUnitSphere * scopeSize;
		NavMeshHit hit;
		NavMesh.SamplePosition(randomDirection, out hit, scopeSize, 1);
		return hit.position;
	}

	/// <summary>
	/// Hides or shows pets for decor mode. Hiding deactivates active pets that are neither eggs nor
	/// breeding and records them. Showing reactivates the recorded pets that still exist, have
	/// DogAI and are not on a quest, then empties the record either way.
	/// </summary>
	public void SetPetsEnability(bool visibility = true)
	{
		if (visibility && disabledPets.Count != 0)
		{
			for (int i = 0; i < disabledPets.Count; i++)
			{
				if(disabledPets[i] != null && disabledPets[i].GetComponent<DogAI>() != null && !disabledPets[i].GetComponent<DogAI>().dogData.inQuest)
				{
					disabledPets[i].SetActive(true);
				}
			}
			disabledPets.Clear();
		}
		else if(!visibility)
		{
			IList<GameObject> dogs = DataManager.GetInstanse().birdObjects;
			if (dogs != null && dogs.Count != 0)
			{
				for (int i = 0; i < dogs.Count; i++)
				{
					if (dogs[i].activeSelf && !dogs[i].GetComponent<Egg>().dogData.isBreeding && dogs[i].GetComponent<Egg>().dogData.age != BirdData.egg)
					{
						dogs[i].SetActive(false);
						disabledPets.Add(dogs[i]);
					}
				}
			}
		}

	}

	/// <summary>
	/// Writes current/max to the experience labels, including the profile tab when it exists. The
	/// bar is set only when min is not above max: 160 with min 100 and max 250 gives (160 − 100) /
	/// 150 = 0.4. The level labels and the room upgrade button state follow.
	/// </summary>
	public void setExp(long curVal, int maxVal, int minVal, int userLevel)
	{
		expValueLabel.text = curVal.ToString() + "/" + maxVal.ToString();
        expSliderLabel.text = curVal.ToString() + "/" + maxVal.ToString();

		if(friendsDialogScript != null && friendsDialogScript.profileTabScript != null)
		{
			friendsDialogScript.profileTabScript.expSliderLabel.text = curVal.ToString() + "/" + maxVal.ToString();
		}

		if (minVal <= maxVal)
		{
			expProgressBar.value = ((float)(curVal - minVal) / (float)(maxVal - minVal)) / 1 ;
			if(friendsDialogScript != null && friendsDialogScript.profileTabScript != null)
			{
				friendsDialogScript.profileTabScript.expProgressBar.value = ((float)(curVal - minVal) / (float)(maxVal - minVal)) / 1 ;
			}
		}

		userLevelLabel.text = userLevel.ToString();
		expLevel.text = "Experience Level " + userLevel;

        if (roomMenuDialogScript != null)
        {
            roomMenuDialogScript.InitUpgradeButtonState();
        }
	}

	/// <summary>
	/// Builds the current room in a fixed order: the model and room parts, then the items,
	/// cleaning, currency collectors and the upgrade cost, then the pets and breed selection. The
	/// hatch reminder is scheduled in the user's own view only, the bars are refreshed, and
	/// cageInited is set last.
	/// </summary>
	public void initCage()
	{
		InitRoomModel();
		InitItems();
		StartClean();

        CurrencyCollectorFactory.instance.ClearCurrencyCollectorList();
        CurrencyCollectorFactory.instance.InitCageLevelData();
        
		InitUpgradeValueByLevel(DataManager.GetInstanse().GetUserCurCage().level + 1);
		InitBirds();
		QuestsBreedManager.GetInstance().SetBreedSelectedDogs(DataManager.GetInstanse().GetTwoDogsFromAllCagesInBreed());
        
		if (util.Global.currentViewMode == util.Global.ViewMode.viewModeUser)
			ScheduleEggHatchNotification();

		initHungerTimer();
		DataManager.GetInstanse().cageInited = true;
	}

	public void StartClean()
	{
		CleanManager.GetInstance().Init();
	}

	/// <summary>
	/// Loads the room model, walls, ceiling and floor from the cage's theme data; the model, wall,
	/// ceiling and floor keys must all exist. When the user has no current cage data, the cage
	/// being switched to is used. The ceiling is looked up again because the model was replaced.
	/// </summary>
	public void InitRoomModel()
	{

		if (DataManager.GetInstanse().userData.cageData != null)
		{
			InitBackground(DataManager.GetInstanse().userData.cageData.themeDataList["model"].bundleName);
			setRoomWalls(DataManager.GetInstanse().userData.cageData.themeDataList["wall"].bundleName);
			setRoomCeiling(DataManager.GetInstanse().userData.cageData.themeDataList["ceiling"].bundleName);
			setRoomGround(DataManager.GetInstanse().userData.cageData.themeDataList["floor"].bundleName);
		}
		else
		{
			InitBackground(cageSetRunnableCageData.themeDataList["model"].bundleName);
			setRoomWalls(cageSetRunnableCageData.themeDataList["wall"].bundleName);
			setRoomCeiling(cageSetRunnableCageData.themeDataList["ceiling"].bundleName);
			setRoomGround(cageSetRunnableCageData.themeDataList["floor"].bundleName);
		}

		ceiling = GameObject.Find("ceiling");
	}

	/// <summary>
	/// Tags walls and obstacles right after the model loads, since the new model brings new
	/// objects.
	/// </summary>
	public void InitBackground(string cageBundleName)
	{   
		AssetBundleManager.GetInstance().setRoomModel(cageBundleName);
		InitRoomTags();
	}

	/// <summary>
	/// Makes the ceiling nearly transparent and records that it is hidden; ShowCeiling applies the
	/// other transparency value and records it as shown.
	/// </summary>
	public void HideCeiling()
	{
		Util.SetTransparency(true, GameObject.Find("ceiling"), 0.01f, false);
		isCeilingVisible = false;
	}

	/// <summary>
	/// Reapplies the hidden state after a room part is swapped, since new models come in with their
	/// default look.
	/// </summary>
	public void RefreshCeiling()
	{
	    if (!isCeilingVisible)
	        HideCeiling();
	}

	public void ShowCeiling()
	{
		Util.SetTransparency(false, GameObject.Find("ceiling"), 0.6f, false);
		isCeilingVisible = true;
	}

	public void SkipBreeding()
	{
	}

	/// <summary>
	/// Shows the loading screen and starts platform sign-in. On success it swaps the sign-in
	/// buttons to sign out, records that the connect dialog was seen and sends the user's id and
	/// name to the server, whose reply goes to GooglePlusResponse. On failure or an exception the
	/// loading screen is hidden.
	/// </summary>
	public void GoogleAuthenticate()
	{
		try
		{
			manager.DialogManager.GetInstance().ShowLoadingScreen();
			Social.localUser.Authenticate((bool success) =>
				{
					if (success)
					{
						manager.DialogManager.GetInstance().HideLoadingScreen();
						settingsDialog.ChangeToSignOutBtn();
						friendsDialogScript.profileTabScript.ChangeToSignOutBtn();
						PreferenceManager.getInstance().SetGooglePlusConnectDialogViewed(true);
						Debug.Log("Google auth success: " + Social.localUser.id);
						HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
						requestObject.onSuccess += GooglePlusResponse;
						HttpClientManager.getInstance().ConnectGooglePlus(Social.localUser.id.ToString(), Social.localUser.userName, 0, requestObject);
					}
					else
					{
						manager.DialogManager.GetInstance().HideLoadingScreen();
						Debug.Log("Google auth error");
					}
				});
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message + "\n" + ex.StackTrace);
			manager.DialogManager.GetInstance().HideLoadingScreen();
		}
	}

	/// <summary>
	/// The server reply may arrive off the main thread, so handling is queued with RunOnMainThread.
	/// </summary>
	public void GooglePlusResponse(object jsonObject)
	{
		RunOnMainThread(() => GooglePlusAPIResponse(jsonObject));
	}

	/// <summary>
	/// Handles the server's answer to a sign-in. With status replace, an account already exists for
	/// this sign-in: the alert shows its level and the current level. Accepting closes all open
	/// dialogs, clears local data, switches to the restored user id and restarts the game;
	/// declining asks the server to map the sign-in to the current account. With add or done
	/// nothing more happens.
	/// </summary>
	public void GooglePlusAPIResponse(object jsonObject)
	{
		AnalyticsManager.instance.LogEventSignUp(AnalyticsManager.EVENT_GOOGLE_SIGNUP, "gplus");
		IDictionary responseData = (IDictionary)jsonObject;

		string replaceOrAdd = responseData["status"].ToString();

		PreferenceManager.getInstance().SetGooglePlusRestoreDialogViewed(true);

		if (replaceOrAdd.Equals("replace"))
		{
			string oldLvl = responseData["restoringUserLvl"].ToString();
				
			string newLvl = DataManager.GetInstanse().userData.level.ToString();
				
			manager.DialogManager.GetInstance().ShowAlertDialog(StringsConstants.gameExists, StringsConstants.gameExistsDecs, "Level " + oldLvl, "Level " + newLvl, false, delegate() {
				IDictionary responseDataInner = (IDictionary)jsonObject;
                
				try 
				{
					foreach(Dialog dialog in InputController.GetInstance().dialogList)
					{
						if (dialog.IsOpen) 
						{
							dialog.Hide();
						}
					}

					DataManager.GetInstanse().clearUserData();
					loader.DataLoader.getInstance().Reset();
					manager.DialogManager.GetInstance().HideAlertDialog();
                
					string newUserId = responseData["restoringUserId"].ToString();
					DataManager.GetInstanse().userData.id = newUserId;

					PreferenceManager.getInstance().SetOldTutorialPassed(true);
					PreferenceManager.getInstance().SetSocialinUserId("-1");
					PreferenceManager.SetUserId(newUserId);
					PreferenceManager.getInstance().SetHasName(true);
					GlobalScene.RestartGame();
				}
				catch(Exception ex)
				{
					Debug.Log(ex.Message + "\n" + ex.StackTrace);
				}				
			}, delegate(){
				IDictionary responseDataInner = (IDictionary)jsonObject;
				try
				{
					HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
					requestObject.onSuccess += GooglePlusMapHandle;
					HttpClientManager.getInstance().UpdateGooglePlusOrFbMap(Social.Active.localUser.id, "gplus", requestObject);
				} catch (Exception)
				{
					
				}
			
			}, null, false);
		}
		else if (replaceOrAdd.Equals("add") || replaceOrAdd.Equals("done"))
		{

		}
	}

	/// <summary>
	/// Signs out of the platform, clears the connect flag so Start does not sign in again, and
	/// swaps both sign-in buttons back.
	/// </summary>
	public void GooglePlusSignOut()
	{
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		PreferenceManager.getInstance().SetGooglePlusConnectDialogViewed(false);
		settingsDialog.ChangeToSignInBtn();
		friendsDialogScript.profileTabScript.ChangeToSignInBtn();
	}

	/// <summary>
	/// The alert is hidden on the main thread because the reply may arrive elsewhere.
	/// </summary>
	public void GooglePlusMapHandle(object jsonObject)
	{
		RunOnMainThread(() => {
			manager.DialogManager.GetInstance().HideAlertDialog();
		});
	}

	public void InitBreedCompletedDialog()
	{
		if (!this.breedCompletedScript.gameObject.activeSelf)
		{
		}
	}

	/// <summary>
	/// Schedules one reminder for the egg that finishes soonest among those with at least the
	/// configured minimum time left. For example, with a minimum of 60 and eggs at 30, 120 and 90
	/// seconds, the egg at 90 is chosen. The text is formatted with the current cage index plus
	/// one. Nothing is scheduled when no egg qualifies.
	/// </summary>
	public void ScheduleEggHatchNotification()
	{
		IList<BirdData> dogDataList = DataManager.GetInstanse().userData.cageData.birdDataList;
		int minPeriodToSendNotification = DataManager.GetInstanse ().userData.configData.minPeriodToSetNotification;
		int notificationTime = 0;
		BirdData eggNotification = null;
		for (int i = 0; i < dogDataList.Count; i++)
		{
			if (dogDataList[i].age == BirdData.egg && dogDataList [i].ageChangeTimeSeconds >= minPeriodToSendNotification)
			{
				if (notificationTime == 0)
				{
					notificationTime = dogDataList [i].ageChangeTimeSeconds;
					eggNotification = dogDataList [i];
				}
				if (dogDataList [i].ageChangeTimeSeconds < notificationTime) 
				{
					notificationTime = dogDataList [i].ageChangeTimeSeconds;
					eggNotification = dogDataList [i];
				}
			}
		}

		if (notificationTime > 0) {
			string textInfo = string.Format (StringsConstants.NURTURE_COMLETED_NOTIFICCATION, DataManager.GetInstanse ().userData.curCage + 1);
			string title = string.Empty;
			NotificationManager.instance.SendScheduleNotification (notificationTime, title, textInfo, NotificationManager.NURTURE_COMLETED_NOTIFICCATION);
		}
	}

	/// <summary>
	/// Creates scene objects for each pet in the current cage. Hatched pets come from their asset
	/// bundle and start inactive. Eggs get an empty object, and an Egg component and a basket only
	/// when a nest exists. The nest is reset to free before eggs fill it. A failing pet is logged
	/// and reported and the others still load.
	/// </summary>
	private void InitBirds()
	{
		dogRunTimeAnimatorController = Resources.Load("Animation/Controller/base-controller") as RuntimeAnimatorController;
		GameObject instance = null;
		IList<BirdData> dogDataList = DataManager.GetInstanse().userData.cageData.birdDataList;
		Nest nest = QuestsBreedManager.GetInstance().nest;
		if (nest != null )
		{
			nest.ChangeState(Nest.FREE_NEST);
		}

		for (int i = 0; i < dogDataList.Count; i++)
		{
			try
			{
                dogDataList[i].CalculateTrainPoint();
				if (dogDataList[i].age != BirdData.egg)
				{ 
					instance = AssetBundleManager.GetInstance().createDog(dogDataList[i], false);
					instance.SetActive(false);
				}
				else 
				{
					instance = new GameObject();
				}

				if (nest != null)
				{
					if (dogDataList [i].age != BirdData.egg)
					{
						if (dogDataList [i].breedTime >= 0 && dogDataList [i].isBreeding) 
						{
							DogAI dog = instance.GetComponent<DogAI>(); 
						}
					}
					else
					{
						instance.AddComponent<Egg>().dogData = dogDataList[i];
						nest.InitBasket(Nest.FULL_BASKET, instance.GetComponent<Egg>());
					}
				}
				DataManager.GetInstanse().birdObjects.Add(instance);
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				HttpClientManager.getInstance().SendLog(e);
			}
		}
		// Update counts this down and, two frames later, asks each pet that is not on a quest and
		// not breeding to wait for the scene's navmesh.
		frameCount = 2;
	}

	/// <summary>
	/// Parses items_data.xml from DataManager's item path into a new ItemsData.
	/// </summary>
	public ItemsData GetItemsData()
	{
		ItemsData itemsData = new ItemsData();
		ItemXmlLoader itemLoader = new ItemXmlLoader();
		itemLoader.LoadXml(DataManager.GetInstanse().itemXmlPath + "/items_data.xml", itemsData);
		return itemsData;
	}

	/// <summary>
	/// Creates each placed item of the current cage through ItemFactory and adds it to the object
	/// list. A failing item is logged and reported and the rest still load.
	/// </summary>
	private void InitItems()
	{
		GameObject instance = null;
		CageData cageData = DataManager.GetInstanse().userData.cageData;
		IList<ItemData> itemList = cageData.itemDataList;
		for (int i = 0; i < itemList.Count; i++)
		{
			try
			{
				instance = ItemFactory.getInstance().Create(itemList [i]);
				DataManager.GetInstanse().itemObjects.Add(instance);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				HttpClientManager.getInstance().SendLog(e);
			}
		}
	}

	public void setBackground(string backgroundId)
	{       
		// Only unloads unused assets; backgroundId is not read.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// The walls are replaced first, and RefreshCeiling then reapplies the hidden state if the
	/// ceiling was hidden.
	/// </summary>
	public void setRoomWalls(string bundleName)
	{
		AssetBundleManager.GetInstance().setModelWalls(bundleName);
		RefreshCeiling();
	}

	public void setRoomGround(string bundleName)
	{
		AssetBundleManager.GetInstance().setModelGround(bundleName);
		RefreshCeiling();
	}

	public void setRoomCeiling(string bundleName)
	{
		AssetBundleManager.GetInstance().setModelCeiling(bundleName);
		RefreshCeiling();
	}

	/// <summary>
	/// Returns the first placed item whose id is the gift box id, or null.
	/// </summary>
	public ItemController GetGiftBoxItem()
	{

		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			ItemController itemController = DataManager.GetInstanse().itemObjects[i].GetComponent<ItemController>();
			if (itemController.itemData.itemId.Equals(UtilConstants.GIFT_BOX_ID))
			{
				return itemController;
			}
		}
		return null;
	}

	/// <summary>
	/// Gathers indices of standable items, skipping excludeItemActor, and returns one chosen at
	/// random, or null when there are none.
	/// </summary>
	public ItemController getRandomStick(ItemController excludeItemActor = null)
	{
		IList<ItemController> items = new List<ItemController>();

		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			items.Add(DataManager.GetInstanse().itemObjects[i].GetComponent<ItemController>());
		}

		IList<int> standableItems = new List<int>();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].itemData.isStandable)
			{
				if (excludeItemActor == null || items[i] != excludeItemActor)
				{
					standableItems.Add(i);
				}
			}
		}

		if (standableItems.Count == 0)
		{
			return null;
		}
		int randomIndex = UnityEngine.Random.Range(0, standableItems.Count);
		return items[standableItems[randomIndex]];
	}

	/// <summary>
	/// Returns a random bird house other than excludeItem, or null when there is none.
	/// </summary>
	public ItemController GetRandomBirdHouseForFlyingBirds(ItemController excludeItem = null)
	{
		IList<ItemController> items = new List<ItemController>();
        
		ItemController itemController = null;
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			itemController = DataManager.GetInstanse().itemObjects[i].GetComponent<ItemController>();

			if (itemController.itemData.isBirdHouse)
			{
				if (excludeItem == null || itemController != excludeItem)
				{
					items.Add(itemController);
				}
			}
		}

		if (items.Count == 0)
		{
			return null;
		}
		int randomIndex = UnityEngine.Random.Range(0, items.Count);
		return items[randomIndex];
	}


	/// <summary>
	/// Pans the camera along world X while the mouse or touch is held, in interaction or decor
	/// mode. When the drag offset shrinks against the last frame's (the finger turned back), the
	/// origin resets so the move starts again from here. The move is mirrored unless dragCamera is
	/// true and stops at plus or minus xMaxDrag: a right wall at x = 6 gives a limit of 3.
	/// </summary>
	public void DragCamera()
	{
		if (GameModeManager.instance.IsInteractionMode() || GameModeManager.instance.IsDecorMode())
		{
			xMaxDrag = GameObject.Find("rightwall").transform.position.x / 2f;

			if (Input.GetMouseButtonDown(0))
			{
				dragOrigin = Input.mousePosition;
			}
			else if (Input.GetMouseButton(0))
			{
				Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - dragOrigin);

				if (lastPos.x != 0)
				{
					if (Math.Abs(pos.x) - Math.Abs(lastPos.x) < 0f)
					{
						dragOrigin = Input.mousePosition;
						pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - dragOrigin);
					}
				}
				lastPos.Set(pos.x, pos.y, pos.z);
				Vector3 move = new Vector3(pos.x * dragSpeed, 0, 0);

				if (!dragCamera)
				{
					move.Set(-move.x, move.y, move.z);
				}

				if ((base.transform.position.x >= xMaxDrag && move.x > 0) || (base.transform.position.x <= -xMaxDrag && move.x < 0))
				{
					return;
				}

				base.transform.Translate(move, Space.World);
			}
		}
	}

	/// <summary>
	/// When true, the camera moves the same way as the finger; when false, the move is mirrored.
	/// </summary>
	public bool dragCamera;
	private float targetFieldOfView;
	private float curFieldOfView;
	private float startFieldOfView;

	/// <summary>
	/// Per-frame work after the base update. It runs the delayed navmesh wait that InitBirds
	/// requested, refreshes the oven button, fades the main panel toward the state of
	/// showMainViewFlag and, on the first frame only, starts the old tutorial if it has not been
	/// passed. An exception is logged each time but reported to the server only once, through
	/// isLogSent.
	/// </summary>
	public override void Update()
	{        
		base.Update();
		if(frameCount > 0)
		{
			if((frameCount-=1) == 0)
			{
				IList<GameObject> dogObjects = DataManager.GetInstanse().birdObjects;
				for(int i = 0; i < dogObjects.Count; ++i)
				{
					DogAI dogAI = dogObjects[i].GetComponent<DogAI>();
					if(dogAI != null)
					{
						BirdData curBirdData = dogAI.dogData;
						if(!curBirdData.inQuest)
						{
							if (curBirdData.breedTime < 0 || ! curBirdData.isBreeding)
							{
								dogAI.WaitForSceneNavmeshComplete();
							}
						}
					}
				}
			}
		}

		try
		{
			InitOvenTimer();
			if (mainViewPanel != null) {
				UIPanel temp = mainViewPanel.GetComponent<UIPanel> ();
				if (showMainViewFlag) {
					if (temp.alpha < 1) {
						temp.alpha += 4.0f * Time.deltaTime;
					}
				} else {
					if (temp.alpha > 0) {
						temp.alpha -= 4.0f * Time.deltaTime;
					}
				}
			}

			if (firstUpdate)
			{
				firstUpdate = false;
				// Starting the old tutorial marks it passed at once, hides the goal button and
				// clears enableShopBtn.
				if (!PreferenceManager.getInstance().IsOldTutorialPassed() && !alertDialogScript.IsOpen)
				{
					goalButton.SetActive(false);
					tutorialDialogScript.Show(true);
					PreferenceManager.getInstance().SetOldTutorialPassed(true);
					enableShopBtn = false;
				}
				else if (DataManager.GetInstanse().userData != null && !DataManager.GetInstanse().userData.hasGiftBox)
				{

				}

				if (enableShopBtn)
				{
					menuDialogScript.DisableShopBtn();
				}
			}
		}
		catch (Exception e)
		{
			if (!isLogSent) {
				HttpClientManager.getInstance().SendLog (e);
				isLogSent = true;
			}
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Destroys every cached texture before emptying the cache, so the textures are not left in
	/// memory once their references are gone.
	/// </summary>
	private void ClearTextures()
	{
		Dictionary<string, Texture2D> textures = DataLoader.getInstance().textures;
		
		var texturesEnum = textures.GetEnumerator();
		while(texturesEnum.MoveNext())
		{
			Object.Destroy(texturesEnum.Current.Value);
		}
		
		textures.Clear();
	}

	/// <summary>
	/// Destroys the first material of each cached material array and the materials loaded with
	/// objects, using DestroyImmediate with asset destruction allowed, then clears the asset bundle
	/// caches and the material cache. Later lookups then reload from their bundles.
	/// </summary>
	private void ClearMaterials()
	{
		var allMaterials = DataLoader.getInstance().allMaterials;
		foreach (KeyValuePair<string, Material[]> p in allMaterials)
		{
			Object.Destroy(p.Value[0]);

		}
		foreach (KeyValuePair<string, Dictionary<string, Material>> p in AssetBundleManager.GetInstance().loadedObjectMaterials)
		{
			foreach (KeyValuePair<string, Material> pp in p.Value)
			{

				DestroyImmediate(pp.Value, true);

			}
		}

		AssetBundleManager.GetInstance().loadedObjectRefs.Clear();
		AssetBundleManager.GetInstance().loadedObjectAnims.Clear();
		AssetBundleManager.GetInstance().loadedObjectClips.Clear();
		AssetBundleManager.GetInstance().loadedObjectMaterials.Clear();
	
		allMaterials.Clear();
	}

	/// <summary>
	/// Empties the scene before a room switch. It destroys the pets, the eyes of each bird house
	/// after removing their timers from the updateables, the items and the food, then clears the
	/// lists, the texture and material caches and the texture lists, unloads unused assets and
	/// forces a collection. The lists are cleared only after the loops because the loops read them.
	/// </summary>
	public void clearScene()
	{
		IList<GameObject> dogs = DataManager.GetInstanse().birdObjects;
		DogAI dog;
		for (int i = 0; i < dogs.Count; i++)
		{
			dog = dogs[i].GetComponent<DogAI>();
			dogs[i].SetActive(false); // gone at the frame's end, it would still update this frame in the view mode set below
			Destroy(dogs[i]);
		}

		IList<GameObject> items = DataManager.GetInstanse().itemObjects;
		for (int i = 0; i < items.Count; i++)
		{
			BirdHouseItem birdHouseItem = items[i].GetComponent<BirdHouseItem>();
			if (birdHouseItem != null)
			{
				for (int j = 0; j < birdHouseItem.birdHouseEyes.Count; j++)
				{
					RemoveUpdateable(birdHouseItem.birdHouseEyes[j].GetComponent<BirdHouseItemEyes>().timer);
					Destroy(birdHouseItem.birdHouseEyes[j]);
				}
			}
			Destroy(items[i]);
		}

		for (int i = 0; i < foodList.Count; i++)
		{
			Destroy(foodList[i]);
		}

		foodList.Clear();

		CleanManager.GetInstance().ClearDirts();

		dogs.Clear();
		items.Clear();
		allObjects.Clear();
       
		this.ClearTextures();
		this.ClearMaterials();

		DataManager.GetInstanse().birdsTextureList.Clear();
		DataManager.GetInstanse().itemsTextureList.Clear();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	public delegate void BirdResourcesDownloadCompleted(BirdData birdData);

	/// <summary>
	/// Final step of a room switch, run when the cage's resources are ready. The chosen cage
	/// becomes the current cage data and the sync target, the room is rebuilt and the loading
	/// screen hidden. In friend view the menus switch to the friend layout; otherwise the bird list
	/// refreshes and the offer button shows if an offer exists. Modes and dialogs are then reset.
	/// </summary>
	public void DataLoadingSuccess()
	{
		DataManager.GetInstanse().userData.cageData = this.cageSetRunnableCageData;

		HttpClientManager.getInstance().cageOwnerId = cageSetRunnableCageData.userId;
		HttpClientManager.getInstance().SetSyncUserCageId(cageSetRunnableCageData.userCageId);

		this.initCage();
		SetButtonsView();
		
		manager.DialogManager.GetInstance().HideLoadingBlackScreen();

		if (util.Global.currentViewMode == util.Global.ViewMode.viewModeFriend)
		{
			roomMenuDialogScript.friendName.gameObject.SetActive(true);
			roomMenuDialogScript.friendName.text = string.Empty + cageSetRunnableFriendData.FirstName;
			menuDialogScript.ChangeToFriendView();
			roomMenuDialogScript.SetRoomImage();
			roomMenuDialogScript.ShowFriendsModeView();
		}
		else
		{
			birdListDialog.UpdateObjects();

			roomMenuDialogScript.friendName.gameObject.SetActive(false);
			roomMenuDialogScript.HideFriendsModeView();
			roomMenuDialogScript.SetRoomImage();
			menuDialogScript.ChangeToUserView();
			if (SpecialOfferManager.GetInstance().OfferExists())
			{
				specialOfferBtn.gameObject.SetActive(true) ;
			}

		}

		// Queued on the main thread, like the other steps that may start in request callbacks.
		RunOnMainThread(setCageName);
		this.ResetToDefault();
       
		menuDialogScript.BlockButtonsByLevel();
		menuDialogScript.SetMenuSize();

		// The shop's featured marker stays hidden when a cached shop file exists and its version
		// matches the config. Otherwise it is shown with a punch, but only outside friend view and
		// at or above the featured button level.
		int shopVer = PreferenceManager.getInstance().GetShopItemsVersion();
		if (File.Exists(ShopDataManager.PATH_JSON_CACHE) && shopVer == DataManager.GetInstanse().userData.configData.shopItemsVersion)
		{
			shopInfoSprite.gameObject.SetActive(false);
			ShopDialogScript.featuredIcon.gameObject.SetActive(false);
		}
		else if (util.Global.currentViewMode != util.Global.ViewMode.viewModeFriend
                 && DataManager.GetInstanse().userData.level >= UtilConstants.FEATURED_BUTTON_LEVEL)
		{
			shopInfoSprite.gameObject.SetActive(true);
			Util.PunchScaleGO(shopInfoSpriteLabel.gameObject);
			ShopDialogScript.featuredIcon.gameObject.SetActive(true);
			Util.PunchScaleGO(ShopDialogScript.featuredIconLabel.gameObject);
		}
	}

	/// <summary>
	/// Brings the scene back to its default state after a room switch: particles are removed, the
	/// close-up ends, interaction mode is set, any open semi-dialog is closed and the dialog queue
	/// is reset. The goals dialog reopens if it asked to.
	/// </summary>
	private void ResetToDefault()
	{
		ParticlesManager.GetInstance().RemoveAllParticles();
		GameModeManager.instance.EndCloseUpView();
		GameModeManager.instance.SetInteractionMode();
		if (SemiDialog.GetCurDialog() != null)
		{
			SemiDialog.GetCurDialog().Hide();
		}
		DialogQueueManager.instance.ResetQueue();

		if (GoalsDialog.reopenFlag)
		{
			GoalsDialog.reopenFlag = false;
			DialogManager.GetInstance().ShowGoalsDialog();
		}
	}

	/// <summary>
	/// Returns to the user's first cage: the current cage index becomes 0 and setCage is asked for
	/// that cage's id.
	/// </summary>
	public void HomeBtnPressed()
	{

		menuDialogScript.Hide();
		DialogManager.GetInstance().ShowLoadingBlackScreen();
		DataManager.GetInstanse().userData.curCage = 0;
		setCage(null, DataManager.GetInstanse().userData.cages[0].userCageId);
	}

	/// <summary>
	/// Switches to one of the user's own cages: the scene is cleared, user view is set and the cage
	/// becomes current with its theme. When its resources are not loaded yet, they are loaded
	/// asynchronously and DataLoadingSuccess runs when they are ready; otherwise it runs at once.
	/// </summary>
	public void userCageSetRunnable()
	{
		this.clearScene();
		util.Global.currentViewMode = util.Global.ViewMode.viewModeUser;
		DataManager.GetInstanse().userData.setCurCageByCageId(cageSetRunnableCageData.userCageId);
		DataManager.GetInstanse().userData.currentTheme = cageSetRunnableCageData.themeId;

		if (!cageSetRunnableCageData.isResLoaded)
		{
			DataLoader.getInstance().scene = this;
          
			Debug.Log(HttpClientManager.getInstance().GetSyncUserCageId() + " SCID ====userCageSetRunnableuserCageSetRunnable=====UCID " + userCageId);
			DataLoader.getInstance().loadCageResourcesAsync(
				this.cageSetRunnableCageData, new DataLoader.OnDataLoadSuccess(this.DataLoadingSuccess));
		}
		else
		{
			this.DataLoadingSuccess();
		}
	}

	/// <summary>
	/// Switches to another player's cage. A player found in the friend list gives friend view and
	/// anyone else scout view. The cage becomes the sync target and its resources always load
	/// asynchronously before DataLoadingSuccess.
	/// </summary>
	public void friendCagesSetRunnable()
	{
		this.clearScene();

		bool isFriend = false;
		for (int i = 0; i < DataManager.GetInstanse().userData.friendsDataList.Count; i++)
		{
			if (DataManager.GetInstanse().userData.friendsDataList[i].Id == cageSetRunnableFriendData.Id)
			{
				isFriend = true;
				break;
			}
		}

		if (!isFriend)
		{
			util.Global.currentViewMode = util.Global.ViewMode.viewModeScout;
		}
		else
		{
			util.Global.currentViewMode = util.Global.ViewMode.viewModeFriend;
		}
		HttpClientManager.getInstance().SetSyncUserCageId(cageSetRunnableCageData.userCageId);
		DataLoader.getInstance().scene = this;
		DataLoader.getInstance().loadCageResourcesAsync(
			this.cageSetRunnableCageData, new DataLoader.OnDataLoadSuccess(this.DataLoadingSuccess));
	}

	/// <summary>
	/// Server reply for one of the user's own cages. The reply fills the cage data in this
	/// callback; registering its claim timer and starting the switch are queued on the main thread.
	/// </summary>
	public void getCageInfoSuccess(object jsonObject)
	{
		cageSetRunnableCageData = DataManager.GetInstanse().userData.getCageDataByUserCageId(cageSetUserCageId);
		cageSetRunnableCageData.init((IDictionary)jsonObject);
		RunOnMainThread(() => {
			AddUpdateable(cageSetRunnableCageData.claimTimer);
			userCageSetRunnable();
		});
	}

	/// <summary>
	/// Shows the room level, name and pet count of the cage being switched to; the pet limit comes
	/// from the user's current cage level.
	/// </summary>
	public void setCageName()
	{
		roomMenuDialogScript.roomLevelValLabel.text = cageSetRunnableCageData.level.ToString();
		cageNameLabel.text = cageSetRunnableCageData.name;
		int bigBirdCount = cageSetRunnableCageData.getCageBigBirdsCount(DataManager.GetInstanse().GetUserCurCage().index);
		birdCountLabel.text = bigBirdCount+ "/"+DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level, DataManager.GetInstanse().GetUserCurCage().cageId).petCount;
	}

	/// <summary>
	/// Entry point for changing rooms; friendData null or equal to the user means one of the user's
	/// own cages. The room being left is synced first when fillingCageFirstTime is false. Own cages
	/// either switch directly or fetch cage info first. A friend's cages are fetched when the list
	/// is empty, reused when the chosen cage is loaded, or fetched for that cage alone; each path
	/// sets the sync target and ends in friendCagesSetRunnable.
	/// </summary>
	public void setCage(FriendData friendData, string userCageId)
	{
		this.cageSetRunnableFriendData = friendData;
		this.userCageId = userCageId;

		if (!fillingCageFirstTime)
		{
			this.callSyncCage();
		}

		if (friendData == null || (friendData.Id.Equals(DataManager.GetInstanse().userData.id)))
		{
			if (userCageId == null || userCageId.Equals(DataManager.GetInstanse().GetUserCurCage()))
			{
				this.cageSetRunnableCageData = DataManager.GetInstanse().GetUserCurCage();
				RunOnMainThread(this.userCageSetRunnable);
			}
			else
			{
				CageData cageData = DataManager.GetInstanse().userData.getCageDataByUserCageId(userCageId);
				DialogManager.GetInstance().ShowLoadingBlackScreen();
				this.cageSetUserCageId = userCageId;
				var requestObj = new HttpClientManager.RequestObject();
				requestObj.onSuccess += getCageInfoSuccess;

				HttpClientManager.getInstance().SetSyncUserCageId(userCageId);
				Debug.Log(HttpClientManager.getInstance().GetSyncUserCageId() + " SCID =========UCID " + userCageId);
				HttpClientManager.getInstance().getCageInfo(requestObj);
			}
		}
		else
		{
			DataManager.GetInstanse().userData.currentFriend = friendData;
			if (friendData.Cages == null)
			{
				DialogManager.GetInstance().ShowLoadingBlackScreen();
				HttpClientManager.RequestObject requestObj = new HttpClientManager.RequestObject();
				requestObj.onSuccess += this.getFriendCageInfoSuccess1;
                
				HttpClientManager.getInstance().cageOwnerId = friendData.Id;
				HttpClientManager.getInstance().SetSyncUserCageId(userCageId);
				HttpClientManager.getInstance().getCageInfo(requestObj);
			}
			else
			{
				cageSetRunnableCageData = friendData.GetCageDataByUserCageId(userCageId);
				if (cageSetRunnableCageData.isLoaded)
				{
					DialogManager.GetInstance().ShowLoadingBlackScreen();

					HttpClientManager.getInstance().cageOwnerId = friendData.Id;
					HttpClientManager.getInstance().SetSyncUserCageId(userCageId);
					RunOnMainThread(this.friendCagesSetRunnable);

					cageNameLabel.text = cageSetRunnableCageData.name;
					roomMenuDialogScript.SetRoomImage();
					roomMenuDialogScript.roomLevelValLabel.text = cageSetRunnableCageData.level.ToString();

					int bigBirdCount = cageSetRunnableCageData.getCageBigBirdsCount(DataManager.GetInstanse().GetUserCurCage().index);
					birdCountLabel.text = bigBirdCount + "/" +DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level, DataManager.GetInstanse().GetUserCurCage().cageId).petCount;
				}
				else
				{
					DialogManager.GetInstance().ShowLoadingBlackScreen();
					HttpClientManager.RequestObject requestObj = new HttpClientManager.RequestObject();
					requestObj.onSuccess += this.getFriendCageInfoSuccess2;

					HttpClientManager.getInstance().cageOwnerId = friendData.Id;
					HttpClientManager.getInstance().SetSyncUserCageId(userCageId);
					HttpClientManager.getInstance().getCageInfo(requestObj);
				}
			}
		}
	}

	/// <summary>
	/// Reply holding a friend's cage list. The list is stored on the friend, and the requested cage
	/// is chosen, or the first one when no id was given, before the switch is queued.
	/// </summary>
	public void getFriendCageInfoSuccess1(object jsonObject)
	{
		cageSetRunnableFriendData.SetCages((IDictionary)jsonObject);
		if (userCageId == null)
		{
			cageSetRunnableCageData = cageSetRunnableFriendData.GetCageDataByUserCageId(cageSetRunnableFriendData.Cages[0].userCageId);
		}
		else
		{
			cageSetRunnableCageData = cageSetRunnableFriendData.GetCageDataByUserCageId(userCageId);
		}

		RunOnMainThread(this.friendCagesSetRunnable);
	}

	/// <summary>
	/// Reply for one friend cage whose data was not loaded; the data is filled in and the switch is
	/// queued.
	/// </summary>
	public void getFriendCageInfoSuccess2(object jsonObject)
	{
		cageSetRunnableCageData.init((IDictionary)jsonObject);

		RunOnMainThread(this.friendCagesSetRunnable);
	}

	/// <summary>
	/// Linear search of the placed items by user item id; returns null when none matches.
	/// </summary>
	public ItemController GetItemById(string userItemId)
	{
		ItemController itemController = null;
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			itemController = DataManager.GetInstanse().itemObjects[i].GetComponent<ItemController>();
			if (itemController.itemData.userItemId.Equals(userItemId))
			{
				return itemController;
			}
		}
		return null;
	}

	/// <summary>
	/// Counts placed items whose data is marked standable.
	/// </summary>
	public int GetStandableItemCount()
	{
		int count = 0;
		ItemController itemController = null;
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			itemController = DataManager.GetInstanse().itemObjects[i].GetComponent<ItemController>();
			if (itemController.itemData.isStandable)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Hides the loading screen and closes the item buy and shop dialogs if they are open.
	/// </summary>
	public void BgDownloadComplete(string backgroundId)
	{
		DialogManager.GetInstance().HideLoadingScreen();
		if (itemBuyDialogScript.IsOpen)
		{
			itemBuyDialogScript.Hide();
		}

		if (ShopDialogScript.IsOpen)
		{
			ShopDialogScript.Hide();
		}
	}

	/// <summary>
	/// Removes the first pet whose user id matches, through RemoveBird, and returns its data, or
	/// null when none matches. The loading screen is hidden either way.
	/// </summary>
	public BirdData RemoveBirdById(object userBirdId)
	{
		DialogManager.GetInstance().HideLoadingScreen();
		Egg birdController = null;
		BirdData bird = null;
		for (int i = 0; i < DataManager.GetInstanse().birdObjects.Count; i++)
		{
			birdController = DataManager.GetInstanse().birdObjects[i].GetComponent<Egg>();
			if (birdController.dogData.userBirdId.Equals(userBirdId))
			{
				bird = RemoveBird(DataManager.GetInstanse().birdObjects[i]);
				break;
			}
		}

		return bird;
	}

	public void removeItemById(object userItemId)
	{
		ItemController itemController = null;
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
		{
			itemController = DataManager.GetInstanse().itemObjects[i].GetComponent<ItemController>();
			if (itemController.itemData.userItemId.Equals(userItemId))
			{
				RemoveItem(DataManager.GetInstanse().itemObjects[i]);
			}
		}
	}

	/// <summary>
	/// Linear search of the pet objects by user id through their Egg component; returns null when
	/// none matches.
	/// </summary>
	public GameObject getBirdById(string userBirdId)
	{
		GameObject birdObject;
		for (int i = 0; i < DataManager.GetInstanse().birdObjects.Count; i++)
		{
			birdObject = DataManager.GetInstanse().birdObjects[i];
			if (birdObject.GetComponent<Egg>().dogData.userBirdId.Equals(userBirdId))
			{
				return DataManager.GetInstanse().birdObjects[i];
			}
		}

		return null;
	}

	public void RemoveItem(GameObject pItemActor)
	{   
		ItemData itemData = pItemActor.GetComponent<ItemController>().itemData;
		DataManager.GetInstanse().itemObjects.Remove(pItemActor);
		allObjects.Remove(pItemActor.GetComponent<animation.AnimationController>());
		Destroy(pItemActor);

		if (itemData.isFeed)
		{
			for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++)
			{
				ItemData itemDataList = pItemActor.GetComponent<ItemController>().itemData;
				if (itemDataList.userItemId.Equals(itemData.userItemId))
				{
					DataManager.GetInstanse().userData.cageData.itemDataList.Remove(itemDataList);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Removes the pet from the object list and its data from DataManager, destroys the object,
	/// refreshes the pet count label and returns the removed data.
	/// </summary>
	public BirdData RemoveBird(GameObject birdObject)
	{
		DataManager.GetInstanse().birdObjects.Remove(birdObject);
		BirdData dogData = DataManager.GetInstanse().RemoveDogByUserDogId(birdObject.GetComponent<Egg>().dogData.userBirdId);
		Destroy(birdObject);
		UpdateBirdCount();
		return dogData;
	}

	/// <summary>
	/// Drops only the list entry of the first matching pet; the object is not destroyed here.
	/// </summary>
	public void RemoveBirdObjectByBirdId(string userBirdId)
	{
		GameObject birdObject;
		for (int i = 0; i < DataManager.GetInstanse().birdObjects.Count; i++)
		{
			birdObject = DataManager.GetInstanse().birdObjects[i];
			if (birdObject.GetComponent<Egg>().dogData.userBirdId.Equals(userBirdId))
			{
				DataManager.GetInstanse().birdObjects.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Removes the first matching pet data from the current cage and refreshes the pet count label.
	/// </summary>
	public void RemoveBirdFromListById(string userBirdId)
	{
		CageData curCageData = DataManager.GetInstanse().GetUserCurCage();
		for (int i = 0, cnt = curCageData.birdDataList.Count; i < cnt; i++)
		{
			if (curCageData.birdDataList[i].userBirdId.Equals(userBirdId))
			{
				curCageData.birdDataList.RemoveAt(i);
				UpdateBirdCount();
				break;
			}
		}
	}

	public void ShowGoalProgress()
	{
		RunOnMainThread(() => {
			iTween.ShakePosition(goalButton, new Vector3(0.03f, 0.03f), 0.7f);
		});
	}

	/// <summary>
	/// Shows big pets over the pet limit for the current cage level, for example 3/5.
	/// </summary>
	public void UpdateBirdCount()
	{
		int bigBirdCount = DataManager.GetInstanse().GetUserCurCage().getCageBigBirdsCount(DataManager.GetInstanse().GetUserCurCage().index);
		birdCountLabel.text = bigBirdCount + "/" + DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level, DataManager.GetInstanse().GetUserCurCage().cageId).petCount;
	}

	/// <summary>
	/// Adds a pet once its asset bundle is available. When the bundle is already loaded, the pet is
	/// added and onComplete runs at once; otherwise the bundle is downloaded first and both happen
	/// in the download callback. An exception while starting the download is logged.
	/// </summary>
	public void AddBirdByDataWithResourceDownload(object data, BirdResourcesDownloadCompleted onComplete, bool isFromInventory = false)
	{
		BirdData newBirdData = (BirdData)data;

		string bundleKey = util.Util.getBundleKey("dog", newBirdData.bundleName);
      
		if (AssetBundleManager.GetInstance().loadedObjectRefs.ContainsKey(bundleKey))
		{
			AddBirdByData(newBirdData, isFromInventory);
			if (onComplete != null)
			{
				onComplete(newBirdData);
			} 
		}
		else
		{    
            try
            {
                DataLoader.getInstance().DownloadBirdAssetBundle(
                    newBirdData, new DataLoader.OnDataLoadSuccess(
                        () =>
                        {
                            AddBirdByData(newBirdData, isFromInventory);
                            if (onComplete != null)
                            {
                                onComplete(newBirdData);
                            }
                        
                        }));
            }
            catch(Exception e)
            {
                Debug.LogError(e);
            }         

		}

	}

	/// <summary>
	/// Creates the scene object for a new pet and adds its data to the cage. A hatched pet from the
	/// inventory appears at once; any other hatched pet stays inactive as newBornDog until the
	/// birth sequence shows it. An egg gets an empty object with an Egg component.
	/// </summary>
	public void AddBirdByData(object data, bool isFromInventory = false)
	{
		BirdData birdData = (BirdData)data;
		GameObject dogObject = null;
		IList<BirdData> dogDataList = DataManager.GetInstanse().userData.cageData.birdDataList;
        birdData.CalculateTrainPoint();
		if (birdData.age != BirdData.egg)
		{
			dogObject = AssetBundleManager.GetInstance().createDog(birdData, false);
			if (!isFromInventory)
			{
				newBornDog = dogObject;
				dogObject.SetActive(false);
			}
			else
			{
				dogObject.SetActive(true);
			}
		}
		else
		{
			dogObject = new GameObject();
			dogObject.AddComponent<Egg>().dogData = birdData;
		}

		DataManager.GetInstanse().birdObjects.Add(dogObject);
		AddBird(birdData);
	}

	public void AddBird(BirdData birdData)
	{
		IList<BirdData> dogDataList = DataManager.GetInstanse().GetUserCurCage().birdDataList;
		for (int i = 0; i < dogDataList.Count; i++)
		{
			if (dogDataList[i].userBirdId != birdData.userBirdId)
			{
				dogDataList.Add(birdData);
				UpdateBirdCount();
				return;
			}
		}
		if (dogDataList.Count == 0)
		{
			dogDataList.Add(birdData);
			UpdateBirdCount();
		}
	}

	/// <summary>
	/// Starts the birth sequence: the camera moves to the nest's camera point, and StartForBirth
	/// follows 0.9 seconds later unless the birth was skipped in the meantime.
	/// </summary>
	public void PrepareForBirth()
	{
		birthSkipped = false;
		manager.GameModeManager.instance.SetBirthMode(QuestsBreedManager.GetInstance().nest.transform.FindChild("Camera"), true);
		Invoke("StartForBirth", 0.9f);
	}

	/// <summary>
	/// Plays birth particles at the basket. At 0.5 seconds the nest leaves its claim state, and at
	/// 0.8 seconds BirtNewDog places the new pet.
	/// </summary>
	private void StartForBirth()
	{
		if (birthSkipped) {
			return;	
		}

		BaseParticleSystem particle = ParticlesManager.GetInstance().Create(ParticlesManager.BIRTH_PARTICLES, QuestsBreedManager.GetInstance().nest.transform.FindChild("BasketPosition").transform.position, false, false, 0);
		particle.AddParticleEvent(0.5f, false, QuestsBreedManager.GetInstance().nest.ChangeStateAfterClaimBusket);
		particle.AddParticleEvent(0.8f, false, BirtNewDog);
	}

	/// <summary>
	/// Places the new pet on the child nav area within 3 units of the nest, or at a random point on
	/// that area when none is found. The camera then turns to the pet, and a second burst of
	/// particles calls BornAndShine at 0.5 seconds.
	/// </summary>
	private void BirtNewDog()
	{
		NavMeshHit hit;
		if (NavMesh.SamplePosition(QuestsBreedManager.GetInstance().nest.transform.position, out hit, 3, Util.childAreaMask))
		{
			bornPos = hit.position;
		}
		else
		{
			bornPos = Util.GetRandomPosition(Util.childAreaMask, string.Empty);
		}

		newBornDog.transform.position = bornPos;
		lookAtCam.setCameraToClose();

		GameModeManager.instance.SetBirthMode(newBornDog.transform, false);

		Vector3 particlePosition = bornPos;
		particlePosition.y += 0.3f;
		BaseParticleSystem particle = ParticlesManager.GetInstance().Create(ParticlesManager.BIRTH_PARTICLES, particlePosition, false, false, 0);
		particle.AddParticleEvent(0.5f, false, BornAndShine);
	}

	private void startShine()
	{
		startShineAndNewDogAnim(newBornDog);
	}

	/// <summary>
	/// Plays shine particles 0.3 above the birth point, plays the pet's stand-up action and opens
	/// the collected dialog with its data.
	/// </summary>
	private void startShineAndNewDogAnim(GameObject dog)
	{
		Vector3 putP = bornPos;
		putP.y += 0.3f;
		ParticlesManager.GetInstance().Create(ParticlesManager.SHINE_PARTICLES, putP, false, false, 0);

		DogAI dogAI = dog.GetComponent<DogAI>();
	

			dogAI.PlayAction(dogAI.GetActionByType<LegStandAction>(), null);
		manager.DialogManager.GetInstance().ShowDogCollectedDialog(dogAI.dogData);
		
	}

	/// <summary>
	/// Shows a pet that came from a chest: it is placed at a random point on the child nav area,
	/// the camera turns to it, and BornAndShine runs after 0.3 seconds. Nothing happens when no new
	/// pet is pending.
	/// </summary>
	public void addDogFromChest()
	{
		if (newBornDog != null)
		{
			bornPos = Util.GetRandomPosition(Util.childAreaMask, string.Empty);

			newBornDog.transform.position = bornPos;
			lookAtCam.setCameraToClose();

			GameModeManager.instance.SetBirthMode(newBornDog.transform, false);

			Invoke("BornAndShine", 0.3f);
		}
	}

	/// <summary>
	/// Shows the new pet with shine particles and grows it from a tenth of its scale over 1.1
	/// seconds.
	/// </summary>
	private void BornAndShine()
	{
		startShine();
		newBornDog.SetActive(true);
		iTween.ScaleFrom(newBornDog, iTween.Hash(
            "x", 0.1f,
            "y", 0.1f,
			"z", 0.1f,
			"time", 1.1f,
            "easetype", iTween.EaseType.easeOutSine));
	}

	/// <summary>
	/// Coroutine that leaves the close-up 2.3 seconds after it starts.
	/// </summary>
	public System.Collections.IEnumerator ExitModeAndClose()
	{
		yield return new WaitForSeconds(2.3f);
		BackFromCloseup();

	}


	public void SkipTutorial()
	{
		// ends the tutorial at its current step, as the end of its last step does
		if (TutorialManager.instance == null || PreferenceManager.getInstance().IsTutorialPassed()) return;
		TutorialManager.instance.tutorialSteps[TutorialManager.instance.currentStepIndex].gameObject.SetActive(false);
		TutorialManager.instance.tutorialArrow.SetActive(false);
		tutorialBubbleScript.Hide();
		TutorialManager.instance.CompleteTutorial();
	}

	/// <summary>
	/// Sets birthSkipped so a pending StartForBirth does nothing. The nest leaves its claim state,
	/// the birth and shine particles are removed, and the pet is shown before leaving the close-up.
	/// </summary>
	public void SkipNewBirthProcess()
	{
		birthSkipped = true;
		manager.QuestsBreedManager.GetInstance().nest.ChangeStateAfterClaimBusket();
		ParticlesManager.GetInstance().RemoveParticles(ParticlesManager.BIRTH_PARTICLES, true);
		ParticlesManager.GetInstance().RemoveParticles(ParticlesManager.SHINE_PARTICLES, true);
        
		newBornDog.SetActive(true);
		BackFromCloseup();
	}

	/// <summary>
	/// Leaves the new-pet close-up: the tutorial event fires, the collected dialog closes,
	/// interaction mode returns and newBornDog is cleared, so later birth calls need a new pet.
	/// </summary>
	public void BackFromCloseup()
	{
		EventManager.TriggerEvent(TutorialManager.EXIT_NEW_DOG_CLOSE_UP_VIEW_EVENT);
		manager.DialogManager.GetInstance().HideDogCollectedDialog();
		GameModeManager.instance.EndCloseUpView();
		GameModeManager.instance.SetInteractionMode();
		newBornDog = null;
	}

	/// <summary>
	/// Creates an item from its data and records it in the item list and its animation controller
	/// in allObjects, so RemoveItem and clearScene can find both.
	/// </summary>
	public GameObject AddItem(ItemData itemData)
	{
		GameObject instance = ItemFactory.getInstance().Create(itemData);
		DataManager.GetInstanse().itemObjects.Add(instance);
		allObjects.Add(instance.GetComponent<animation.AnimationController>());
		return instance;
	}

	/// <summary>
	/// Counts down each pet's age change time by the time since its last update. diff is divided by
	/// 1000 and truncated, so diff 1500 takes off 1; the stamp is always moved to now, so the
	/// remainder is dropped. A teenage pet below its minimum hunger or happiness is paused and
	/// synced on the first such tick, which still counts down, and skipped on later ticks while it
	/// stays paused. The result is clamped at 0.
	/// </summary>
	private void CountAgeChangeTimeSeconds()
	{
		long curTimeMillis = Util.GetUnixTimestamp(System.DateTime.Now);
		long diff;
		GameObject dog;
		BirdData dogData;
		float minHungerPercent;
		float minHappyPercent;
		for(int i = 0; i < DataManager.GetInstanse().birdObjects.Count; ++i)
		{
			dog = DataManager.GetInstanse().birdObjects[i];
			dogData = dog.GetComponent<Egg>().dogData;
			diff = curTimeMillis - dogData.ageUpdatedAtMillis;
			dogData.ageUpdatedAtMillis = curTimeMillis;
			minHungerPercent = Util.getDogMinHungerPercent(dogData);
			minHappyPercent = Util.getDogMinHappinesPercent(dogData);

			if(dogData.age == BirdData.teenage)
			{
				if(dogData.hunger < minHungerPercent || dogData.happy < minHappyPercent)
				{
					if(!dogData.isPausedTimer)
					{
						dogData.isPausedTimer = true;
						callSyncCage();
					}
					else
					{
						continue;
					}
				}
			}
			if(dogData.ageChangeTimeSeconds > 0)
			{
				dogData.ageChangeTimeSeconds -= (int)(diff/1000);
				dogData.ageChangeTimeSeconds = dogData.ageChangeTimeSeconds > 0 ? dogData.ageChangeTimeSeconds : 0;
			}
		}
	}

	/// <summary>
	/// Counts down breed time and breed rest time for the pets selected for breeding. Each has its
	/// own timestamp, both moved to now on every call. An adult pet below its minimum hunger or
	/// happiness is paused and synced once and then skips its rest countdown while paused; its
	/// breed time still counts down, since that step comes first. The bird list timer refreshes
	/// when the list is open.
	/// </summary>
	private void breedRestTimeCounter()
	{
		long curTimeMillis = Util.GetUnixTimestamp(System.DateTime.Now);
		BirdData dogData;
		float minHungerPercent;
		float minHappyPercent;
		long diff;
		long diff2;
		for(int i = 0; i < QuestsBreedManager.GetInstance().breedSelectedDogs.Count; ++i)
		{
			dogData = QuestsBreedManager.GetInstance().breedSelectedDogs[i];
			minHungerPercent = Util.getDogMinHungerPercent(dogData);
			minHappyPercent = Util.getDogMinHappinesPercent(dogData);

			diff = curTimeMillis - dogData.breedRestTimeAtMillis;
			dogData.breedRestTimeAtMillis = curTimeMillis;

			diff2 = curTimeMillis - dogData.breedTimeUpdatedAtMillis;
			dogData.breedTimeUpdatedAtMillis = curTimeMillis;
			if(dogData.breedTime > 0)
			{
				dogData.breedTime -= diff2/1000;
				dogData.breedTime = dogData.breedTime > 0 ? dogData.breedTime : 0;
			}
			if(dogData.age == BirdData.adult)
			{
				if(dogData.hunger < minHungerPercent || dogData.happy < minHappyPercent)
				{
					if(!dogData.isPausedTimer)
					{
						dogData.isPausedTimer = true;
						callSyncCage();
					}
					else
					{
						continue;
					}
				}
			}
			if(dogData.breedRestTime > 0 && dogData.age == BirdData.adult)
			{
				dogData.breedRestTime -= diff/1000;
				dogData.breedRestTime = dogData.breedRestTime > 0 ? dogData.breedRestTime : 0;
			}
		}

		if(birdListDialog.IsOpen)
		{
			birdListDialog.UpdateBirdListTimer();
		}
	}

	/// <summary>
	/// Runs once a second from petStatsTimer: the countdowns first, then any open pet, nest, quest
	/// story or bird list dialog redraws from the new values.
	/// </summary>
	public void petStatsUpdater()
	{
		CountAgeChangeTimeSeconds();
		breedRestTimeCounter();

		if (birdDialogScript.IsOpen)
		{
			birdDialogScript.drawPetStatusContainer();
		}
        
		if (nestPropetiesDialogScript.IsOpen)
		{
			nestPropetiesDialogScript.drawBreedingNestStatusContainers();
		}
		if (questStoryDialog.IsOpen)
		{
			questStoryDialog.InitBreedTimeState();
		}
		if (birdListDialog.IsOpen)
		{
			birdListDialog.UpdateGrow();
		}
	}

	/// <summary>
	/// Grows a pet to adult at once. The feather cost is added to the pending counter before
	/// callSyncCage, so the sync carries it and then zeroes it. Goal 36 is reported afterward, and
	/// a toast is shown if asked.
	/// </summary>
	public void instantGrow(DogAI birdController, int instantGrowFeather, bool showToast = false)
	{
		instantGrowCount++;
		ActionManager.getInstanse().instantGrowFeather += instantGrowFeather;

		ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_INSTANT_GROW, instantGrowFeather, false);
		this.ChangeBirdAge(birdController.gameObject, BirdData.adult);

		callSyncCage();
		GoalManager.getInstance().HandleGoal(36);

		if (showToast)
		{
			Util.ShowToastMassage(StringsConstants.INSTANT_GROW, Color.white, UtilConstants.TOAST_TIME);
		}
	}

	/// <summary>
	/// Applies the visual change for an age step and always returns true. An Egg whose data is
	/// still egg gets the basket flag, shrinks by BABY_SCALE, loses its collar and gets body shape
	/// 1 at 100. A teenage DogAI moving to another age takes the new age and grows back by
	/// BABY_SCALE; its collar returns with shape 0 set by gender and body shape 1 at 1, then goal
	/// 32 is reported and the bird list updates.
	/// </summary>
	public bool ChangeBirdAge(GameObject dogGameObj, int newAge)
	{
		DogAI dog = dogGameObj.GetComponent<DogAI>();
		if(dogGameObj.GetComponent<Egg>() != null && 
						dogGameObj.GetComponent<Egg>().dogData.age == BirdData.egg &&
		   newAge != BirdData.egg)
		{
			//egg to baby
			dogGameObj.GetComponent<Egg>().dogData.isBusket = true;
			dogGameObj.transform.localScale *= BirdData.BABY_SCALE;
			
			SkinnedMeshRenderer[] childBodyRenderers = dogGameObj.GetComponentsInChildren<SkinnedMeshRenderer>();
			for(int l = 0; l < childBodyRenderers.Length; ++l)
			{
				if(childBodyRenderers[l].name.Contains("collar"))
				{
					childBodyRenderers[l].enabled = false;
				}
				
				if(childBodyRenderers[l].name.Equals(dogGameObj.GetComponent<Egg>().dogData.bundleName + "_body"))
				{
						childBodyRenderers[l].SetBlendShapeWeight(1, 100);
				}
			}
		}
		else if(dog != null && 
		        dog.dogData.age == BirdData.teenage && 
		        newAge != BirdData.teenage)
		{
			BirdData bd = dog.dogData;
			bd.age = newAge;
			dogGameObj.transform.localScale /= BirdData.BABY_SCALE;
			dog.ChangeAge();
               
			//baby to adult
			SkinnedMeshRenderer[] childBodyRenderers = dogGameObj.GetComponentsInChildren<SkinnedMeshRenderer>();
			for(int l = 0; l < childBodyRenderers.Length; ++l)
			{
				if(childBodyRenderers[l].name.Contains("collar"))
				{
					childBodyRenderers[l].enabled = true;
					if(bd.gender == BirdData.male)
					{
						childBodyRenderers[l].SetBlendShapeWeight(0, 100);
					}
					else
					{
						childBodyRenderers[l].SetBlendShapeWeight(0, 0);
					}
				}

				if(childBodyRenderers[l].name.Equals(bd.bundleName + "_body"))
				{
					childBodyRenderers[l].SetBlendShapeWeight(1, 1);
				}


				if(childBodyRenderers[l].name.Equals(bd.bundleName + "_body"))
				{
					if(bd.gender == BirdData.male)
						{
								childBodyRenderers[l].SetBlendShapeWeight(0, 100);
						}
					else
						{
							childBodyRenderers[l].SetBlendShapeWeight(0, 0);
						}
				}
              
			}


			GoalManager.getInstance().HandleGoal(32, bd.price, int.Parse(bd.specie), string.Empty);
			this.birdListDialog.ChangeItemAge(dog);
		}

		return true;
	}

	/// <summary>
	/// Moves the goal button off screen to x = -4, unless it is missing or already left of its
	/// stored position.
	/// </summary>
	public void HideGoalBtn()
	{
		if(goalButton == null || goalButton.transform.position.x < goalBtnPos.x) {
			return;
		}

		goalButton.transform.position = new Vector2(-4, goalButton.transform.position.y);
	}

	/// <summary>
	/// Puts the goal button back at its stored position, unless it is missing or already to the
	/// right of x = 0.
	/// </summary>
	public void ShowGoalBtn()
	{
		if(goalButton == null || goalButton.transform.position.x > 0)
		{
			return;
		}

		goalButton.transform.position = goalBtnPos;
	}

	public void showGoalProgress()
	{
		Hashtable cubeShakeArgs = new Hashtable();
		cubeShakeArgs.Add("amout", new Vector3(2, 0, 0));
		cubeShakeArgs.Add("islocal", true);
		cubeShakeArgs.Add("time", 1.0f);
		iTween.ShakePosition(goalButton, cubeShakeArgs);

	}


	/// <summary>
	/// Cage renaming is not offered in friend view.
	/// </summary>
	public void RenameCage()
	{
		if (util.Global.currentViewMode == util.Global.ViewMode.viewModeFriend)
		{
			return;
		}
		DialogManager.GetInstance().ShowCageRenameDialog();
	}

	/// <summary>
	/// Renders this object's camera at screen size into screenshot.png under the screenshot folder,
	/// creating the folder if needed, then shows the image in the screenshot dialog. The click
	/// sound plays before the render.
	/// </summary>
	public void ScreenShot()
	{
		if (!Directory.Exists(UtilConstants.SCREENSHOT_PATH))
		{
			Directory.CreateDirectory(UtilConstants.SCREENSHOT_PATH);
		}
		SoundManager.getInstance().playSound("chktz", clickSoundSource, false);
		RenderTexture tex = new RenderTexture(Screen.width, Screen.height, 24);
		GetComponent<Camera>().targetTexture = tex;
		Texture2D result = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		GetComponent<Camera>().Render();
		RenderTexture.active = tex;
		result.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
		result.Apply();
		GetComponent<Camera>().targetTexture = null;
		RenderTexture.active = null;
		Destroy(tex);
		byte[] byteArray = result.EncodeToPNG();
		string filePath = string.Format("{0}/screenshot.png", UtilConstants.SCREENSHOT_PATH);
		FileStream fileStream = File.OpenWrite(filePath);
		fileStream.Write(byteArray, 0, byteArray.Length);
		fileStream.Close();
		screenShotDialogScript.setSprite(result);
		screenShotDialogScript.Show();
	}

	/// <summary>
	/// Shows the friend's cages in the switch dialog in friend view, and the user's own cages with
	/// level and current cage otherwise.
	/// </summary>
	public void InitCageCells()
	{
		if (util.Global.currentViewMode == util.Global.ViewMode.viewModeFriend)
		{   
			DialogManager.GetInstance().ShowCageSwitchDialog();
			cagesSwitchDialogScript.InitSwitchCageView(DataManager.GetInstanse().userData.currentFriend.Cages, DataManager.GetInstanse().userData.cageData.index, null, DataManager.GetInstanse().userData.currentFriend.Cages.Count, false, true, false);
		}
		else
		{
			DialogManager.GetInstance().ShowCageDialog();
			cagesDialogScript.InitView(DataManager.GetInstanse().userData.cages, true, DataManager.GetInstanse().userData.level, DataManager.GetInstanse().userData.curCage, DataManager.GetInstanse().userData.configData.cageLevelsList.Count);
		}
	}

	/// <summary>
	/// Opens the clan dialog at or above the chat unlock level: the join tab when the user has no
	/// clan, or their own room when they do, passing whether a non-empty clan name was given. Below
	/// that level a toast names the unlock level and the menu closes.
	/// </summary>
	public void initClanDialog(string clanName = null)
	{
		if (DataManager.GetInstanse().userData.level >= UtilConstants.CHAT_BUTTON_LEVEL)
		{
			clanDialog.Show();
			clubInfoSprite.gameObject.SetActive(false);
			if (DataManager.GetInstanse().userData.clanData == null)
			{
				clanDialog.JoinTabSelected(clanName != null && !clanName.Equals(string.Empty), clanName);
			}
			else
			{
				clanDialog.InitMyRoomView  (clanName != null && !clanName.Equals(string.Empty), clanName);
			}
		}
		else
		{
			Util.ShowToastMassage(string.Format(StringsConstants.UNLOCKS_AT_LEVEL, UtilConstants.CHAT_BUTTON_LEVEL), Color.white, UtilConstants.TOAST_TIME);
			menuDialogScript.Hide();
		}
	}

	/// <summary>
	/// Toggles the chat. The settings button is disabled while the chat is open and enabled again
	/// when it closes.
	/// </summary>
	public void initChat()
	{
		if (chatScript.isOpen)
		{
			chatScript.Close();
			settingsBtn.enabled = true;
		}
		else
		{
			chatScript.Open();
			chatScript.InitChat();
			settingsBtn.enabled = false;
		}
	}

	public void initNestSelector()
	{
		if (nestPropetiesDialogScript.IsOpen)
		{
			nestPropetiesDialogScript.Hide();
		}
		else
		{
			nestPropetiesDialogScript.Show();
		}
	}

	/// <summary>
	/// When the offer's EndDate is below 0, the timer is disposed, the offer button hidden and an
	/// open offer dialog closed; otherwise the label shows the time left.
	/// </summary>
	public void offerTimerComplete()
	{
		if (SpecialOfferManager.GetInstance().currOfferData.EndDate < 0)
		{
			SpecialOfferManager.GetInstance().offerTimer.Dispose(this);
			specialOfferBtn.gameObject.SetActive(false);

			if (specialOfferDialog.IsOpen)
			{
				specialOfferDialog.Hide();
			}
		}
		else
		{
			specialOfferTimeLbl.text = Util.convertTimeInSecondsToString(SpecialOfferManager.GetInstance().currOfferData.EndDate);
		}
	}

	/// <summary>
	/// After a purchase the offer timer is disposed and the offer button hidden.
	/// </summary>
	public void offerBuyComplete()
	{
		SpecialOfferManager.GetInstance().offerTimer.Dispose(this);
		specialOfferBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Inserts into a list kept in ascending order. A value equal to existing ones goes after them,
	/// and one larger than all goes at the end: inserting 3 into [1, 3, 5] gives [1, 3, 3, 5],
	/// inserting 6 gives [1, 3, 5, 6].
	/// </summary>
	public void InsertValueInList(IList<float> list, float value)
	{
		for (int j = 0; j < list.Count; j++)
		{
			if (value < list[j])
			{
				list.Insert(j, value);
				return;
			}
		}
		list.Add(value);
	}

	/// <summary>
	/// Works only in the user's own view and in interaction mode. At or above the chest unlock
	/// level the button and its badge show, with the count when it is above 0 and an empty label
	/// otherwise; below that level the button is hidden.
	/// </summary>
	public void SetChestCount(int count)
	{
		if (util.Global.currentViewMode == util.Global.ViewMode.viewModeUser &&
			GameModeManager.instance.IsInteractionMode())
		{
			if (DataManager.GetInstanse().userData.level >= DataManager.GetInstanse().userData.configData.chestNotificationUnlockLevel)
			{
				chestButton.gameObject.SetActive(true);
				chestCountBg.gameObject.SetActive(true);
				if (count > 0)
				{
					chestCount.text = count.ToString();
				}
				else
				{
					chestCount.text = string.Empty;
				}
			}
			else
			{
				chestButton.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Counts unused pet cards, meaning cards with no pets made from them, and shows the dog button
	/// with that total. For example, card A with count 2 and no pets and card B with count 1 and
	/// one pet give 2. The button is hidden when the total is 0 or outside the user's own
	/// interaction view.
	/// </summary>
	public void SetUserCardsCount()
	{
		if (util.Global.currentViewMode == util.Global.ViewMode.viewModeUser && 
			GameModeManager.instance.IsInteractionMode())
		{
			UserData userData = DataManager.GetInstanse().userData;
			int unUsedCardsCount = 0;
			for (int i = 0; i < userData.userCardDataList.Count; i++)
			{
				if (DataManager.GetInstanse().GetDogsCountByCardID(userData.userCardDataList[i].id) == 0)
				{
					unUsedCardsCount += userData.userCardDataList[i].count;
				}
			}
			
			if (unUsedCardsCount> 0)
			{
				dogButton.gameObject.SetActive(true);
				dogCountBg.gameObject.SetActive(true);
				dogCount.text = unUsedCardsCount.ToString();
			}
			else
			{
				dogButton.gameObject.SetActive(false);
				dogCountBg.gameObject.SetActive(false);
			}
		}
		else
		{
			dogButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the ceiling, turns on the touch camera controller and tweens the camera to the top
	/// view at (0, 10, -4) looking down at 65 degrees.
	/// </summary>
	public void EnterTopViewMode()
	{
		this.HideCeiling();
		this.topViewController.enabled = true;
		this.SetCameraPosition (new Vector3 (0, 10f, -4f), new Vector3 (65, 0, 0));
	}

}
