/*
 * Drives one row of a bird list by binding a DogAI's BirdData to labels, a screenshot texture and
 * a sex badge. It then switches between an adult panel (sell, move, breed timer) and a young panel
 * (grow timer, hatch button). Util.CalculateSpeedUpFeatherBasedOnRemainingTime prices speed-ups in
 * feathers from the remaining seconds. The paid path checks the user's feathers, while the
 * rewarded-ad path passes a cost of zero. Both paths end in Hatch or InstantBreed, which record an
 * action and sync the cage on the main thread. Selling sends a server request whose success
 * callback removes the bird from the scene and the list.
 */
using data;
using Firebase.Analytics;
using manager;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using util;

public class BirdListItem : MonoBehaviour
{
    public UITexture birdTexture;
    public UILabel name;
    public UIButton editName;
    /// <summary>
    /// Holds the same object as birdController.dogData once InitBirdListItem runs, and methods
    /// below read the two interchangeably.
    /// </summary>
    public BirdData birdData;

    public GameObject adultBirdContainer;
    public GameObject teenBirdContainer;
    public UIButton adultSellBtn;
    public UIButton adultMoveBtn;
    public UIButton teenSellBtn;
    public UIButton teenMoveBtn;
    public UIButton teenSpeedUpBtn;
    public UIButton videoSpeedUp;

    public UILabel sellExpValue;
    public UILabel sellPrice;
    public UILabel sellSecondExpValue;
    public UILabel sellSecondPrice;
    public UISprite sexBg;

    public UILabel breedFreeSpeedUpLabel;
    public UILabel breedSpeedUpLabel;
    public UILabel breedSpeedUpPriceLabel;

    public UIButton hatchBtn;
    public UILabel instantGrowLabel;
    public UILabel instantGrowFreeLabel;
    public UILabel instantGrowPriceLabel;
    public UILabel timerLabel;
    public UILabel adultLabel;

    public static readonly string MALE_SPRITE = "boy";
    public static readonly string FEMALE_SPRITE = "girl";

    public DogAI birdController;
    private bool isFemale;
    private bool isAdult;
    private GameScene gameScene;
    /// <summary>
    /// These two values form the inclusive feather-cost range in which the free video speed-up is
    /// offered; see SetVideoButtonMode.
    /// </summary>
    private int minSeastarSum = 1;
    private int maxSeastarSum = 3;

    /// <summary>
    /// This is the scale factor for young birds, and ResetTexture divides the model's scale by it
    /// on adulthood, so a scale of 0.7 becomes 1.0.
    /// </summary>
    private static readonly float teenageCoef = 0.7f;

