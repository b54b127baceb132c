/*
 * Shows the breeding nest panel, with a breed-house side for the two parent dogs and a nursery
 * side for the basket bird. Show resets labels, re-reads breedingNest from QuestsBreedManager and
 * calls drawBreedingNestStatusContainers. That method hides all six containers, then picks an
 * empty, timed or claimable view for each side from nestState. Timed views derive progress bars
 * and feather speed-up prices from remaining seconds. Images are requested through AssetManager
 * and applied in a download callback. Claiming or speeding up the basket first checks the current
 * cage's capacity, and a speed-up requested before the basket bird's resources are ready is
 * retried from Update.
 */
using data;
using loader;
using manager;
using UnityEngine;
using util;

public class NestControlProperties : SemiDialog
{

    public UIButton breedBtn;
    public UIButton basketBtn;
    public UIButton claimBreedBtn;
    public UIButton claimBasketBtn;
    public UIButton speedUpBreedBtn;
    public UIButton speedUpBasketBtn;

    public UILabel breedLabel;
    public UILabel breedSpeedUpLabel;
    public UILabel breedFreeSpeedUpLabel;
    public UILabel breedSpeedUpPriceLabel;
    public UILabel basketSpeedUpLabel;
    public UILabel basketFreeSpeedUpLabel;
    public UILabel basketSpeedUpPriceLabel;

    public UISlider breedProgressBar;
    public UISlider basketProgressBar;
    public UILabel breedProgressTimerLabel;
    public UILabel basketProgressTimerLabel;

    public GameObject dogsBreedEqualContainer;
    public UITexture firstBreedDogTexture;
    public UITexture secondBreedDogTexture;
    public UISprite questionIcon;
    public UISprite SucceseedDogTexture;
    public UITexture inProgressDogTexture;
    public UILabel breedSuccessed;

    public GameObject basketProgressContainer;
    public GameObject basketReadyContainer;
    public UITexture basketBirdTexture;
    public UISprite diamondIcon;
    public UISprite diamondIconBasket;

    public GameObject NextBreedStoryContainer;

    public GameObject EmptyNestContainer;
    public GameObject EmptyBasketContainer;

    public GameObject FullNestContainerWithTimer;
    public GameObject FullNestClaimableContainer;
    public GameObject FullBasketContainerWithTimer;
    public GameObject FullBasketClaimableContainer;
    public UITexture claimableFirstDog;
    public UITexture claimableSecondDog;
    /// <summary>
    /// Cached in Awake and re-read on every Show, so the panel draws whatever nest the manager
    /// holds at that moment.
    /// </summary>
    private Nest breedingNest;

    public UILabel breedHouseLabel, nurseryLabel, breedBtnLabel, successedLabel;
    public UILabel moveToNurseryLabel, emptyBreedRoomLabel, emptyNestLabel;
    public UILabel emptyNursery, inProgressLabel, readyLabel;
    public UILabel placeLabel, nextBreedStoryLabel;

    /// <summary>
    /// Set when a basket speed-up was requested before its resources were ready; Update retries it
    /// until it completes, the room is found full or feathers are short.
    /// </summary>
    private bool mustSpeedUp = false;

    void Awake()
    {
        breedingNest = QuestsBreedManager.GetInstance().nest;
        AssetManager.GetInstance().ClearDownloadDataList();
    }

    void Start()
    {
        breedBtn.onClick.Add(new EventDelegate(BreedBtnClick));
        basketBtn.onClick.Add(new EventDelegate(BasketBtnClick));
        claimBreedBtn.onClick.Add(new EventDelegate(ClaimBreedClick));
        claimBasketBtn.onClick.Add(new EventDelegate(ClaimBasketClick));
        speedUpBreedBtn.onClick.Add(new EventDelegate(SpeedUpBreedClick));
        speedUpBasketBtn.onClick.Add(new EventDelegate(SpeedUpBasketClick));
    }

