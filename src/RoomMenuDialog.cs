/*
 * Drives the game scene's room panel. It switches between a small and a big layout, collects the
 * currency budget, upgrades the current cage and loads the wall and floor images. Awake wires
 * every button once. The upgrade button opens a confirm dialog whose OK runs UpgradeRoom, which
 * checks the next level's row again before spending coins. After an upgrade or a layout switch,
 * InitUpgradeButtonState recolors the upgrade button from the row for the cage's next level. In
 * friend view the owner-only controls are hidden, and the images come from the friend's cage at
 * the user's current cage index.
 */
using UnityEngine;
using manager;

/// <summary>
/// Derives from SemiDialog, so opening it hides any other open SemiDialog unless that one was shown
/// as stationary.
/// </summary>
public class RoomMenuDialog : SemiDialog
{

    public UISprite roomUbgradeBtnArrow;
    public GameObject roomBigContainer;
    public GameObject roomSmallContainer;
    public UIButton roomExpandButton;
    public UIButton roomCollapseButton;
    public UITexture roomFloorTexture;
    public UITexture roomWallTexture;
    public UILabel roomLVLabel;
    public UILabel roomLevelValLabel;

    public Transform menuBtnTransform;
    public UIButton roomCollectBtn;
    public UIButton roomCollectBtnBig;
    public UILabel collectVal;
    public UILabel collectValBig;

    public UILabel upgradeVal;
    public UIButton roomUbgradeBtn;

    public UISprite roomBgHeadBig;
	public GameObject roomLevelContainer;

    public UILabel friendName;
    public UISprite pencil;

    public UISprite roomShadowOverlap;

    /// <summary>
    /// Bird count of the current cage, read during UpgradeRoom and used only to fill the
    /// count-over-capacity label after the level changes.
    /// </summary>
    int birdCount;

    

    /// <summary>
    /// Names the container now visible: ShowRoomSmallContainer activates the big container and
    /// records big, and ShowRoomBigContainer activates the small one and records small.
    /// </summary>
    public RoomContainerMode curMode;

    public enum RoomContainerMode
    {
        small,
        big
    }

    public RoomMenuDialog()
    {

    }

    void Awake()
    {

        // The expand button calls ShowRoomSmallContainer, which activates the big container; the
        // collapse button calls ShowRoomBigContainer, which activates the small one.
        EventDelegate.Add(roomExpandButton.onClick, ShowRoomSmallContainer);

        EventDelegate.Add(roomCollapseButton.onClick, ShowRoomBigContainer);

        // roomShadowOverlap must carry a UIButton, or GetComponent returns null and this line
        // throws.
        EventDelegate.Add(roomShadowOverlap.GetComponent<UIButton>().onClick, CagesBtnClick);

        // The budget is read before ClaimBudget, so the money animation and the particle test use
        // the amount held at click time; particles and coin shine play only when that amount is
        // above zero.
        EventDelegate.Add(roomCollectBtn.onClick, () =>
        {
            ClaimSound();
            util.Util.AnimateMoney(CurrencyCollectorFactory.instance.GetCurrontBudget(), true, roomCollectBtn.transform);
            if (CurrencyCollectorFactory.instance.GetCurrontBudget() > 0)
            {
                manager.ParticlesManager.GetInstance().Create(manager.ParticlesManager.COIN_PARTICLES_2D, roomCollectBtn.transform.position);
                GameScene.instance.PlayCoinShine();
            }
            CurrencyCollectorFactory.instance.ClaimBudget();
        });

        // Same steps as the small collect button, anchored at the big button's transform.
        EventDelegate.Add(roomCollectBtnBig.onClick, () =>
        {
            ClaimSound();
            util.Util.AnimateMoney(CurrencyCollectorFactory.instance.GetCurrontBudget(), true, roomCollectBtnBig.transform);
            if (CurrencyCollectorFactory.instance.GetCurrontBudget() > 0)
            {
                manager.ParticlesManager.GetInstance().Create(manager.ParticlesManager.COIN_PARTICLES_2D, roomCollectBtnBig.transform.position);
                GameScene.instance.PlayCoinShine();
            }
            CurrencyCollectorFactory.instance.ClaimBudget();
        });

        EventDelegate.Add(roomUbgradeBtn.onClick, () =>
        {
            // Looks up the upgrade row for one level above the cage's current level, so a cage at
            // level 3 reads row 4; a null row makes the click do nothing, with no toast or dialog.
            CageUpgrade cageData = DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level + 1, DataManager.GetInstanse().GetUserCurCage().cageId);
            if (cageData != null)
            {
                // The player's level must reach the row's userLevel first; otherwise a toast built
                // from LEVEL_FOR_UPGRADE_CAGE shows the level needed.
                if (cageData.userLevel <= DataManager.GetInstanse().userData.level)
                {

                    if (cageData.levelUpgradeCoin <= DataManager.GetInstanse().userData.coin)
                    {
                        // The confirm dialog opens only when coins cover levelUpgradeCoin; its OK
                        // callback is UpgradeRoom and its cancel only hides the alert.
                        DialogManager.GetInstance().ShowAlertDialog(StringsConstants.UPGRADE_ROOM,
                            StringsConstants.ARE_YOU_SURE_YOU_WANT_TO_UPGRADE_UPGRADE_ROOM, StringsConstants.ok, StringsConstants.cancel, false,
                            new EventDelegate.Callback(UpgradeRoom), new EventDelegate.Callback(DialogManager.GetInstance().HideAlertDialog));
                    }
                    else
                    {
                        util.Util.ShowToastMassage(StringsConstants.OUT_OF_COINS, Color.white, util.UtilConstants.TOAST_TIME);
                    }
                }
                else
                {

                    util.Util.ShowToastMassage(string.Format(StringsConstants.LEVEL_FOR_UPGRADE_CAGE, cageData.userLevel), Color.white, util.UtilConstants.TOAST_TIME);

                }
            }
        });