    // Use this for initialization
    void Start()
    {
        // InstantBreed, Hatch and the sell callbacks use this cached scene, so Start must have run
        // before they are called.
        gameScene = GameScene.instance;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Must be called before any other method here, because they all read the birdController and
    /// birdData assigned at its start.
    /// </summary>
    public void InitBirdListItem(DogAI birdController)
    {
        this.birdData = birdController.dogData;
        this.birdController = birdController;
        name.text = birdData.name;
        // The first labels carry an EXP suffix, while the second pair shows the same values as
        // bare numbers.
        sellExpValue.text = birdData.sellExp + " EXP";
        sellPrice.text = birdData.sellPriceCoins + "";
        sellSecondExpValue.text = birdData.sellExp + "";
        sellSecondPrice.text = birdData.sellPriceCoins + "";
        if (birdData.gender == BirdData.female) 
        {
            isFemale = true;
        }
        if (birdData.age == BirdData.adult)
        {
            isAdult = true;
        }
        videoSpeedUp.gameObject.SetActive(false);
        // SetMode has to run after birdController is assigned, because it reads its dogData to
        // price the grow speed-up.
        SetMode(birdData);

        if (isAdult)
        {
            adultBirdContainer.SetActive(true);
            teenBirdContainer.SetActive(false);
        }
        else
        {
            // Only young birds get the grow countdown and the hatch button styling.
            UpdateGrow();
            adultBirdContainer.SetActive(false);
            teenBirdContainer.SetActive(true);
        }

        // Eggs keep their default texture. Other birds use a saved screenshot named after
        // userBirdId if one exists, e.g. ScreenShot/42.png under persistentDataPath for bird 42.
        if (birdData.age != BirdData.egg)
        {
            string filePath = Application.persistentDataPath + "/ScreenShot";
            string target = string.Format("{0}/{1}.png", filePath, birdData.userBirdId);
            if (File.Exists(target))
            {
                // Loads the file into the DataLoader texture cache only when it is missing, so
                // later lookups for the same path reuse the cached texture.
                if (!loader.DataLoader.getInstance().textures.ContainsKey(target))
                {
                    loader.DataLoader.getInstance().LoadTexture(target);
                }
                this.birdTexture.mainTexture = loader.DataLoader.getInstance().textures[target];
            }
        }

        SetTimer();
        // The button is hidden even if SetTimer just showed it. The next UpdateTimer call with
        // breed time left shows it again.
        teenSpeedUpBtn.gameObject.SetActive (false);
        // Handlers are cleared before adding so that re-initialising this item does not stack
        // click callbacks. The feather cost is computed at click time from the current
        // breedRestTime.
        teenSpeedUpBtn.onClick.Clear();
        EventDelegate.Add(teenSpeedUpBtn.onClick, () => CanBreed(Util.CalculateSpeedUpFeatherBasedOnRemainingTime(birdController.dogData.breedRestTime)));
        SetSex(birdController);

        hatchBtn.onClick.Clear();
        EventDelegate.Add(hatchBtn.onClick, () => InstantGrow());

        EventDelegate.Add(videoSpeedUp.onClick, () => ShowVideo());
    }

    /// <summary>
    /// Switches the row to the adult panel when a bird grows up, refreshes the mode and undoes the
    /// teenage shrink of the model.
    /// </summary>
    public void ChangeAge(BirdData birdData)
    {
        isAdult = true;
        adultBirdContainer.SetActive(true);
        teenBirdContainer.SetActive(false);
        SetMode(birdData);
        ResetTexture();
    }

    public void ResetTexture()
    {
        if (this.birdTexture.transform.childCount > 0)
        {
            // Only the first child is rescaled, by dividing its scale by teenageCoef.
            this.birdTexture.transform.GetChild(0).localScale = this.birdTexture.transform.GetChild(0).localScale/teenageCoef;
        }
    }

    private void SetSex(DogAI birdController)
    {
        if (birdController.dogData.gender == BirdData.male)
        {
            sexBg.spriteName = MALE_SPRITE;
        }
        else
        {
            sexBg.spriteName = FEMALE_SPRITE;
        }
    }

    /// <summary>
    /// With enough feathers, this paid breed speed-up hides the breed controls and breeds at once.
    /// Otherwise it shows a toast when payments are disabled, or opens the feather purchase dialog.
    /// A cost of 0 passes the check whenever the balance is zero or more.
    /// </summary>
    public void CanBreed(int instantGrowFeather)
    {
        if (DataManager.GetInstanse().userData.feather >= instantGrowFeather)
        {
            teenSpeedUpBtn.gameObject.SetActive(false);
            videoSpeedUp.gameObject.SetActive(false);
            timerLabel.gameObject.SetActive (false);
            InstantBreed(instantGrowFeather);
        }
        else if(DataManager.GetInstanse().userData.configData.disablePayment)
        {
            Util.ShowToastMassage(StringsConstants.HAVE_NOT_MONEY, Color.white, UtilConstants.TOAST_TIME);
        }
        else
        {
            DialogManager.GetInstance().ShowBuyFeatherDialog();
        }
    }

    /// <summary>
    /// After the ad finishes, young birds hatch or grow and adults have their breed timer cleared.
    /// Each case costs zero feathers and sets byVideo, so the paid feather tallies stay unchanged.
    /// </summary>
    public void ShowVideo()
    {
        if(AdvertManager.GetInstance().AdExists())
        {
            AdvertManager.GetInstance().ShowAd(()=>
                {
                    int precession = isAdult ? Util.CalculateSpeedUpFeatherBasedOnRemainingTime(birdController.dogData.breedRestTime) : Util.CalculateSpeedUpFeatherBasedOnRemainingTime(birdController.dogData.ageChangeTimeSeconds);
                    videoSpeedUp.gameObject.SetActive (false);
                    if(birdData.age!= BirdData.adult)
                    {
                        hatchBtn.gameObject.SetActive (false);
                        adultLabel.gameObject.SetActive (false);
                        if(birdData.age == BirdData.egg)
                        {
                            // Eggs hatch with isTeenage set to false, while other young birds grow
                            // instantly.
                            Hatch(0, false, true);
                        }
                        else
                        {
                            Hatch(0, true, true);
                        }
                    }
                    else
                    {
                        teenSpeedUpBtn.gameObject.SetActive (false);
                        timerLabel.gameObject.SetActive (false);
                        InstantBreed(0, true);
                    }
                    videoSpeedUp.gameObject.SetActive(false);
                }
            );
        }
        else
        {
            Util.ShowToastMassage(StringsConstants.NO_VIDEO_AVAILABLE, Color.white, UtilConstants.TOAST_TIME);
        }
    }

    /// <summary>
    /// Clears the breed cool-down. When byVideo is set, the feathers are kept out of
    /// breedSpeedUpFeather, but the action is still reported with the given amount.
    /// </summary>
    public void InstantBreed(int instantBreedFeather, bool byVideo = false)
    {
        if (DialogManager.GetInstance().alertDialog != null)
        {
            DialogManager.GetInstance().HideAlertDialog();
        }

        // The state changes and the cage sync run on the main thread, and any exception is sent to
        // the server log instead of propagating.
        gameScene.RunOnMainThread(delegate ()
        {
            try
            {
               
                birdController.dogData.breedRestTime = 0;

                if(!byVideo)
                {
                    ActionManager.getInstanse().breedSpeedUpFeather += instantBreedFeather;
                }

                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_INSTANT_GROW, instantBreedFeather);
                gameScene.callSyncCage();
            }
            catch (Exception ex)
            {
                HttpClientManager.getInstance().SendLog(ex);
            }
        });
    }