    /// <summary>
    /// Once resourcesForBasketParrot becomes true while a request is pending, the deferred speed-up
    /// runs. Every path through SpeedUpBasket clears mustSpeedUp, so the speed-up fires only once.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (mustSpeedUp && breedingNest.resourcesForBasketParrot)
        {
            SpeedUpBasket();
        }
    }

    public void Show()
    {
        // base.Show is skipped when the panel is already open, so Show can be called again just to
        // redraw it.
        if (!IsOpen)
        {
            base.Show(false);
        }

        breedHouseLabel.text = StringsConstants.BREED_HOUSE;
        nurseryLabel.text = StringsConstants.NURSERY;
        breedLabel.text = StringsConstants.BREED;
        successedLabel.text = StringsConstants.SUCCESSED;
        moveToNurseryLabel.text = StringsConstants.MOVE_TO_NURSERY;
        emptyBreedRoomLabel.text = StringsConstants.BREED_ROOM_IS_EMPTY;
        emptyNestLabel.text = StringsConstants.NEST_EMPTY;
        emptyNursery.text = StringsConstants.EMPTY_NURSERY;
        inProgressLabel.text = StringsConstants.IN_PROGRESS;
        readyLabel.text = StringsConstants.READY;
        placeLabel.text = StringsConstants.PLACE;
        breedFreeSpeedUpLabel.text = StringsConstants.FREE_SPEED_UP;
        basketFreeSpeedUpLabel.text = StringsConstants.FREE_SPEED_UP;
        basketSpeedUpLabel.text = StringsConstants.SPPEDUP;
        breedSpeedUpLabel.text = StringsConstants.SPPEDUP;

        breedingNest = QuestsBreedManager.GetInstance().nest;
        drawBreedingNestStatusContainers();
    }

    /// <summary>
    /// Each state maps to one view per side; for example, FULL_BASKET gives an empty nest and a
    /// full basket. A nestState matching none of the four constants leaves every container hidden
    /// after the reset.
    /// </summary>
    public void drawBreedingNestStatusContainers()
    {
        ResetAllContainers();

        if (breedingNest.nestState == Nest.FREE_NEST)
        {
            DrawEmptyBasket();
            DrawEmptyNest();
        }
        else if (breedingNest.nestState == Nest.FULL_NEST)
        {
            DrawFullNest();
            DrawEmptyBasket();
        }
        else if (breedingNest.nestState == Nest.FULL_BASKET)
        {
            DrawEmptyNest();
            DrawFullBasket();
        }
        else if (breedingNest.nestState == Nest.FULL_NEST_BASKET)
        {
            DrawFullNest();
            DrawFullBasket();
        }

    }

    /// <summary>
    /// The child gene id comes from both parents' gene ids, so both dog datas must be set.
    /// int.Parse throws on a non-numeric result. The sprite name is "gene_" plus the number; for
    /// example, 3 gives gene_3.
    /// </summary>
    public void InitGeneIcon()
    {
        int dogsGeneIdInt = int.Parse(Util.GetChildGeneIdByParentsGenes(
            breedingNest.firstDogData.geneId, breedingNest.secondDogData.geneId));

        questionIcon.spriteName = "gene_" + dogsGeneIdInt;
    }

    /// <summary>
    /// Same derivation as InitGeneIcon, written to the claimable view's sprite instead of the timed
    /// view's icon.
    /// </summary>
    public void InitSucceedDogIcon()
    {
        int dogsGeneIdInt = int.Parse(Util.GetChildGeneIdByParentsGenes(
            breedingNest.firstDogData.geneId, breedingNest.secondDogData.geneId));

        SucceseedDogTexture.spriteName = "gene_" + dogsGeneIdInt;
    }

    public void ResetAllContainers()
    {
        HideEmptyNest();
        HideEmptyBasket();

        HideFullNestWithTimer();
        HideFullNestClaimable();
        HideFullBasketWithTimer();
        HideFullBasketClaimable();
    }

    public void DrawEmptyBasket()
    {
        EmptyBasketContainer.SetActive(true);
    }

    public void HideEmptyBasket()
    {
        EmptyBasketContainer.SetActive(false);
    }


    /// <summary>
    /// The timer is reset to zero, then overwritten by each nest whose cool-down is still positive,
    /// so the last such entry in enumeration order wins. With no positive cool-down, the countdown
    /// stays hidden and the breed button stays visible.
    /// </summary>
    public void DrawEmptyNest()
    {
        EmptyNestContainer.SetActive(true);
        breedLabel.text = StringsConstants.NEST_IS_EMPTY;

        SetNextBreedTimerLabel(0);
        foreach (var item in QuestsBreedManager.GetInstance().nestsDatas)
        {
            if (item.Value.remainingCoolDownTime > 0)
            {
                SetNextBreedTimerLabel((long)item.Value.remainingCoolDownTime);
            }
        }

        DrawBreedBtnState();
    }

    public void HideEmptyNest()
    {
        EmptyNestContainer.SetActive(false);
    }

    /// <summary>
    /// Changes only the look: the sprites and label alpha (1.0 or 0.5) show whether the player's
    /// level reaches breedUnlockLevel. The click stays wired, and BreedBtnClick repeats the same
    /// level check.
    /// </summary>
    public void DrawBreedBtnState()
    {
        int breedUnlockLevel = DataManager.GetInstanse().userData.configData.breedUnlockLevel;

        if(DataManager.GetInstanse().userData.level >= breedUnlockLevel)
        {
            breedBtn.normalSprite = "btn_pink";
            breedBtn.pressedSprite = "btn_pink";
            breedBtnLabel.alpha = 1.0f;
        }
        else
        {
            breedBtn.normalSprite = "btn_disabled";
            breedBtn.pressedSprite = "btn_disabled";
            breedBtnLabel.alpha = 0.5f;
        }
    }

    /// <summary>
    /// The breed button is hidden while the countdown shows; HideNextBreedStoryContainer brings it
    /// back.
    /// </summary>
    public void ShowNextBreedStoryContainer(long value)
    {
        NextBreedStoryContainer.SetActive(true);
        nextBreedStoryLabel.text = StringsConstants.NEXT_STORY_IN_TEXT +  Util.convertTimeInSecondsToString(value);
        breedBtn.gameObject.SetActive(false);
    }

    public void HideNextBreedStoryContainer()
    {
        NextBreedStoryContainer.SetActive(false);
        breedBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// A value of zero or less means no cool-down, so the countdown hides and the breed label
    /// returns.
    /// </summary>
    public void SetNextBreedTimerLabel(long value)
    {
        if (value > 0)
        {
            ShowNextBreedStoryContainer(value);
            breedLabel.gameObject.SetActive(false);
        }
        else
        {
            HideNextBreedStoryContainer();
            breedLabel.gameObject.SetActive(true);
        }
    }
      

    public void DrawFullNestWithTimer()
    {
        FullNestContainerWithTimer.SetActive(true);
        LoadImage(breedingNest.firstDogData, firstBreedDogTexture);
        LoadImage(breedingNest.secondDogData, secondBreedDogTexture);
        breedProgressTimerLabel.text = Util.convertTimeInSecondsToString(breedingNest.firstDogData.breedTime);
        // Progress is 1 minus the first dog's remaining breedTime over the sum of both parents'
        // breedPeriods. For example, 300 left of 600 + 600 gives 1 - 300/1200 = 0.75. The float
        // cast keeps the division from truncating.
        breedProgressBar.value = 1f - (float)breedingNest.firstDogData.breedTime/(breedingNest.firstDogData.breedPeriod + breedingNest.secondDogData.breedPeriod);
        int speedUpPrice = Util.CalculateSpeedUpFeatherBasedOnRemainingTime(breedingNest.firstDogData.breedTime);

        // A price of zero or less shows the free speed-up label in place of the priced one.
        if (speedUpPrice > 0)
        {
            breedSpeedUpLabel.gameObject.SetActive(true);
            breedFreeSpeedUpLabel.gameObject.SetActive(false);
            breedSpeedUpPriceLabel.text = speedUpPrice.ToString();
        }
        else
        {
            breedSpeedUpLabel.gameObject.SetActive(false);
            breedFreeSpeedUpLabel.gameObject.SetActive(true);
        }

        InitGeneIcon();
    }

    public void HideFullNestWithTimer()
    {
        FullNestContainerWithTimer.SetActive(false);
    }

    public void DrawFullNestClaimable()
    {
        FullNestClaimableContainer.SetActive(true);
        LoadImage(breedingNest.firstDogData, claimableFirstDog);
        LoadImage(breedingNest.secondDogData, claimableSecondDog);
        InitSucceedDogIcon();
    }

    public void HideFullNestClaimable()
    {
        FullNestClaimableContainer.SetActive(false);
    }


    public void DrawFullBasketWithTimer()
    {
        FullBasketContainerWithTimer.SetActive(true);

        // For example, 120 seconds left of a 480-second eggPeriod gives 1 - 120/480 = 0.75.
        basketProgressBar.value = 1f - (float)breedingNest.basketParrot.ageChangeTimeSeconds / breedingNest.basketParrot.eggPeriod;
        basketProgressTimerLabel.text = Util.convertTimeInSecondsToString(breedingNest.basketParrot.ageChangeTimeSeconds);

        int speedUpPrice = Util.CalculateSpeedUpFeatherBasedOnRemainingTime(breedingNest.basketParrot.ageChangeTimeSeconds);

        if (speedUpPrice > 0)
        {
            basketSpeedUpPriceLabel.text = speedUpPrice.ToString();
            basketSpeedUpLabel.gameObject.SetActive(true);
            basketFreeSpeedUpLabel.gameObject.SetActive(false);
        }
        else
        {
            basketSpeedUpLabel.gameObject.SetActive(false);
            basketFreeSpeedUpLabel.gameObject.SetActive(true);
        }

        LoadImage(breedingNest.basketParrot, inProgressDogTexture);
    }

    public void HideFullBasketWithTimer()
    {
        FullBasketContainerWithTimer.SetActive(false);
    }

    public void DrawFullBasketClaimable()
    {
        FullBasketClaimableContainer.SetActive(true);
        LoadImage(breedingNest.basketParrot, basketBirdTexture);
    }

    public void HideFullBasketClaimable()
    {
        FullBasketClaimableContainer.SetActive(false);
    }

    /// <summary>
    /// Any positive breedTime means breeding is still running. Zero or less means the pair is ready
    /// to claim.
    /// </summary>
    public void DrawFullNest()
    {
        if(breedingNest.firstDogData.breedTime > 0)
        {
            DrawFullNestWithTimer();
        }
        else
        {
            DrawFullNestClaimable();
        }
    }

    public void DrawFullBasket()
    {
        // Any positive ageChangeTimeSeconds keeps the timed view. Zero or less makes the basket
        // bird claimable.
        if (breedingNest.basketParrot.ageChangeTimeSeconds > 0)
        {
            DrawFullBasketWithTimer();
        }
        else
        {
            DrawFullBasketClaimable();
        }
    }

    /// <summary>
    /// The panel hides before either branch. Below the unlock level, the player sees only a toast
    /// naming the required level. The quest dialog's tabs are set only if GameScene holds that
    /// dialog.
    /// </summary>
    public void BreedBtnClick()
    {
        Hide();
        int breedUnlockLevel = DataManager.GetInstanse().userData.configData.breedUnlockLevel;

        if(DataManager.GetInstanse().userData.level >= breedUnlockLevel)
        {
            DialogManager.GetInstance().ShowQuestsStoryDialog(false);

            if (GameScene.instance.questStoryDialog != null)
            {
                GameScene.instance.questStoryDialog.CheckBreedTab();
                GameScene.instance.questStoryDialog.InitBreedTab();
            }
        }
        else
        {
            Util.ShowToastMassage(string.Format(StringsConstants.UNLOCKS_AT_LEVEL, breedUnlockLevel), Color.white, UtilConstants.TOAST_TIME);
        }
    }

    /// <summary>
    /// Only shows a toast; the panel's state is not changed.
    /// </summary>
    public void BasketBtnClick()
    {
        Util.ShowToastMassage(StringsConstants.FREE_NEST_PANEL_EMPTY, Color.white, UtilConstants.TOAST_TIME);
    }

    public void ClaimBreedClick()
    {
        QuestsBreedManager.GetInstance().ClaimBreed();
    }

    /// <summary>
    /// Capacity is the petCount of the upgrade data for the current cage's level and cage id. When
    /// the big-bird count reaches it, RoomIsFull runs instead of the claim. For example, 4 birds in
    /// a cage of capacity 4 block the claim.
    /// </summary>
    public void ClaimBasketClick()
    {
        int cagePetsCount    = DataManager.GetInstanse().GetUserCurCage().getCageBigBirdsCount (DataManager.GetInstanse().GetUserCurCage().index);
        int cageMaxPetsCount = DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level, DataManager.GetInstanse().GetUserCurCage().cageId).petCount;

        if (cagePetsCount >= cageMaxPetsCount)
        {
            RoomIsFull();
        }
        else 
        {
            AnalyticsManager.instance.LogEventCreatureNurture(breedingNest.basketParrot, DataManager.GetInstanse().GetUserCurCage().index);
            breedingNest.ClaimBusket();
        }
    }

    public void SpeedUpBreedClick()
    {
        QuestsBreedManager.GetInstance().SpeedUpBreedClick();
    }

    /// <summary>
    /// Taps while a request is pending are ignored. If the basket bird's resources are not ready,
    /// the loading screen covers the wait and Update finishes the speed-up later.
    /// </summary>
    public void SpeedUpBasketClick()
    {
        if (!mustSpeedUp)
        {
            if (breedingNest.resourcesForBasketParrot)
            {
                SpeedUpBasket();
            }
            else
            {
                DialogManager.GetInstance().ShowLoadingScreen();
                mustSpeedUp = true;
            }
        }
    }

    /// <summary>
    /// The loading screen is hidden first because this runs both directly and from Update after
    /// SpeedUpBasketClick raised it. Then the capacity check is repeated and the feather price
    /// computed from the remaining seconds. If the player has enough feathers, the event is logged,
    /// ACTION_BASKET_CLAIM is performed with the price, and the basket is sped up.
    /// </summary>
    private void SpeedUpBasket()
    {
        DialogManager.GetInstance().HideLoadingScreen();

        int cagePetsCount    = DataManager.GetInstanse().GetUserCurCage().getCageBigBirdsCount (DataManager.GetInstanse().GetUserCurCage().index);
        int cageMaxPetsCount = DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level, DataManager.GetInstanse().GetUserCurCage().cageId).petCount;

        if (cagePetsCount >= cageMaxPetsCount)
        {
            RoomIsFull();

            mustSpeedUp = false;
        }
        else
        {
            int speedUpPrice = Util.CalculateSpeedUpFeatherBasedOnRemainingTime(breedingNest.basketParrot.ageChangeTimeSeconds);

            // When feathers are short, the pending request is cleared and the buy dialog is shown;
            // the player can tap speed-up again once the balance covers the price.
            if (DataManager.GetInstanse().userData.feather >= speedUpPrice)
            {
                AnalyticsManager.instance.LogSpeedUpEvent(AnalyticsManager.EVENT_NURSERY_SPEED_UP,
                    speedUpPrice, breedingNest.basketParrot.ageChangeTimeSeconds);
                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_BASKET_CLAIM, speedUpPrice, false);
                breedingNest.SpeedUpBusket();
                mustSpeedUp = false;
            }
            else
            {
                mustSpeedUp = false;
                DialogManager.GetInstance().ShowBuyFeatherDialog();
            }
        }
    }

    /// <summary>
    /// With more than one cage, alerts are hidden and the cage switch dialog opens with the basket
    /// bird passed in. This panel closes unless the game is in close-up view. With a single cage, a
    /// toast reports the cage's pet limit instead.
    /// </summary>
    public void RoomIsFull()
    {
        if (DataManager.GetInstanse().userData.cages.Count > 1)
        {
            DialogManager.GetInstance().HideAlertDialog();

            if (!GameModeManager.instance.IsCloseUpView())
            {
                Hide();
            }

            GameScene.instance.cagesSwitchDialogScript.Show();
            GameScene.instance.cagesSwitchDialogScript.InitSwitchCageView(DataManager.GetInstanse().userData.cages,
                DataManager.GetInstanse().GetUserCurCage().index,
                breedingNest.basketParrot, DataManager.GetInstanse().userData.configData.cageLevelsList.Count,
                false,false,true);
        }
        else
        {
            Util.ShowToastMassage( string.Format (StringsConstants.breedCountLilitMore, DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level, DataManager.GetInstanse().GetUserCurCage().cageId).petCount), Color.white, UtilConstants.TOAST_TIME);
        }
    }
       

    #region images
    /// <summary>
    /// A null bird is skipped, leaving the texture unchanged. Otherwise, the small-bird directory
    /// is created if missing and birdId + ".png" is requested. The target texture is passed as the
    /// callback parameter, so ImgDownloadComplete knows which widget to fill.
    /// </summary>
    private void LoadImage(BirdData birdData, UITexture targetTexture)
    {
        if (birdData != null)
        {
            string birdId = birdData.birdId;

            try
            {
                if (!System.IO.Directory.Exists(UtilConstants.SHOP_BIRD_SMALL_PATH))
                {
                    System.IO.Directory.CreateDirectory(UtilConstants.SHOP_BIRD_SMALL_PATH);
                }

                AssetManager.GetInstance().DownloadParam(UtilConstants.SHOP_BIRDS_SMALL_URL + birdId + ".png",
                    UtilConstants.SHOP_BIRD_SMALL_PATH, false, ImgDownloadComplete, targetTexture);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.StackTrace);
                throw e;
            }
        }
    }

    /// <summary>
    /// Does nothing for a null parameter or one that is not a UITexture. Otherwise, it sets the
    /// texture loaded by DataLoader under the downloaded path.
    /// </summary>
    public void ImgDownloadComplete(string path, System.Object param)
    {
        if (param == null)
            return;

        if (!(param is UITexture))
            return;

        (param as UITexture).mainTexture = DataLoader.getInstance().textures[path];
    }

    #endregion

    /// <summary>
    /// Returns true when any world hit carries a Nest component. Hits without a transform are
    /// skipped, and UI hits are not consulted.
    /// </summary>
    public override bool CheckTouch(Vector2 touchPosition, RaycastHit[] worldHits, RaycastHit[] uiHits)
    {
        for (int i = 0; i < worldHits.Length; i++)
        {
            if(worldHits[i].transform != null && worldHits[i].transform.GetComponent<Nest>() != null)
            {
                return true;
            }
        }
        return false;
    }

 }