        InitUpgradeButtonState();
    }

    //upgrade logic
    public void UpgradeRoom()
    {
        
        // Runs from the confirm dialog's OK and repeats the click's null, level and coin checks
        // against the state at that moment, before anything changes.
        int newLevel = DataManager.GetInstanse().GetUserCurCage().level + 1;
        CageUpgrade cageData = DataManager.GetInstanse().GetCageUpgradeData(newLevel, DataManager.GetInstanse().GetUserCurCage().cageId);
        if (cageData != null)
        {
            if (cageData.userLevel <= DataManager.GetInstanse().userData.level)
            {

                if (cageData.levelUpgradeCoin <= DataManager.GetInstanse().userData.coin)
                {
                    // The bird count is read before the level changes and kept in birdCount for
                    // the label below.
                    birdCount = DataManager.GetInstanse().GetUserCurCage().getCageBigBirdsCount(DataManager.GetInstanse().GetUserCurCage().index);
                    DataManager.GetInstanse().GetUserCurCage().level = newLevel;
                    // Goal 56 receives the new level as its third argument before goal 55 is
                    // handled.
                    GoalManager.getInstance().HandleGoal(56, 0, newLevel, string.Empty);
                    GoalManager.getInstance().HandleGoal(55);//upgrade cage
                    GoalManager.getInstance().SpendCoin(cageData.levelUpgradeCoin);
                    // Coins are removed through ACTION_ADD_COIN with a negated amount, so a cost
                    // of 500 passes -500.
                    ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_COIN, -cageData.levelUpgradeCoin);

                    AnalyticsManager.instance.LogEventUpgradeRoom(DataManager.GetInstanse().GetUserCurCage().index, cageData.levelUpgradeCoin,newLevel);

                    // Collector data and the scene's upgrade value are rebuilt after the new level
                    // is stored; the scene gets newLevel + 1, so moving to level 4 passes 5.
                    CurrencyCollectorFactory.instance.InitCageLevelData();
                    GameScene.instance.InitUpgradeValueByLevel(newLevel + 1);
                    // The label shows birds over the new level's petCount, so 6 birds with a
                    // petCount of 10 reads "6/10".
                    GameScene.instance.birdCountLabel.text = birdCount.ToString() + "/" + DataManager.GetInstanse().GetCageUpgradeData(newLevel, DataManager.GetInstanse().GetUserCurCage().cageId).petCount;
                    DialogManager.GetInstance().HideAlertDialog();
                    util.Util.ShowToastMassage(StringsConstants.SUCCESSFULLY_UPGRADED_ROOM, Color.white, util.UtilConstants.TOAST_TIME);
                    // Converts the world origin to screen space through the main camera, then into
                    // the UI camera's world space, to get the start point for the paw animation.
                    util.Util.AnimatePawImageToBirdCount(GameScene.instance, false, InputController.GetInstance().uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(Vector2.zero)));
                    // Recolors the button from the following level's row now that the cage has
                    // gone up one level.
                    InitUpgradeButtonState();
                }
                else
                {
                    util.Util.ShowToastMassage(StringsConstants.OUT_OF_COINS, Color.white, util.UtilConstants.TOAST_TIME);
                }
            }
            else
            {
                util.Util.ShowToastMassage(string.Format(StringsConstants.LEVEL_FOR_UPGRADE_CAGE, cageData.userLevel), Color.white, util.UtilConstants.TOAST_TIME);
            }
        }
    }

    public void InitUpgradeButtonState()
    {
        // Checks the row for the next level, so a cage at level 2 checks row 3; with no such row
        // the button keeps whatever sprites and alpha it already had.
        int level = DataManager.GetInstanse().GetUserCurCage().level + 1;
        CageUpgrade cageData = DataManager.GetInstanse().GetCageUpgradeData(level, DataManager.GetInstanse().GetUserCurCage().cageId);
        if (cageData != null)
        {
            // A player level at or above the row's userLevel gives the blue sprite at full alpha;
            // a lower level gives the disabled sprite, with arrow and cost label at half alpha.
            // The button is not disabled in either case, and the click handler decides what
            // happens.
            if (cageData.userLevel <= DataManager.GetInstanse().userData.level)
            {
                roomUbgradeBtn.normalSprite = "btn_blue";
                roomUbgradeBtn.pressedSprite = "btn_blue";
                roomUbgradeBtnArrow.alpha = 1f;
                upgradeVal.alpha = 1f;

            }
            else
            {
                roomUbgradeBtn.normalSprite = "btn_disabled";
                roomUbgradeBtn.pressedSprite = "btn_disabled";
                upgradeVal.alpha = 0.5f;
                roomUbgradeBtnArrow.alpha = 0.5f;
            }
        }
    }

    public void CagesBtnClick()
    {

        // Tapping the shadow overlay only asks the scene to rebuild its cage cells.
        GameScene.instance.InitCageCells();
    }

    public void InitCollectorValue(string labelValue)
    {

        // The same text goes to both the small and the big collect labels, so either layout shows
        // the current value.
        collectVal.text = labelValue;
        collectValBig.text = labelValue;

    }

    public void ClaimSound()
    {
        // The AudioSource is taken once from the main camera and cached in the inherited
        // clickSoundSource field; later calls reuse it.
        if(clickSoundSource == null)
        {
            clickSoundSource = Camera.main.GetComponent<AudioSource>();
        }
        manager.SoundManager.getInstance().playSound(manager.SoundManager.COIN_CLAIM, clickSoundSource, false);
    }

    public override void Show(bool isStationary)
    {
        // Adds nothing to SemiDialog.Show and passes isStationary through unchanged.
        base.Show(isStationary);

    }

    public void ShowFriendsModeView()
    {

        // Hides the owner-only controls for a friend's room: big collect, upgrade, collapse, the
        // big header, the level container and the pencil. The small collect and expand buttons are
        // left as they are.
        roomCollectBtnBig.gameObject.SetActive(false);
        roomUbgradeBtn.gameObject.SetActive(false);
        roomCollapseButton.gameObject.SetActive(false);

        roomBgHeadBig.gameObject.SetActive(false);
        roomLevelContainer.SetActive(false);
        pencil.gameObject.SetActive(false);
    }

    public void HideFriendsModeView()
    {

        // Restores those controls, then switches to the small container through
        // ShowRoomBigContainer, which also refreshes the upgrade button.
        roomCollectBtnBig.gameObject.SetActive(true);
        roomUbgradeBtn.gameObject.SetActive(true);
        roomCollapseButton.gameObject.SetActive(true);

        roomBgHeadBig.gameObject.SetActive(true);
        roomLevelContainer.SetActive(true);
        pencil.gameObject.SetActive(true);
        ShowRoomBigContainer();
    }

    public void ShowRoomBigContainer()
    {
        // Activates the small container and records the small mode; the big container's
        // TweenPosition is re-enabled while that container is now inactive.
        curMode = RoomContainerMode.small;
        roomSmallContainer.SetActive(true);
        roomBigContainer.SetActive(false);
        roomBigContainer.GetComponent<TweenPosition>().enabled = true;

        InitUpgradeButtonState();
    }

    public void ShowRoomSmallContainer()
    {
        // Activates the big container and records the big mode; disabling the TweenPosition and
        // resetting it leaves the container at the tween's start state.
        curMode = RoomContainerMode.big;
        roomSmallContainer.SetActive(false);
        roomBigContainer.SetActive(true);
        roomBigContainer.GetComponent<TweenPosition>().enabled = false;
        roomBigContainer.GetComponent<TweenPosition>().ResetToBeginning();
        InitUpgradeButtonState();
    }

    public void InitTextures()
    {

        // Only forwards to SetRoomImage.
        SetRoomImage();

    }

    public void SetRoomImage()
    {
        // Both names start empty and stay empty when the cage's themeDataList is null, and in that
        // case no image is requested.
        string wallURL = string.Empty;
        string flourURL = string.Empty;
        // Own view reads the current cage; friend view reads the friend's cage at the index of the
        // user's own cage data, so the friend's Cages must hold that index.
        if(util.Global.currentViewMode != util.Global.ViewMode.viewModeFriend)
        {
            if(DataManager.GetInstanse().GetUserCurCage().themeDataList != null)
            {
                // Each file name is the theme id plus ".png", so a wall theme id of 7 gives
                // "7.png", which is appended to CAGES_BACKGROUNDS_URL for the download.
                wallURL = DataManager.GetInstanse().GetUserCurCage().themeDataList["wall"].themeId + ".png";
                flourURL = DataManager.GetInstanse().GetUserCurCage().themeDataList["floor"].themeId + ".png";
            }
            
        }
        else
        {
            int index = DataManager.GetInstanse().userData.cageData.index;
            if(DataManager.GetInstanse().userData.currentFriend.Cages[index].themeDataList != null)
            {
                wallURL = DataManager.GetInstanse().userData.currentFriend.Cages[index].themeDataList["wall"].themeId + ".png";
                flourURL = DataManager.GetInstanse().userData.currentFriend.Cages[index].themeDataList["floor"].themeId + ".png";
            }
        }

        // Both loads start only when both names are set; each has its own completion callback, and
        // neither depends on the other finishing first.
        if (!wallURL.Equals(string.Empty) && !flourURL.Equals(string.Empty))
        {
            manager.AssetManager.GetInstance().LoadImage(util.UtilConstants.CAGES_BACKGROUNDS_URL + wallURL, util.UtilConstants.CAGES_BACKGROUND_PATH, ImgDownloadCompleteWall);
            manager.AssetManager.GetInstance().LoadImage(util.UtilConstants.CAGES_BACKGROUNDS_URL + flourURL, util.UtilConstants.CAGES_BACKGROUND_PATH, ImgDownloadCompleteFloor);
        }
    }
    

    public void ImgDownloadCompleteWall(string path)
    {
        // Unity's overloaded null check is true once the component has been destroyed, so a
        // download that finishes after the dialog is gone is ignored.
        if (this == null)
        {
            return;
        }
        // If no wall texture is assigned, falls back to a UITexture on this GameObject; the floor
        // callback uses the same fallback.
        if (roomWallTexture == null)
        {
            roomWallTexture = GetComponent<UITexture>();
            if (roomWallTexture == null)
            {
                return;
            }
        }
        // Reads the loaded texture from DataLoader's textures by the path the loader passed back.
        roomWallTexture.mainTexture = loader.DataLoader.getInstance().textures[path];
    }

    public void ImgDownloadCompleteFloor(string path)
    {
        if (this == null)
        {
            return;
        }
        // Same steps as the wall callback, applied to the floor texture.
        if (roomFloorTexture == null)
        {
            roomFloorTexture = GetComponent<UITexture>();
            if (roomFloorTexture == null)
            {
                return;
            }
        }
        roomFloorTexture.mainTexture = loader.DataLoader.getInstance().textures[path];
    }
    void Start()
    {
    }

    
    void Update()
    {

    }
}