    /// <summary>
    /// Acts only in cage view. Adults hide the grow label and hatch button, while young birds show
    /// them and get a video-offer check against their grow cost.
    /// </summary>
    public void SetMode(BirdData birdData)
    {
        if (Global.currentViewMode == ViewMode.CAGE)
        {
            if (birdData.age == BirdData.adult)
            {
                adultLabel.gameObject.SetActive(false);
                hatchBtn.gameObject.SetActive (false);
            }
            else
            {
                adultLabel.gameObject.SetActive(true);
                hatchBtn.gameObject.SetActive (true);
                SetVideoButtonMode(Util.CalculateSpeedUpFeatherBasedOnRemainingTime(birdController.dogData.ageChangeTimeSeconds));
            }
        }
    }

    /// <summary>
    /// Offers the video only when the cost lies within minSeastarSum to maxSeastarSum and an ad
    /// exists. For example, a cost of 2 shows the button, while 0 or 5 hides it.
    /// </summary>
    public void SetVideoButtonMode(int curSeastar)
    {
        if(curSeastar >= minSeastarSum && curSeastar <= maxSeastarSum && AdvertManager.GetInstance().AdExists ())
        {
            videoSpeedUp.gameObject.SetActive(true);
        }
        else
        {
            videoSpeedUp.gameObject.SetActive(false);
        }
    }

