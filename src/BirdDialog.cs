/*
 * Shows and drives the detail panel for one pet, as a SemiDialog bound to a DogAI controller and
 * its BirdData. Show(birdAI) stores the controller and its data, fills every label, colour, meter
 * and button from that data, and ends with drawPetStatusContainer, which hides all status
 * containers and then turns on at most one, chosen from age, breeding state, rest time and the
 * hunger and happiness thresholds. The pet picture loads one frame later: InitImageLoad raises a
 * flag, Update issues a single LoadImage request, and ImgDownloadComplete keeps only the result
 * whose file name matches the current pet's URL. The buttons feed actions out to the game's
 * managers: focus and camera close-up, breed, sell, move, level-up and paid speed-ups.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

using manager;
using loader;

public class BirdDialog : SemiDialog {

	public UILabel happyLabel;
	public UILabel hungerLabel;

	public UILabel happyLabelSmall;
	public UILabel hungerLabelSmall;

	public UILabel focusLabel;
	public UILabel giveLabel;
	public UILabel moveLabel;
	public UILabel infoLabel;
	public UILabel breedBtnLabel;
	public UILabel breedDisabledBtnLabel;
	public UILabel breedReadyLabel;
	public UILabel growingLabel;
	public UILabel growingSmallLabel;
	public UILabel nextBreed;
	
	public UILabel birdName;

	public UISprite backgroundSmall;
	public UISprite birdSexSprite;
	public UISprite birdSexSpriteSmall;
	public UISprite sellBtnBg;

	/// <summary>
	/// The dialog has two layouts. ShowBig and ShowSmall switch between the two containers and
	/// record the current one in curMode.
	/// </summary>
	public enum DialogMode {small, big};
	public enum PET_STATE {Hungry, Sad};
	public DialogMode curMode;
	public static readonly string MALE_SPRITE = "icon_male";
	public static readonly string FEMALE_SPRITE = "icon_female";

	public UISlider happyProgressBar;
	public UISlider hungerProgressBar;
	public UISlider breedProgressBar;
	public UISlider growProgressBar;
	public UISlider cameraSlider;
	public GameObject cameraSliderObj;

	public UIButton sellBtn;
	public UIButton switchBtn;
	public UIButton renameBtn;
	public UIButton hatchBtn;

	public UIButton playBtn;
	public UIButton infoBtn;
	
	public UIButton coinBtn;
	public UIButton feedGrowBtn;
  public UIButton cardForGrowBtn;

  public UIButton breedSpeedUpBtn;

	public UILabel coinLabel;
	public UILabel cardGrowLabel;
	public UILabel feedGrowLabel;
  public UILabel breedFreeSpeedUpLabel;
  public UILabel breedSpeedUpLabel;
  public UILabel breedSpeedUpPriceLabel;

	public UIButton closeBtn;

	public UILabel instantGrowLabel;
  public UILabel instantGrowFreeLabel;
	public UILabel instantGrowPriceLabel;

	public DogAI birdController;
	public data.BirdData petData;
	public Camera uiCamera;
	public UITexture image;
	private Vector3 screenPosition;

	/// <summary>
	/// Background tints used by setBackground. A teenage pet gets teenColor no matter its gender.
	/// </summary>
	private Color maleColor = new Color32(107, 218, 255, 255);
	private Color femaleColor = new Color32(255, 69, 173, 255);
	private Color teenColor = new Color32(240, 189, 125, 255);

	public Color sellBtnColor;

  public UILabel sellCoinLabel;
  public UILabel sellExpLabel;
  public UISprite sellCoinSprite;
  public UISprite sellExpSprite;

	public UISprite bgOverSprite;

	public UISprite genderBg;

	public UISprite growBackgroundOver;
	public UISprite breedBackgroundOver;

  public UISprite growBackgroundOverBig;
  public UISprite breedBackgroundOverBig;
  
  public UISprite smallImageBg;
  
	/// <summary>
	/// Set by InitImageLoad and cleared by Update right after it starts the download, so each
	/// InitImageLoad call leads to exactly one LoadImage request.
	/// </summary>
	private bool downloadImage;

	/// <summary>
	/// URL of the pet the dialog is currently showing. ImgDownloadComplete compares each finished
	/// path against it, so images that arrive late for a previously shown pet are dropped.
	/// </summary>
	private string downloadImageUrl;

	private string picPath;
	
	public string userBirdId;
	
	public UIButton breedBtn;

  public UILabel readyLabel;

	public UISprite heartIcon;

	/// <summary>
	/// Static, so it is shared by every instance. Show copies it from the pet's teenPeriod, and the
	/// grow progress bars divide the remaining age-change time by it.
	/// </summary>
	public static int teenPeriodSeconds;

	public UIButton prevDog;
	public UIButton nextDog;

	public UILabel dogGeneLabel;
	public UILabel dogSpecieLabel;
	public UILabel dogNameLabel;

	public UISprite geneImage;

	public UILabel statusLabel;
	public UILabel breedLabel;

	public UILabel readyToBreedSmall;
	public UILabel readyToBreedBig;

	public GameObject bigContainer;
	public GameObject smallContainer;

	public UIButton expandButton;
	public UIButton collapseButton;

	public UILabel titleSmall;
	public UILabel statusSmall;
	public UILabel adultSmall;
	public UILabel timerLabelSmall;

	public UITexture birdImageSmall;

	public UISlider happySliderSmall;
	public UISlider hungerSliderSmall;
	public UISlider growProgressBarSmall;
	public UISlider breedProgressBarSmall;

	public UILabel nextBreedStatusLabel;
	public UILabel notGrowingStatusLabel;

	public UILabel nextBreedStatusLabelBig;
	public UILabel nextBreedStatusGoodLabelBig;
	public UILabel notGrowingStatusLabelBig;
	public UILabel growingStatusGoodLabelBig;

  public UILabel isBreedingLabelBig;
  public UILabel isBreedingLabelSmall;

	public Color femaleNameColor;
	public Color maleNameColor;

	/// <summary>
	/// Last camera slider value. OnValueChange uses it to turn the absolute slider position into a
	/// relative rotation step.
	/// </summary>
	private float sliderPrevValue;

	/// <summary>
	/// True while the focus button is in its "back" state. Only FocusBtnPlus and FocusBtnMinus
	/// change it, and InitCameraDogButton reads it to choose between starting and ending the
	/// close-up.
	/// </summary>
	public bool isCameraMode;

	public GameObject HappyAndFullContainerBig;
	public GameObject HappyAndFullContainerSmall;

  //events tab colors
  public Color commonColor;
  public Color uncommonColor;
  public Color epicColor;
  public Color legendaryColor;
  public Color rareColor;
  public Color CommonTextColor;

  public UISprite BgDynamic;
  public UISprite BgDynamicSmall;
  public UISprite BgDynamicMini;
  public UISprite BgDynamicMiniSmall;

  public UILabel rarity;
  public UILabel raritySmall;

  /// <summary>
  /// Wires every button to its handler once and starts in the big layout with the camera controls
  /// hidden. Show turns those controls back on when it opens during a close-up.
  /// </summary>
  void Awake() {
		EventDelegate.Add(cameraSlider.onChange, OnValueChange);

		EventDelegate.Add(prevDog.onClick, PlayPrevDog);
		EventDelegate.Add(nextDog.onClick, PlayNextDog);

    EventDelegate.Add(breedSpeedUpBtn.onClick, NextBreedSpeedup);

    EventDelegate.Add(breedBtn.onClick, Breed);

		EventDelegate.Add(expandButton.onClick, ShowBig);
		EventDelegate.Add(collapseButton.onClick, ShowSmall);

		EventDelegate.Add(playBtn.onClick, InitCameraDogButton);

		EventDelegate.Add(coinBtn.onClick, InitCoinButton);
		EventDelegate.Add(feedGrowBtn.onClick,  InitFeedGrowButton);
    EventDelegate.Add(cardForGrowBtn.onClick, InitCardForGrowButton);

		EventDelegate.Add(closeBtn.onClick, Close);
		
		// Inherited flag, set once here and never cleared in this class.
		stayAfterDialog = true;

    cameraSliderObj.gameObject.SetActive(false);
    prevDog.gameObject.SetActive(false);
    nextDog.gameObject.SetActive(false);

    ShowBig();
  }

  /// <summary>
  /// Resets the focus button and hides the close button before leaving the close-up.
  /// </summary>
  public void Close() {
    FocusBtnPlus();
    GameModeManager.instance.EndCloseUpView();
  }

  /// <summary>
  /// Ignores coin updates for any pet other than the one now shown. The amount is cast to int,
  /// which truncates it, so 12.9 is shown as 12.
  /// </summary>
  public void InitCoinAmount(float coinAmount, string userBirdId) {
		if(birdController != null && birdController.dogData.userBirdId.Equals(userBirdId)) {
			coinLabel.text = StringsConstants.COIN + " " + (int)(coinAmount);
		}
	}
	
	/// <summary>
	/// Only one of the two level-up buttons is visible at a time. When RequirementForLevelUp is
	/// true, the card button takes the text; otherwise the feed button does.
	/// </summary>
	public void InitLevelUpLabel(string labelText) {
		if(birdController != null) {
      if (birdController.gameObject.GetComponent<PetLevelUpFood>().RequirementForLevelUp())
      {
        feedGrowBtn.gameObject.SetActive(false);
        cardForGrowBtn.gameObject.SetActive(true);
        cardGrowLabel.text = labelText;
      }
      else
      {
        feedGrowBtn.gameObject.SetActive(true);
        cardForGrowBtn.gameObject.SetActive(false);
        feedGrowLabel.text = labelText;
      }			
		}
	}

	public void InitCoinButton() {
		if(birdController.gameObject.GetComponent<CurrencyCollector>() != null) {
			birdController.gameObject.GetComponent<CurrencyCollector>().ClaimWallet();
		}
	}

	public void InitFeedGrowButton() {
		PetLevelUpFood foodScript = birdController.gameObject.GetComponent<PetLevelUpFood>();
		if(foodScript != null) {
			foodScript.EatForLevelUp();
		}
	}

  public void InitCardForGrowButton()
  {
    PetLevelUpFood foodScript = birdController.gameObject.GetComponent<PetLevelUpFood>();
    if (foodScript != null)
    {
      foodScript.PayCardForLevelUp(cardForGrowBtn.gameObject);
    }
  }
  
  /// <summary>
  /// Rarity ids 1 to 5 map to common, uncommon, rare, epic and legendary. Common keeps the mini
  /// backgrounds white and uses CommonTextColor for its text; ids 2 to 5 tint all four backgrounds
  /// and use white text. Any other id changes nothing, so the colours and text left by the previous
  /// pet stay on screen.
  /// </summary>
  public void SetCardDynamicBgColorByRarityId(data.BirdData birdData) {
    if (birdData.rarityID == 1){
      BgDynamic.color = commonColor;
      BgDynamicSmall.color = commonColor;
      BgDynamicMini.color = Color.white;
      BgDynamicMiniSmall.color = Color.white;
      rarity.color = CommonTextColor;
      rarity.text = StringsConstants.RARITY_COMMON;
      raritySmall.color = CommonTextColor;
      raritySmall.text = StringsConstants.RARITY_COMMON;
    } else if (birdData.rarityID == 2) {
      BgDynamic.color = uncommonColor;
      BgDynamicSmall.color = uncommonColor; 
      BgDynamicMini.color = uncommonColor;
      BgDynamicMiniSmall.color = uncommonColor;
      rarity.text = StringsConstants.RARITY_UNCOMMON;
      rarity.color = Color.white;
      raritySmall.color = Color.white;
      raritySmall.text = StringsConstants.RARITY_UNCOMMON;
    }
    if (birdData.rarityID == 3){
      BgDynamic.color = rareColor;
      BgDynamicSmall.color = rareColor;
      BgDynamicMini.color = rareColor;
      BgDynamicMiniSmall.color = rareColor;
      rarity.text = StringsConstants.RARITY_RARE;
      rarity.color = Color.white;
      raritySmall.color = Color.white;
      raritySmall.text = StringsConstants.RARITY_RARE;
    }
    if (birdData.rarityID == 4) {
      BgDynamic.color = epicColor;
      BgDynamicSmall.color = epicColor;
      BgDynamicMini.color = epicColor;
      BgDynamicMiniSmall.color = epicColor;
      rarity.text = StringsConstants.RARITY_EPIC;
      rarity.color = Color.white;
      raritySmall.color = Color.white;
      raritySmall.text = StringsConstants.RARITY_EPIC;
    }
    if (birdData.rarityID == 5){
      BgDynamic.color = legendaryColor;
      BgDynamicSmall.color = legendaryColor;
      BgDynamicMini.color = legendaryColor;
      BgDynamicMiniSmall.color = legendaryColor;
      rarity.text = StringsConstants.RARITY_LEGENDARY;
      rarity.color = Color.white;
      raritySmall.color = Color.white;
      raritySmall.text = StringsConstants.RARITY_LEGENDARY;
    }
  }

  public void Show(DogAI birdAI) {
		// The base dialog is opened only when the panel is closed or bound to a different pet.
		// Calling Show again for the same pet just refreshes the contents. The close-up flag is
		// passed on to the base Show.
		if(!IsOpen || birdController != birdAI) {
			base.Show(GameModeManager.instance.IsCloseUpView());
		}
		
    happyLabel.text = StringsConstants.HAPPY;
    hungerLabel.text = StringsConstants.HUNGER;
		happyLabelSmall.text = StringsConstants.HAPPY;
		hungerLabelSmall.text = StringsConstants.HUNGER;
		
		focusLabel.text = StringsConstants.FOCUS;
		giveLabel.text = StringsConstants.GIVE;
		moveLabel.text = StringsConstants.MOVE;
    infoLabel.text = StringsConstants.INFO;
		breedBtnLabel.text = StringsConstants.BREED;
		breedDisabledBtnLabel.text = StringsConstants.BREED;
		breedReadyLabel.text = StringsConstants.READY;

		growingLabel.text = StringsConstants.GROWING;
		growingSmallLabel.text = StringsConstants.GROWING;
		nextBreed.text = StringsConstants.NEXT_BREED_TEXT;

		readyToBreedBig.text = StringsConstants.READY_TO_BREED.ToUpper();
		readyToBreedSmall.text = StringsConstants.READY_TO_BREED.ToUpper();
    
		// The controller and data must be stored before the calls below. InitCoinAmount checks the
		// id on birdController, and the image, colour and status helpers all read petData.
		birdController = birdAI;
		petData = birdController.dogData;
		userBirdId = petData.userBirdId;
		GameScene.instance.OpenedBirdController = birdAI;
    
    SetCardDynamicBgColorByRarityId(petData);
		
		InitImageLoad();
		
		setSex(birdController);
		// Each meter gets a fraction of its maximum. For example, happy 30 with maxValueHappy 120
		// sets the bar to 0.25.
		setHappyness(((float) petData.happy) / ((float) petData.maxValueHappy));
		setHunger(((float) petData.hunger) / ((float) petData.maxValue));
		birdName.text = petData.name + " Lvl " + petData.level;
    titleSmall.text = petData.name;

		// Must be set before drawPetStatusContainer, because the grow bars divide by this value.
		teenPeriodSeconds = petData.teenPeriod;

		dogGeneLabel.text = petData.geneName;
		dogSpecieLabel.text = petData.specieName;
		dogNameLabel.text = petData.title;

		SetButtonsView();
		
		SetGeneImage(petData);

		InitCoinAmount(birdController.gameObject.GetComponent<CurrencyCollector>().walletBudget, birdController.dogData.userBirdId);
		InitLevelUpLabel(birdController.gameObject.GetComponent<PetLevelUpFood>().GetLevelUpLabelText());

    // Outside a close-up the camera slider and the previous/next pet arrows are hidden and the
    // focus button shows "focus". Inside a close-up they are shown and the button shows "back".
    if (!GameModeManager.instance.IsCloseUpView()) {
			cameraSliderObj.gameObject.SetActive(false);
			prevDog.gameObject.SetActive(false);
			nextDog.gameObject.SetActive(false);

			FocusBtnPlus();
		}
		else {
			cameraSliderObj.gameObject.SetActive(true);
			prevDog.gameObject.SetActive(true);
			nextDog.gameObject.SetActive(true);
		
			FocusBtnMinus();
		}

		drawPetStatusContainer();
	}

	/// <summary>
	/// Opens the info dialog only when GameScene holds one, and passes it the current pet's data.
	/// </summary>
	public void Info() {
		if(GameScene.instance.birdInfoDialog != null) {
			GameScene.instance.birdInfoDialog.Show();

			GameScene.instance.birdInfoDialog.InitBirdInfoView(petData);
		}
	}

	//Draw statuses
	public void drawPetStatusContainer() {
		// Clearing every container first guarantees that the branches below leave at most one
		// status visible. A teenager with no age-change time left, or any age other than adult or
		// teenage, ends with none shown.
		ResetContainersView();

		if(petData != null) {
			if(petData.age == data.BirdData.adult) {
				EnableSellButton();

				// An adult that is breeding shows only the breeding label. Otherwise a rest time
				// of 0 means it can breed now, and a positive rest time means the breed timer
				// applies.
				if(!petData.isBreeding) {
					if(petData.breedRestTime == 0) {
						// Hunger is checked before happiness, so a pet that is both hungry and sad
						// is reported as hungry.
						if (petData.hunger >= util.Util.getDogMinHungerPercent(petData) && petData.happy >= util.Util.getDogMinHappinesPercent(petData)) {
							// Only the local view gets the ready-to-breed container with its
							// active breed button. Other view modes show the happy-and-full
							// container instead.
							if(util.Global.currentViewMode == util.Global.ViewMode.Local) {
								ShowReadyToBreedContainer();
							}
							else {
								ShowHappyAndFullContainer();
							}
						}
						else if (petData.hunger < util.Util.getDogMinHungerPercent(petData)) {
							ShowStatusSadOrHungryContainer(PET_STATE.Hungry);
						}
						else if(petData.happy < util.Util.getDogMinHappinesPercent(petData)) {
							ShowStatusSadOrHungryContainer(PET_STATE.Sad);
						}
					}
					else{
						// When the pet is fed and happy, the countdown is shown as running. When
						// it is hungry or sad, the same bar is shown with the overlay and paused
						// text.
						if (petData.hunger >= util.Util.getDogMinHungerPercent(petData) && petData.happy >= util.Util.getDogMinHappinesPercent(petData)) {
							ShowTimerForNextBreedContainer();
						} else if (petData.hunger < util.Util.getDogMinHungerPercent(petData)) {
							ShowBreedRestTimePausedDueToSadOrHungryContainer(PET_STATE.Hungry);
						} else if(petData.happy < util.Util.getDogMinHappinesPercent(petData)) {
							ShowBreedRestTimePausedDueToSadOrHungryContainer(PET_STATE.Sad);
						}
					}
				}
				else{
          ShowPetIsBreedingContainer();
        }
			}
			else if(petData.age == data.BirdData.teenage && petData.ageChangeTimeSeconds > 0) {
				if (petData.hunger >= util.Util.getDogMinHungerPercent(petData) && petData.happy >= util.Util.getDogMinHappinesPercent(petData)) {
					ShowGrowTimeTimerContainer();
				} else if (petData.hunger < util.Util.getDogMinHungerPercent(petData)) {
					ShowGrowTimePausedDueToSadOrHungryContainer(PET_STATE.Hungry);
				} else if(petData.happy < util.Util.getDogMinHappinesPercent(petData)) {
					ShowGrowTimePausedDueToSadOrHungryContainer(PET_STATE.Sad);
				}
			}
		}
	}
	
	/// <summary>
	/// The order matters for breedBtn. HideReadyToBreedContainer calls DisableBreedButton, which
	/// switches the button back on in local view, but the hides that follow switch it off again, so
	/// a reset always ends with the breed button hidden.
	/// </summary>
	public void ResetContainersView() {
		HideReadyToBreedContainer();
		HideStatusSadOrHungryContainer();

		HideTimerForNextBreedContainer();
		HideBreedRestTimePausedDueToSadOrHungryContainer();

		HideGrowTimeTimerContainer();
		HideGrowTimePausedDueToSadOrHungryContainer();
    
    HidePetIsBreedingContainer();

    HideHappyAndFullContainer();
  }
  
  public void ShowHappyAndFullContainer() {
	HappyAndFullContainerBig.SetActive(true);
	HappyAndFullContainerSmall.SetActive(true);
  }
  
  public void HideHappyAndFullContainer() {
	HappyAndFullContainerBig.SetActive(false);
	HappyAndFullContainerSmall.SetActive(false);
  }
  
  public void ShowPetIsBreedingContainer() {
    isBreedingLabelBig.gameObject.SetActive(true);
    isBreedingLabelSmall.gameObject.SetActive(true);
  }
  
  public void HidePetIsBreedingContainer() {
    isBreedingLabelBig.gameObject.SetActive(false);
    isBreedingLabelSmall.gameObject.SetActive(false);
  }

	/// <summary>
	/// Shows the big and small ready labels and makes the breed button pink and clickable.
	/// </summary>
	public void ShowReadyToBreedContainer() {
		readyToBreedBig.gameObject.SetActive(true);
		readyToBreedSmall.gameObject.SetActive(true);

		EnableBreedButton();
	}

	public void HideReadyToBreedContainer() {
		readyToBreedBig.gameObject.SetActive(false);
		readyToBreedSmall.gameObject.SetActive(false);
		breedBtn.gameObject.SetActive(false);

		DisableBreedButton();
	}

	/// <summary>
	/// Shows the hungry or sad text in both layouts. In local view DisableBreedButton also shows
	/// the breed button greyed out and unclickable.
	/// </summary>
	public void ShowStatusSadOrHungryContainer(PET_STATE petState) {
		statusLabel.gameObject.SetActive(true);
		statusSmall.gameObject.SetActive(true);
		
		if(PET_STATE.Hungry.Equals(petState)) {
			statusLabel.text = StringsConstants.DOG_IS_HUNGRY;
			statusSmall.text = StringsConstants.DOG_IS_HUNGRY;
		}
		else{
			statusLabel.text = StringsConstants.DOG_IS_SAD;
			statusSmall.text = StringsConstants.DOG_IS_SAD;
		}

		DisableBreedButton();
	}

	public void HideStatusSadOrHungryContainer() {
		statusLabel.gameObject.SetActive(false);
		statusSmall.gameObject.SetActive(false);
		breedBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// The bar shows how much of the breed period has passed. For example, breedRestTime 300 with
	/// breedPeriod 1200 gives 1 - 0.25 = 0.75.
	/// </summary>
	public void ShowTimerForNextBreedContainer() {
		breedProgressBar.gameObject.SetActive (true);
		breedProgressBarSmall.gameObject.SetActive(true);
		timerLabelSmall.gameObject.SetActive(true);
		nextBreedStatusGoodLabelBig.gameObject.SetActive(true);

		timerLabelSmall.text = util.Util.convertTimeInSecondsToString(petData.breedRestTime);
		nextBreedStatusGoodLabelBig.text = util.Util.convertTimeInSecondsToString(petData.breedRestTime);
		breedProgressBar.value = (1 - ((float)petData.breedRestTime)/((float)petData.breedPeriod));
		breedProgressBarSmall.value = (1 - ((float)petData.breedRestTime)/((float)petData.breedPeriod));

    InitBreedSpeedupView();
	}

	/// <summary>
	/// Values are reset to 0 before hiding, so a container shown later never briefly displays the
	/// previous pet's progress.
	/// </summary>
	public void HideTimerForNextBreedContainer() {
		breedProgressBar.value = 0;
		breedProgressBarSmall.value = 0;

		breedProgressBar.gameObject.SetActive(false);
		breedProgressBarSmall.gameObject.SetActive(false);
		timerLabelSmall.gameObject.SetActive(false);
		nextBreedStatusGoodLabelBig.gameObject.SetActive(false);
		breedBtn.gameObject.SetActive(false);
    breedSpeedUpBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Uses the same bar maths as the running timer, adds the overlay sprites and the hungry or sad
	/// text, and still offers the paid speed-up.
	/// </summary>
	public void ShowBreedRestTimePausedDueToSadOrHungryContainer(PET_STATE petState) {
		breedProgressBar.gameObject.SetActive(true);
		breedProgressBarSmall.gameObject.SetActive(true);
		breedProgressBar.value = (1 - ((float)petData.breedRestTime)/((float)petData.breedPeriod));
		breedProgressBarSmall.value = (1 - ((float)petData.breedRestTime)/((float)petData.breedPeriod));

		nextBreedStatusLabel.gameObject.SetActive(true);
		nextBreedStatusLabelBig.gameObject.SetActive(true);
		
		breedBackgroundOver.gameObject.SetActive(true);
		breedBackgroundOverBig.gameObject.SetActive(true);

		if(PET_STATE.Hungry.Equals(petState)) {
			nextBreedStatusLabel.text = StringsConstants.DOG_IS_HUNGRY;
			nextBreedStatusLabelBig.text = StringsConstants.DOG_IS_HUNGRY;
		}
		else{
			nextBreedStatusLabel.text = StringsConstants.DOG_IS_SAD;
			nextBreedStatusLabelBig.text = StringsConstants.DOG_IS_SAD;
		}

    InitBreedSpeedupView();
	}

	public void HideBreedRestTimePausedDueToSadOrHungryContainer() {
		breedProgressBar.value = 0;
		breedProgressBarSmall.value = 0;

		breedProgressBar.gameObject.SetActive(false);
		breedProgressBarSmall.gameObject.SetActive(false);

		nextBreedStatusLabel.gameObject.SetActive(false);
		nextBreedStatusLabelBig.gameObject.SetActive(false);

		breedBackgroundOver.gameObject.SetActive(false);
		breedBackgroundOverBig.gameObject.SetActive(false);

		breedBtn.gameObject.SetActive(false);
    breedSpeedUpBtn.gameObject.SetActive(false);
  }

	/// <summary>
	/// Grow progress uses the shared teenPeriodSeconds. For example, 600 seconds left of a
	/// 2400-second teen period gives 0.75.
	/// </summary>
	public void ShowGrowTimeTimerContainer() {
		growProgressBar.gameObject.SetActive(true);
		growProgressBarSmall.gameObject.SetActive(true);
		adultSmall.gameObject.SetActive(true);
		growingStatusGoodLabelBig.gameObject.SetActive(true);

		growingStatusGoodLabelBig.text = util.Util.convertTimeInSecondsToString(petData.ageChangeTimeSeconds);
		adultSmall.text = util.Util.convertTimeInSecondsToString(petData.ageChangeTimeSeconds);
		growProgressBar.value = (1 - ((float)petData.ageChangeTimeSeconds)/((float)teenPeriodSeconds));
		growProgressBarSmall.value = (1 - ((float)petData.ageChangeTimeSeconds)/((float)teenPeriodSeconds));
		InitGrowSpeedupView();
	}
  
  /// <summary>
  /// Only local view offers the instant-grow button. A price above 0 shows that price with the blue
  /// sprites, and a price of 0 shows the free label with the breed_speedup sprites.
  /// </summary>
  public void InitGrowSpeedupView() {
    if(util.Global.currentViewMode != util.Global.ViewMode.Local) {
      return;
    }

	  int instantGrowFeather = util.Util.CalculateSpeedUpFeatherBasedOnRemainingTime(petData.ageChangeTimeSeconds);
    hatchBtn.gameObject.SetActive(true);

    if(instantGrowFeather > 0) {
      instantGrowPriceLabel.text = string.Empty + instantGrowFeather;
      instantGrowFreeLabel.gameObject.SetActive(false);
      instantGrowLabel.gameObject.SetActive(true);

		hatchBtn.normalSprite = "blue_speedup";
		hatchBtn.pressedSprite = "blue_speedup_pressed";
	}
	else{
      instantGrowFreeLabel.gameObject.SetActive(true);
      instantGrowLabel.gameObject.SetActive(false);

		hatchBtn.normalSprite = "breed_speedup";
		hatchBtn.pressedSprite = "breed_speedup_pressed";
	}
  }
  
  /// <summary>
  /// Works the same way as InitGrowSpeedupView, but prices the remaining breed rest time and drives
  /// breedSpeedUpBtn.
  /// </summary>
  public void InitBreedSpeedupView() {
    if(util.Global.currentViewMode != util.Global.ViewMode.Local) {
      return;
    }

    int instantBreedFeather = util.Util.CalculateSpeedUpFeatherBasedOnRemainingTime(petData.breedRestTime);
    breedSpeedUpBtn.gameObject.SetActive(true);

    if(instantBreedFeather > 0) {
      breedFreeSpeedUpLabel.gameObject.SetActive(false);
      breedSpeedUpLabel.gameObject.SetActive(true);
      
      breedSpeedUpPriceLabel.text = string.Empty + instantBreedFeather;
      
	  breedSpeedUpBtn.normalSprite = "blue_speedup";
	  breedSpeedUpBtn.pressedSprite = "blue_speedup_pressed";
	}
	else{
		breedFreeSpeedUpLabel.gameObject.SetActive(true);
		breedSpeedUpLabel.gameObject.SetActive(false);
		
		breedSpeedUpBtn.normalSprite = "breed_speedup";
		breedSpeedUpBtn.pressedSprite = "breed_speedup_pressed";
	}
  }

	public void HideGrowTimeTimerContainer() {
		growProgressBar.value = 0;
		growProgressBarSmall.value = 0;

		growProgressBar.gameObject.SetActive(false);
		growProgressBarSmall.gameObject.SetActive(false);
		adultSmall.gameObject.SetActive(false);
		growingStatusGoodLabelBig.gameObject.SetActive(false);
		hatchBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// The paused version of the grow timer: the same progress value plus the overlay and the
	/// hungry or sad text.
	/// </summary>
	public void ShowGrowTimePausedDueToSadOrHungryContainer(PET_STATE petState) {
		growProgressBar.gameObject.SetActive(true);
		growProgressBarSmall.gameObject.SetActive(true);
		growProgressBar.value = 1 - ((float)petData.ageChangeTimeSeconds)/((float)teenPeriodSeconds);
		growProgressBarSmall.value = 1 - ((float)petData.ageChangeTimeSeconds)/((float)teenPeriodSeconds);

		notGrowingStatusLabel.gameObject.SetActive(true);
		notGrowingStatusLabelBig.gameObject.SetActive(true);

		growBackgroundOver.gameObject.SetActive(true);
		growBackgroundOverBig.gameObject.SetActive(true);
		
		if(PET_STATE.Hungry.Equals(petState)) {
			notGrowingStatusLabel.text = StringsConstants.DOG_IS_HUNGRY;
			notGrowingStatusLabelBig.text = StringsConstants.DOG_IS_HUNGRY;
		}
		else{
			notGrowingStatusLabel.text = StringsConstants.DOG_IS_SAD;
			notGrowingStatusLabelBig.text = StringsConstants.DOG_IS_SAD;
		}

		InitGrowSpeedupView();
    }

	public void HideGrowTimePausedDueToSadOrHungryContainer() {
		growProgressBar.value = 0;
		growProgressBarSmall.value = 0;

		growProgressBar.gameObject.SetActive(false);
		growProgressBarSmall.gameObject.SetActive(false);

		notGrowingStatusLabel.gameObject.SetActive(false);
		notGrowingStatusLabelBig.gameObject.SetActive(false);

		growBackgroundOver.gameObject.SetActive(false);
		growBackgroundOverBig.gameObject.SetActive(false);

		hatchBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Looks up the main camera's AudioSource on first use and reuses it afterwards.
	/// </summary>
	public void FocusSound() {
		if(clickSoundSource == null) {
			clickSoundSource = Camera.main.GetComponent<AudioSource>();
		}

		SoundManager.getInstance().playSound(SoundManager.ROOM_TRANSITION_SOUND, clickSoundSource, false);
	}

	/// <summary>
	/// Toggles the close-up on the current pet according to isCameraMode. The button's appearance
	/// is updated here at once rather than waiting for CloseUpStarted or CloseUpEnded.
	/// </summary>
	public void InitCameraDogButton() {
		FocusSound();
		if(!isCameraMode) {
			GameModeManager.instance.StartCloseUpView(birdController.transform, false);
			FocusBtnMinus();
		}
		else {
			FocusBtnPlus();
          GameModeManager.instance.EndCloseUpView();
        }
    }

	/// <summary>
	/// The "focus" state: camera mode off, focus sprite and text, close button hidden.
	/// FocusBtnMinus is the exact opposite.
	/// </summary>
	public void FocusBtnPlus() {
      isCameraMode = false;
		playBtn.normalSprite = "focusBtn";
		focusLabel.text = StringsConstants.FOCUS;
		closeBtn.gameObject.SetActive(false);
	}

	public void FocusBtnMinus() {
		isCameraMode = true;
		playBtn.normalSprite = "focusOut";
		focusLabel.text = StringsConstants.BACK;
		closeBtn.gameObject.SetActive(true);
	}

	/// <summary>
	/// The dialog hides first. If breed mode is not already active, any close-up is ended and the
	/// quest story dialog opens on its breed tab. If it is active, a toast is shown instead.
	/// </summary>
	public void Breed() {
		Hide();

		if(!GameModeManager.instance.IsBreedMode()) {
            if (GameModeManager.instance.IsCloseUpView()) {
              GameModeManager.instance.EndCloseUpView();
            }

			DialogManager.GetInstance().ShowQuestsStoryDialog(false);
			GameScene.instance.questStoryDialog.CheckBreedTab();
			GameScene.instance.questStoryDialog.InitBreedTab();
		}
		else {
			util.Util.ShowToastMassage(StringsConstants.nestBlocked, Color.white, util.UtilConstants.TOAST_TIME);
		}
	}

	public void ShowBig() {
		curMode = DialogMode.big;
		smallContainer.SetActive(false);
		bigContainer.SetActive(true);

		bigContainer.GetComponent<TweenPosition>().enabled = true;
	}

	/// <summary>
	/// Besides switching containers, the big layout's tween is stopped and rewound, so the next
	/// ShowBig plays its slide-in from the start.
	/// </summary>
	public void ShowSmall() {
		curMode = DialogMode.small;
		smallContainer.SetActive(true);
		bigContainer.SetActive(false);

		bigContainer.GetComponent<TweenPosition>().enabled = false;
		bigContainer.GetComponent<TweenPosition>().ResetToBeginning();
	}

	/// <summary>
	/// The sprite name is built from the gene id. For example, geneId 7 selects "gene_7".
	/// </summary>
	public void SetGeneImage(data.BirdData birdData) {
		string specieName = "gene_" + birdData.geneId;

		geneImage.spriteName = specieName;
	}

    /// <summary>
    /// Clears both textures so the previous pet's picture is not shown while the new one loads. The
    /// actual request is made in the next Update.
    /// </summary>
    public void InitImageLoad() {
		downloadImage = true;

		downloadImageUrl = petData.Url;

		if(image != null && birdImageSmall != null) {
			image.mainTexture = null;
			birdImageSmall.mainTexture = null;
		}
    }
    
    public void ImgDownloadComplete(string path) {
			if(downloadImageUrl != null && path != null) {
				// Compares only the part from the last '/' onward, slash included. For example,
				// ".../pets/b.png" and "cache/b.png" both give "/b.png" and count as a match.
				string fileName = downloadImageUrl.Substring(downloadImageUrl.LastIndexOf("/"));
				string currentPth = path.Substring(path.LastIndexOf("/"));
				if(fileName != null && currentPth != null && fileName.Equals(currentPth)) {
					
					// When a texture reference is missing, image falls back to a UITexture on this
					// object. If either target is still missing, the result is discarded.
					if(image == null || (birdImageSmall == null && this != null)) {
						image = GetComponent<UITexture>();
						
						if(image == null || birdImageSmall == null) {
							return;
						}
					}
					
					// The same texture, taken from DataLoader's texture lookup by the finished
					// path, is shared by the big and small images.
					image.mainTexture = DataLoader.getInstance().textures[path];
					birdImageSmall.mainTexture = DataLoader.getInstance().textures[path];
				}
			}
	}

	/// <summary>
	/// Just restarts the image load for the current pet.
	/// </summary>
	public void SetGoalItemImage() {
		InitImageLoad();
	}
	
	public void Update() {
		// The request is made here and not in InitImageLoad, so several InitImageLoad calls within
		// one frame lead to a single download.
		if(downloadImage) {
			AssetManager.GetInstance().LoadImage(petData.Url, petData.Path, ImgDownloadComplete);
			downloadImage = false;
		}
	}

	/// <summary>
	/// The arrows only act during a close-up. They pass the current pet's object to GameScene,
	/// which picks the neighbouring pet.
	/// </summary>
	public void PlayPrevDog() {
		FocusSound();
		if(GameModeManager.instance.IsCloseUpView()) {
			GameScene.instance.ActivatePrevDogMode(birdController.gameObject);
		}
	}

	public void PlayNextDog() {
		FocusSound();
		if(GameModeManager.instance.IsCloseUpView()) {
			GameScene.instance.ActivateNextDogMode(birdController.gameObject);
		}
	}

	/// <summary>
	/// Switches to the big layout, centres the camera slider at 0.5 with a matching previous value,
	/// and shows the close-up controls.
	/// </summary>
	public void CloseUpStarted() {
		stationaryDialog = true;
		ShowBig();

		cameraSlider.value = 0.5f;
		sliderPrevValue = 0.5f;

		cameraSliderObj.gameObject.SetActive(true);
		prevDog.gameObject.SetActive(true);
		nextDog.gameObject.SetActive(true);

		FocusBtnMinus();
	}
	
	public void CloseUpEnded() {
		stationaryDialog = false;

		cameraSliderObj.gameObject.SetActive(false);
		prevDog.gameObject.SetActive(false);
		nextDog.gameObject.SetActive(false);
		
		FocusBtnPlus();
	}

	/// <summary>
	/// Rotates by the change in slider value, not by its absolute position. Moving from 0.5 to 0.7
	/// rotates by 0.2, and moving back rotates by -0.2.
	/// </summary>
	private void OnValueChange() {
		Camera.main.GetComponent<LookAtCam>().Rotate(cameraSlider.value - sliderPrevValue);
		sliderPrevValue = cameraSlider.value;
	}

	/// <summary>
	/// Moves both buttons up from the default y of -165 to -100. SetDefaultButtonsPosition puts
	/// them back.
	/// </summary>
	public void SetButtonsPositionToCenter() {
		switchBtn.transform.localPosition = new Vector3(-85, -100, 0);
		sellBtn.transform.localPosition = new Vector3(60, -100, 0);
	}

	public void SetDefaultButtonsPosition() {
		switchBtn.transform.localPosition = new Vector3(-85, -165, 0);
		sellBtn.transform.localPosition = new Vector3(60, -165, 0);
	}

	public void confirmBirdSellDialog() {
		// Selling is allowed only while the player owns more than one pet with this birdId.
		// Otherwise an OK dialog explains that this is the last of its kind.
		if (DataManager.GetInstanse().GetDogsCountByID(petData.birdId) > 1)
			DialogManager.GetInstance().ShowAlertDialog(null, string.Format(StringsConstants.sellBirdMessage, petData.name, petData.sellReward.valueObject.count),
														StringsConstants.ok, StringsConstants.cancel, false,
														sellBird, Cancel, null, false);
		else 
			DialogManager.GetInstance().ShowOkDialog(null, string.Format(StringsConstants.lastDogById, petData.specieName), StringsConstants.ok, 
													Cancel, null);
	}

	public void Cancel() {
		DialogManager.GetInstance().HideAlertDialog();
	}

	/// <summary>
	/// Collects the pet's wallet before it is sold, then shows the loading screen until the server
	/// replies. initSellBird is the success callback.
	/// </summary>
	public void sellBird() {
		birdController.gameObject.GetComponent<CurrencyCollector>().ClaimWallet();
		DialogManager.GetInstance().HideAlertDialog();
		DialogManager.GetInstance().ShowLoadingScreen();

		HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += new HttpClientManager.RequestOnSuccess(initSellBird);
		
		HttpClientManager.getInstance().SellBird(petData.userBirdId, requestObject, false);
	}

    public void initSellBird(object jsonObject) {
    	// Any status other than "ok" only removes the loading screen. All UI work from this
    	// callback is queued through RunOnMainThread rather than run directly.
    	if (!((System.Collections.IDictionary)jsonObject)["status"].ToString().Equals("ok")) {
    		GameScene.instance.RunOnMainThread(delegate { DialogManager.GetInstance().HideLoadingScreen(); });
    		return;
    	}
    	GameScene.instance.RunOnMainThread(RemovingBird);
    }

    /// <summary>
    /// Runs after the server confirms the sale. It grants the sell reward, reports the sell action,
    /// removes the pet from the scene, then closes the loading screen, this dialog and any
    /// close-up.
    /// </summary>
    public void RemovingBird() {
		List<RewardData> rewardDataList = new List<RewardData>();
    	rewardDataList.Add(petData.sellReward);
    	RewardManager.GetInstance().AddAllRewards(rewardDataList);

		ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_SELL_BIRD, petData, false);

		GameScene.instance.RemoveBirdById(petData.userBirdId);
		DialogManager.GetInstance().HideLoadingScreen();
		Hide();

      if (GameModeManager.instance.IsCloseUpView()) {
        GameModeManager.instance.EndCloseUpView();
      }
    }

	/// <summary>
	/// Offers two destinations. The INVENTORY and OTHER_CAGE choices lead to MoveBirdToInventory
	/// and initSwitch, in the same argument order the sell confirmation uses for its OK and cancel
	/// handlers.
	/// </summary>
	public void Move() {
		DialogManager.GetInstance().ShowAlertDialog("Move Dog", StringsConstants.MOVE_BIRD, StringsConstants.INVENTORY, StringsConstants.OTHER_CAGE, true,
						MoveBirdToInventory, initSwitch, null, true);
	}

	/// <summary>
	/// During a close-up the dialog stays open. The cage-switch dialog then receives the user's
	/// cages, the current cage index, this pet and the number of cage levels.
	/// </summary>
	public void initSwitch() {
		birdController.gameObject.GetComponent<CurrencyCollector>().ClaimWallet();
		DialogManager.GetInstance().HideAlertDialog();

      if (!GameModeManager.instance.IsCloseUpView()) {
			Hide();
		}
		GameScene.instance.cagesSwitchDialogScript.Show();
		GameScene.instance.cagesSwitchDialogScript.InitSwitchCageView(DataManager.GetInstanse().userData.cages, DataManager.GetInstanse().GetUserCurCage().index,
            petData, DataManager.GetInstanse().userData.configData.cageLevelsList.Count, true, false, false);
	}

	public void MoveBirdToInventory() {
		birdController.gameObject.GetComponent<CurrencyCollector>().ClaimWallet();
		DialogManager.GetInstance().HideAlertDialog();
		
		// A full inventory blocks the move. For example, with a limit of 20 and 20 pets already
		// stored, only a toast is shown and the dialog stays open. Otherwise the loading screen is
		// shown and the pet is handed to InventoryManager.
		if(InventoryManager.GetInstance().GetInventoryCreatureList().Count >= DataManager.GetInstanse().userData.userInventoryBirdsLimit) {
			util.Util.ShowToastMassage(StringsConstants.INVENTORY_LIMITATION, Color.white, util.UtilConstants.TOAST_TIME);
        }
        else{
          Hide();
          
          if(GameModeManager.instance.IsCloseUpView()) {
            GameModeManager.instance.EndCloseUpView();
          }
          
          DialogManager.GetInstance().ShowLoadingScreen();
          
          InventoryManager.GetInstance().addCreatureToInventory(petData);
        }
	}

	/// <summary>
	/// Any gender value other than male is shown as female, with its icon and name colour.
	/// </summary>
	private void setSex(DogAI birdController) {
		if(petData.gender == data.BirdData.male) {
			birdSexSprite.spriteName = MALE_SPRITE;
			birdSexSpriteSmall.spriteName = MALE_SPRITE;
			titleSmall.color = maleNameColor;
			birdName.color = maleNameColor;
		}
		else {
			birdSexSprite.spriteName = FEMALE_SPRITE;
			birdSexSpriteSmall.spriteName = FEMALE_SPRITE;
			titleSmall.color = femaleNameColor;
			birdName.color = femaleNameColor;
		}
	}
	
	/// <summary>
	/// Outside local view the owner actions are hidden. In local view only adults get the enabled
	/// sell styling; younger pets get the faded styling and lose the pressed sprite.
	/// </summary>
	public void SetButtonsView() {
		if(util.Global.currentViewMode == util.Global.ViewMode.Local) {
			switchBtn.gameObject.SetActive(true);
			sellBtn.gameObject.SetActive(true);
			infoBtn.gameObject.SetActive(true);
			renameBtn.gameObject.SetActive(true);
			if(petData.age == data.BirdData.adult){
				EnableSellButton();
			}else{
				DisableSellButton();
				sellBtn.pressedSprite = null;
			}
		}
		else{
			switchBtn.gameObject.SetActive(false);
			sellBtn.gameObject.SetActive(false);
			infoBtn.gameObject.SetActive(false);
			breedBtn.gameObject.SetActive(false);
			renameBtn.gameObject.SetActive(false);
		}
	}

  /// <summary>
  /// Paints every button state with sellBtnColor and fades the coin and exp icons and the give
  /// label.
  /// </summary>
  public void DisableSellButton() {
    sellBtn.defaultColor = sellBtnColor;
    sellBtn.hover = sellBtnColor;
    sellBtn.pressed = sellBtnColor;
    sellBtn.disabledColor = sellBtnColor;
    sellCoinSprite.alpha = 0.5f;
    sellExpSprite.alpha = 0.5f;

    giveLabel.alpha = 0.7f;
  }

  /// <summary>
  /// Sets the button and icon colours back to white and makes the give label fully opaque again.
  /// </summary>
  public void EnableSellButton() {
    sellBtn.defaultColor = Color.white;
    sellBtn.hover = Color.white;
    sellBtn.disabledColor = Color.white;
    sellCoinSprite.color = Color.white;
    sellExpSprite.color = Color.white;

    giveLabel.alpha = 1.0f;
  }

	/// <summary>
	/// In local view the button stays visible but uses the disabled sprite and label, and its
	/// BoxCollider is turned off so touches no longer reach it.
	/// </summary>
	public void DisableBreedButton() {
		if(util.Global.currentViewMode != util.Global.ViewMode.Local) {
			breedBtn.gameObject.SetActive(false);
		}
		else{
			breedBtn.gameObject.SetActive(true);
			breedBtn.normalSprite = "btn_disabled";
			breedBtnLabel.gameObject.SetActive(false);
			breedDisabledBtnLabel.gameObject.SetActive(true);

			breedBtn.GetComponent<BoxCollider>().enabled = false;
		}
	}

	public void EnableBreedButton() {
		breedBtn.gameObject.SetActive(true);
		breedBtn.normalSprite = "btn_pink";
		breedBtnLabel.gameObject.SetActive(true);
		breedDisabledBtnLabel.gameObject.SetActive(false);
		
		breedBtn.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Teenage is checked first, so it overrides the gender colour.
	/// </summary>
	private void setBackground(data.BirdData birdData) {
		if(birdData.age == data.BirdData.teenage) {
			bgOverSprite.color = teenColor;
		}
		else if(birdData.gender == data.BirdData.male) {
			bgOverSprite.color = maleColor;
		}
		else {
			bgOverSprite.color = femaleColor;
		}
	}

	 public void setHappyness(float persent) {
        happyProgressBar.value = persent;
        happySliderSmall.value = persent;
    }

    public void setHunger(float persent) {
       	hungerProgressBar.value = persent;
       	hungerSliderSmall.value = persent;
    }

	/// <summary>
	/// Hides this dialog before opening the rename dialog for the same pet object.
	/// </summary>
	public void RenameBird() {
		Hide();
        DialogManager.GetInstance().ShowBirdRenameDialog(birdController.gameObject);
	}

	/// <summary>
	/// The feather price comes from the remaining age-change time. With enough feathers the grow is
	/// applied; otherwise a toast appears when payments are disabled, or the buy-feathers dialog
	/// opens.
	/// </summary>
	public void InstantGrow() {
  	int instantGrowFeather = util.Util.CalculateSpeedUpFeatherBasedOnRemainingTime(petData.ageChangeTimeSeconds);
    
    if(DataManager.GetInstanse().userData.feather >= instantGrowFeather) {
  		Hatch(instantGrowFeather);
  	}
  	else if(DataManager.GetInstanse().userData.configData.disablePayment) {
  		util.Util.ShowToastMassage(StringsConstants.HAVE_NOT_MONEY, Color.white, util.UtilConstants.TOAST_TIME);
  	}
  	else{
  		DialogManager.GetInstance().ShowBuyFeatherDialog();
  	}
	}
    
  /// <summary>
  /// Same decision as InstantGrow, priced on breedRestTime. Opening the buy dialog here also
  /// re-enables UI touches and disables the shop's touches.
  /// </summary>
  public void NextBreedSpeedup() {
  	int instantBreedFeather = util.Util.CalculateSpeedUpFeatherBasedOnRemainingTime(petData.breedRestTime);
    
    if(DataManager.GetInstanse().userData.feather >= instantBreedFeather) {
  		InstantBreed(instantBreedFeather);
  	}
  	else if(DataManager.GetInstanse().userData.configData.disablePayment) {
  		util.Util.ShowToastMassage(StringsConstants.HAVE_NOT_MONEY, Color.white, util.UtilConstants.TOAST_TIME);
  	}
  	else{
  		DialogManager.GetInstance().ShowBuyFeatherDialog();
        GameScene.instance.GetComponent<InputController>().EnableUITouches();
        GameScene.instance.ShopDialogScript.DisableShopTouches();
  	}
    
  }

	/// <summary>
	/// Closes any alert, then on the main thread clears the rest time, adds the price to
	/// ActionManager's breed speed-up total, reports the action with that price and syncs the cage.
	/// Exceptions are sent to SendLog instead of propagating.
	/// </summary>
	public void InstantBreed(int instantBreedFeather) {
      if(DialogManager.GetInstance().alertDialog != null) {
        DialogManager.GetInstance().HideAlertDialog();
      }

      GameScene.instance.RunOnMainThread(delegate {
      try {
          // The dialog stays open only while a close-up is active.
          if(!GameModeManager.instance.IsCloseUpView()) {
            Hide();
          }

        petData.breedRestTime = 0;

        ActionManager.getInstanse().breedSpeedUpFeather += instantBreedFeather;
        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_INSTANT_GROW, instantBreedFeather, false);

        GameScene.instance.callSyncCage();
      }catch (Exception exp) {
              HttpClientManager.getInstance().SendLog(exp);
      }
      });
	}

	/// <summary>
	/// Closes any alert and hands the actual grow to GameScene.instantGrow on the main thread.
	/// Exceptions are logged the same way as in InstantBreed.
	/// </summary>
	public void Hatch(int instantGrowFeather) {
        if(DialogManager.GetInstance().alertDialog != null) {
            DialogManager.GetInstance().HideAlertDialog();
        }

        GameScene.instance.RunOnMainThread(delegate {
        try {
          GameScene.instance.instantGrow(birdController, instantGrowFeather, true);
        }catch (Exception exp) {
                    HttpClientManager.getInstance().SendLog(exp);
            }
        });
	}

    /// <summary>
    /// Returns true when any world hit lands on an object with a DogAI component. UI hits are not
    /// examined.
    /// </summary>
    public override bool CheckTouch(Vector2 touchPosition, RaycastHit[] worldHits, RaycastHit[] uiHits) {
		for(int i = 0; i < worldHits.Length; i++) {
        	if(worldHits[i].transform != null && worldHits[i].transform.GetComponent<DogAI>() != null) {
				return true;
			}
        }
        return false;
    }
	public override void Hide() {
		base.Hide();
	}
}