    public void RenameBird()
    {
        DialogManager.GetInstance().ShowBirdRenameDialog(birdController.gameObject);
    }

    public void confirmBirdSellDialog()
    {
        sellBird();
    }

    /// <summary>
    /// Refreshes the grow countdown and the hatch button for young birds. The label holds the
    /// remaining time as of this call.
    /// </summary>
    public void UpdateGrow()
    {
        if (isAdult)
        {
            return;
        }
		adultLabel.text = string.Format(StringsConstants.GROWS_DIALOG_TEXT, util.Util.convertTimeInSecondsToString(birdController.dogData.ageChangeTimeSeconds));
		if (instantGrowPriceLabel !=  null)
        {
            int speedUpFeatherCount = util.Util.CalculateSpeedUpFeatherBasedOnRemainingTime(birdController.dogData.ageChangeTimeSeconds);
            SetVideoButtonMode (speedUpFeatherCount);
			// A positive cost uses the blue paid sprites and the price label. A zero cost switches
			// to the green sprites and the free label.
			if (speedUpFeatherCount > 0)
            {
				instantGrowPriceLabel.text = "" + speedUpFeatherCount;
                if (birdData.age == BirdData.egg)
                {
                    hatchBtn.normalSprite = "egg_speedup_blue";
                    hatchBtn.pressedSprite = "egg_speedup_blue_pressed";
                }
                else
                {
                    hatchBtn.normalSprite = "instantGrowBlue";
                    hatchBtn.pressedSprite = "instantGrowBluePressed";
                }
                instantGrowFreeLabel.gameObject.SetActive(false);
                instantGrowLabel.gameObject.SetActive(true);
            }
            else
            {
                if (birdData.age == BirdData.egg)
                {
                    hatchBtn.normalSprite = "egg_speedup_green";
                    hatchBtn.pressedSprite = "egg_speedup_green_pressed";
                }
                else
                {
                    hatchBtn.normalSprite = "instantGrow";
                    hatchBtn.pressedSprite = "instantGrowPressed";
                }
                instantGrowFreeLabel.gameObject.SetActive(true);
				instantGrowLabel.gameObject.SetActive(false);
			}
		}
    }

    /// <summary>
    /// Computes the grow or hatch cost from the remaining age time, then follows the same three
    /// outcomes as CanBreed.
    /// </summary>
    public void InstantGrow()
    {
		int instantGrowFeather = Util.CalculateSpeedUpFeatherBasedOnRemainingTime (birdController.dogData.ageChangeTimeSeconds);

        if (DataManager.GetInstanse().userData.feather >= instantGrowFeather)
        {
            hatchBtn.gameObject.SetActive (false);
            videoSpeedUp.gameObject.SetActive(false);
            adultLabel.gameObject.SetActive (false);
            if (birdData.age == BirdData.egg)
            {
                Hatch(instantGrowFeather, false);
            }
            else
            {
                Hatch(instantGrowFeather, true);
            }
        }
        else if(DataManager.GetInstanse().userData.configData.disablePayment)
        {
            Util.ShowToastMassage(StringsConstants.HAVE_NOT_MONEY, Color.white, UtilConstants.TOAST_TIME);
        }
        else
        {
            DialogManager.GetInstance().ShowBuyFeatherDialog();
        }
    }

    /// <summary>
    /// Counts the instant grow and, unless byVideo is set, adds the paid feathers to the
    /// teenage-grow or egg-hatch tally. It then shows the matching toast, records the action and
    /// syncs the cage.
    /// </summary>
    public void Hatch(int instantGrowFeather, bool isTeenage, bool byVideo = false)
    {
        if (DialogManager.GetInstance().alertDialog != null)
        {
            DialogManager.GetInstance().HideAlertDialog();
        }

        gameScene.RunOnMainThread(delegate ()
        {
            try
            {
                gameScene.instantGrowCount++;
                if (isTeenage)
                {
                    if(!byVideo)
                    {
                        ActionManager.getInstanse().instantGrowFeather += instantGrowFeather;
                    }
                    Util.ShowToastMassage (StringsConstants.INSTANT_GROW, Color.white, UtilConstants.TOAST_TIME);
                }
                else
                {
                    if(!byVideo)
                    {
                        ActionManager.getInstanse().eggHatchFeather += instantGrowFeather;
                    }
                    Util.ShowToastMassage (StringsConstants.HATCH_SUCCESSFUL, Color.white, UtilConstants.TOAST_TIME);
                }
                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_INSTANT_GROW, instantGrowFeather);
                gameScene.callSyncCage();
            }
            catch (Exception ex)
            {
                HttpClientManager.getInstance().SendLog(ex);
            }
        });
    }

	public void Move()
	{
        if (birdController.dogData.age == BirdData.adult)
        {
            // Adults choose between the inventory option, wired to MoveBirdToInventory, and the
            // other-cage option, wired to initSwitch.
            DialogManager.GetInstance().ShowAlertDialog("Move Dog", StringsConstants.MOVE_BIRD, StringsConstants.INVENTORY, StringsConstants.OTHER_CAGE, true, MoveBirdToInventory, initSwitch, null, true);
        }
        else
        {
            Util.ShowToastMassage(StringsConstants.CANT_MOVE_TEEN, Color.white, UtilConstants.TOAST_TIME);
        }
	}

    public void MoveBirdToInventory()
    {
        DialogManager.GetInstance().HideAlertDialog ();
        // Refuses the move once the inventory is full; with a limit of 10, ten stored creatures
        // block an eleventh.
        if (InventoryManager.GetInstance().GetInventoryCreatureList().Count >= DataManager.GetInstanse().userData.userInventoryBirdsLimit)
        {
            Util.ShowToastMassage(StringsConstants.INVENTORY_LIMITATION, Color.white, UtilConstants.TOAST_TIME);
        }
        else
        {
            DialogManager.GetInstance().ShowLoadingScreen();
            // This method does not hide the loading screen it opens.
            InventoryManager.GetInstance().addCreatureToInventory(birdController.dogData);
        }
    }

    public void sellBird()
    {
        // The bird's wallet earnings are claimed before the sale request is sent.
        birdController.gameObject.GetComponent<CurrencyCollector>().ClaimWallet();
        DialogManager.GetInstance().HideAlertDialog();
        DialogManager.GetInstance().ShowLoadingScreen();
        // Both sell buttons are disabled so a second tap cannot send another sell request while
        // this one is pending.
        teenSellBtn.GetComponent<BoxCollider>().enabled = false;
        adultSellBtn.GetComponent<BoxCollider>().enabled = false;

        HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
        request.onSuccess += new HttpClientManager.RequestOnSuccess(initSellBird);
        HttpClientManager.getInstance().SellBird(birdController.dogData.userBirdId, request, false);
    }

    public void initSwitch()
    {
        DialogManager.GetInstance().HideAlertDialog();
        DialogManager.GetInstance().ShowCageSwitchDialog();
        gameScene.cagesSwitchDialogScript.InitSwitchCageView(DataManager.GetInstanse().userData.cages, DataManager.GetInstanse().GetUserCurCage().index, birdController.dogData, DataManager.GetInstanse().userData.configData.cageLevelsList.Count, true, false, false);
    }

    /// <summary>
    /// For this server callback, any status other than ok only hides the loading screen, while ok
    /// hands the removal to the main thread.
    /// </summary>
    public void initSellBird(System.Object jsonObject)
    {
		if (!((System.Collections.IDictionary)jsonObject)["status"].ToString().Equals("ok"))
		{
			gameScene.RunOnMainThread (delegate { DialogManager.GetInstance().HideLoadingScreen(); });
			return;
		}
		gameScene.RunOnMainThread (RemovingBird);
    }

    public void UpdateBirdNameInView()
    {
        name.text = birdData.name;
    }

    /// <summary>
    /// Grants the bird's sell reward and reports the sale. It then removes the bird from the scene
    /// and this row from the list dialog, and refreshes the dialog's labels and gender counts.
    /// </summary>
    public void RemovingBird()
    {
		List<RewardData> rewardDataList = new List<RewardData>();
		rewardDataList.Add (birdController.dogData.sellReward);
		RewardManager.GetInstance ().AddAllRewards (rewardDataList);
		ActionManager.getInstanse ().DoAction (ActionManager.Actions.ACTION_SELL_BIRD, birdController.dogData);
        gameScene.RemoveBirdById(birdController.dogData.userBirdId);
        DialogManager.GetInstance().HideLoadingScreen();
        gameScene.birdListDialog.RemoveBirdListItem(birdController);
        gameScene.birdListDialog.SetNoBirdsLabel();
        gameScene.birdListDialog.SetGenderCount();
        teenSellBtn.GetComponent<BoxCollider>().enabled = false;
        adultSellBtn.GetComponent<BoxCollider>().enabled = false;
    }

    public void Cancel()
    {
        DialogManager.GetInstance().HideAlertDialog();
    }

    /// <summary>
    /// Acts on adults only. While breedRestTime is positive, it shows the countdown, the speed-up
    /// button priced in feathers or marked free, and the video offer. At zero it hides them.
    /// </summary>
    public void UpdateTimer()
    {
        if (birdController.dogData.age == BirdData.adult){
        if (birdController.dogData.breedRestTime > 0){
                if (!timerLabel.gameObject.activeSelf){
                    timerLabel.gameObject.SetActive(true);
                }
                timerLabel.text = String.Format(StringsConstants.NEXT_BREED_DIALOG_TEXT, util.Util.convertTimeInSecondsToString(birdController.dogData.breedRestTime));
                teenSpeedUpBtn.gameObject.SetActive(true);
                SetVideoButtonMode (util.Util.CalculateSpeedUpFeatherBasedOnRemainingTime(birdController.dogData.breedRestTime));
				if (util.Util.CalculateSpeedUpFeatherBasedOnRemainingTime (birdController.dogData.breedRestTime) > 0)
                {
                    breedFreeSpeedUpLabel.gameObject.SetActive (false);
                    breedSpeedUpLabel.gameObject.SetActive (true);
                    breedSpeedUpPriceLabel.text = "" + util.Util.CalculateSpeedUpFeatherBasedOnRemainingTime(birdController.dogData.breedRestTime);
					teenSpeedUpBtn.normalSprite = "blue_speedup";
					teenSpeedUpBtn.pressedSprite = "blue_speedup_pressed";
                }
				else
				{
                    breedFreeSpeedUpLabel.gameObject.SetActive (true);
                    breedSpeedUpLabel.gameObject.SetActive (false);
					teenSpeedUpBtn.normalSprite = "breed_speedup";
					teenSpeedUpBtn.pressedSprite = "breed_speedup_pressed";
				}
            }else{
                // The speed-up button is hidden only together with an active timer label.
                if (timerLabel.gameObject.activeSelf){
                    timerLabel.gameObject.SetActive(false);
                    teenSpeedUpBtn.gameObject.SetActive(false);
                }
                if (videoSpeedUp.gameObject.activeSelf){
                    videoSpeedUp.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the breed timer only for adults that are still cooling down, and otherwise hides the
    /// label.
    /// </summary>
    public void SetTimer()
    {
        if (birdController.dogData.age == BirdData.adult && birdController.dogData.breedRestTime > 0)
        {
            UpdateTimer();
        }
        else if (timerLabel.gameObject.activeSelf)
        {
            timerLabel.gameObject.SetActive(false);
        }
    }
}
