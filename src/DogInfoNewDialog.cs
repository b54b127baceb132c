/*
 * Shows a detail panel for one pet picked in the scene. Show copies the name, level, train points,
 * gene sprite, rarity stars and rarity card background from the pet's data, and asks the
 * PetLevelUpFood component on the same GameObject for the coin text, level-up text and progress
 * value. The pet image is fetched on a later Update: InitImageLoad sets a flag and remembers the
 * URL, Update starts the load, and ImgDownloadComplete applies the texture only if the returned
 * path ends in the same file name. Button handlers feed or pay cards for level-up, rename, move,
 * breed, show info or sell; selling claims the wallet, posts a request and removes the pet on the
 * main thread after an "ok" status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using loader;
using data;
using util;
using manager;

public class DogInfoNewDialog : SemiDialog
{
    public UISprite animatedArrow;

    public GameObject cardsRequiredContainer;
    public UISprite dogLEvelBg;
    public UILabel requiredCardsLabel;
    public UILabel grownToMaximum;
    public UILabel growWithCardLabel;
    public UILabel dogPoint;

    public UIButton giveAwayBtn;
    public UIButton moveBtn;
    public UIButton breedBtn;
    public UIButton renameBtn;
    public UIButton infoBtn;
    public UIButton growBtn;
    public UIButton cardBtn;

    public UISprite sex;
    public UISprite gene;
    public UISprite bg;

    public UILabel title;
    public UILabel dogLevel;
    public UILabel dogCoin;
    public UILabel growText;
    public UILabel growValue;
    public UILabel cardValue;
    public UITexture dogTexture;

    /// <summary>
    /// Set by Show, together with petData, which is this controller's dogData; button handlers read
    /// both, so they expect Show to have run first.
    /// </summary>
    public DogAI birdController;
    public BirdData petData;
    public UISlider dogLevelProgressBar;
    /// <summary>
    /// Sprite names for the gender icon and for the card background of rarity IDs 1 to 5.
    /// </summary>
    public static readonly string MALE_SPRITE = "male";
    public static readonly string FEMALE_SPRITE = "female";
    public static readonly string CARD_COMMON = "card_common_mini";
    public static readonly string CARD_UNCOMMON = "card_uncommon_mini";
    public static readonly string CARD_RARE = "card_rare_mini";
    public static readonly string CARD_EPIC = "card_epic_mini";
    public static readonly string CARD_LEGENDARY = "card_legendary_mini";

    /// <summary>
    /// Raised by InitImageLoad and consumed by the next Update, which starts exactly one load per
    /// request.
    /// </summary>
    private bool downloadImage = false;
    /// <summary>
    /// URL of the most recently requested image; ImgDownloadComplete compares its file name with
    /// the delivered path so a late callback for an earlier pet is ignored.
    /// </summary>
    private string downloadImageUrl;

    public UIGrid starGrid;
    public GameObject starPrefab;

    public static bool reopenFlag = false;

    /// <summary>
    /// Buttons are bound once here rather than in Show, so reopening the panel for another pet
    /// reuses the same handlers, which read the current birdController and petData.
    /// </summary>
    private void Awake()
    {
        EventDelegate.Add(giveAwayBtn.onClick, confirmBirdSellDialog);
        EventDelegate.Add(moveBtn.onClick, Move);
        EventDelegate.Add(breedBtn.onClick, Breed);
        EventDelegate.Add(renameBtn.onClick, RenameBird);
        EventDelegate.Add(infoBtn.onClick, Info);
        EventDelegate.Add(growBtn.onClick, InitFeedGrowButton);
        EventDelegate.Add(cardBtn.onClick, InitCardForGrowButton);
        stayAfterDialog = true;
    }

    public void ShowAnimatedArrow()
    {
        animatedArrow.gameObject.SetActive(true);
    }

    public void HideAnimatedArrow()
    {
        animatedArrow.gameObject.SetActive(false);
    }

    public void ShowAnimateCardButton()
    {
        cardBtn.GetComponent<TweenScale>().enabled = true;
    }

    /// <summary>
    /// Called from Hide so the card button's scale tween does not keep running while the panel is
    /// closed.
    /// </summary>
    public void HideAnimateCardButton()
    {
       cardBtn.GetComponent<TweenScale>().enabled = false;
    }
    void Start()
    {
        growText.text = StringsConstants.GROW;
        growWithCardLabel.text = StringsConstants.CARD_REQUIRED;
        grownToMaximum.text = StringsConstants.MAX_LEVEL;
    }

    /// <summary>
    /// In friend view mode nothing happens: the panel neither opens nor refreshes. When it is
    /// already open, base.Show is skipped and only the fields are refreshed for the new pet. The
    /// pet's GameObject must carry a PetLevelUpFood component, as its three getters are called
    /// unchecked.
    /// </summary>
    public void Show(DogAI birdAI)
    {
        if (Global.currentViewMode != Global.ViewMode.viewModeFriend)
        {
            if (!IsOpen)
            {
                base.Show(false);
            }
            this.birdController = birdAI;
            this.petData = this.birdController.dogData;
            this.title.text = petData.name;
            this.dogLevel.text = petData.level;
            this.dogPoint.text = petData.trainPoint.ToString();
            SetGeneImage(petData);
            InitImageLoad();
            // The ID passed is the one just stored in birdController, so the match check in
            // InitCoinGenerationLabel always passes here.
            InitCoinGenerationLabel(birdAI.gameObject.GetComponent<PetLevelUpFood>().GetCoinLabelValue(), birdController.dogData.userBirdId);
            // InitLevelUpLabel must run before InitLevelSlideBar: it decides whether the progress
            // bar is active, and the slide bar value is only written to an active bar.
            InitLevelUpLabel(birdAI.gameObject.GetComponent<PetLevelUpFood>().GetLevelUpLabelText());
            InitLevelSlideBar(birdAI.gameObject.GetComponent<PetLevelUpFood>().GetSlideBarValue());
            CreateStarView(petData);
            SetCardDynamicBgColorByRarityId(petData);
        }
    }

    /// <summary>
    /// IDs 1 to 5 pick one sprite each, e.g. rarityID 3 gives CARD_RARE; any other ID leaves the
    /// sprite from the previously shown pet in place.
    /// </summary>
    public void SetCardDynamicBgColorByRarityId(BirdData birdData)
    {
        if (birdData.rarityID == 1)
        {
            bg.spriteName = CARD_COMMON;
        }
        else if (birdData.rarityID == 2)
        {
            bg.spriteName = CARD_UNCOMMON;
        }
        if (birdData.rarityID == 3)
        {
            bg.spriteName = CARD_RARE;
        }
        if (birdData.rarityID == 4)
        {
            bg.spriteName = CARD_EPIC;
        }
        if (birdData.rarityID == 5)
        {
            bg.spriteName = CARD_LEGENDARY;
        }
    }

    /// <summary>
    /// One star per rarity point after clearing the old ones: rarityID 4 yields four stars, and
    /// zero or a negative ID yields none.
    /// </summary>
    public void CreateStarView(BirdData petData)
    {
        ClearStarView();
        for (int i = 0; i < petData.rarityID; i++)
        {
            CreateStarItem();
        }

    }

    /// <summary>
    /// Each star is added at 0.85 scale and the grid re-laid out after every add. On failure the
    /// error is logged and rethrown, so Reposition is skipped for that star.
    /// </summary>
    public void CreateStarItem()
    {
        try
        {
            UISprite starSpriteItem = NGUITools.AddChildOriginalScale(starGrid.gameObject, starPrefab).GetComponent<UISprite>();
            starSpriteItem.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            Debug.Log(e.StackTrace);
            throw e;
        }
        starGrid.Reposition();
    }

    /// <summary>
    /// Always removes child 0 until none remain; the loop ends only because each destroyed child
    /// leaves the grid's transform at once and childCount drops.
    /// </summary>
    public void ClearStarView()
    {
        while (starGrid.transform.childCount > 0)
        {
            NGUITools.Destroy(starGrid.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// The flag is cleared right after the call so the load is not repeated every frame.
    /// petData.Url is read at load time, so if Show ran for another pet in between, that newer
    /// pet's image is requested.
    /// </summary>
    void Update()
    {
        if (downloadImage)
        {
            AssetManager.GetInstance().LoadImage(petData.Url, petData.Path, ImgDownloadComplete);
            downloadImage = false;
        }
    }

    /// <summary>
    /// Does nothing at max level or when the pet has no PetLevelUpFood; otherwise hands the card
    /// button's GameObject to PayCardForLevelUp.
    /// </summary>
    public void InitCardForGrowButton()
    {

        if (birdController.dogData.IsMaxLevel())
        {
            return;
        }
        PetLevelUpFood cl = birdController.gameObject.GetComponent<PetLevelUpFood>();
        if (cl != null)
        {
            cl.PayCardForLevelUp(cardBtn.gameObject);
        }
    }

    public void ShowCardRewuiredContainer(int cardLabelText)
    {
        cardsRequiredContainer.SetActive(true);
        requiredCardsLabel.text = cardLabelText.ToString();
        
    }

    public void HideCardRewuiredContainer()
    {
        cardsRequiredContainer.SetActive(false);
    }

    /// <summary>
    /// Chooses one of three layouts. At max level the bar shows full, with no grow or card button.
    /// When PetLevelUpFood reports a requirement, the bar is hidden and the card button and
    /// required card count appear. Otherwise the grow button and bar show. Level and points are
    /// refreshed from petData even when birdController is null.
    /// </summary>
    public void InitLevelUpLabel(string labelText)
    {
        if (birdController != null)
        {
            if (birdController.dogData.IsMaxLevel())
            {
                growBtn.gameObject.SetActive(false);
                grownToMaximum.gameObject.SetActive(true);
                cardBtn.gameObject.SetActive(false);
                dogLEvelBg.gameObject.SetActive(true);
                HideCardRewuiredContainer();
                dogLevelProgressBar.gameObject.SetActive(true);
                dogLevelProgressBar.value = 1f;
                growWithCardLabel.gameObject.SetActive(false);
            }
            else if (birdController.gameObject.GetComponent<PetLevelUpFood>().RequirementForLevelUp())
            {
                growBtn.gameObject.SetActive(false);
                grownToMaximum.gameObject.SetActive(false);
                dogLevelProgressBar.gameObject.SetActive(false);
                dogLEvelBg.gameObject.SetActive(false);
                growWithCardLabel.gameObject.SetActive(true);
                cardBtn.gameObject.SetActive(true);
                growValue.text = labelText;
                cardValue.text = labelText;
                // The count comes from the next level's food data on the pet's PetLevelUpFood
                // component.
                ShowCardRewuiredContainer(birdController.gameObject.GetComponent<PetLevelUpFood>().petNextLevelFoodData.requiredCardCount);
            }
            else
            {
                growBtn.gameObject.SetActive(true);
                grownToMaximum.gameObject.SetActive(false);
                cardBtn.gameObject.SetActive(false);
                dogLevelProgressBar.gameObject.SetActive(true);
                HideCardRewuiredContainer();
                dogLEvelBg.gameObject.SetActive(true);
                growWithCardLabel.gameObject.SetActive(false);
                growValue.text = labelText;
                cardValue.text = labelText;
            }
        }
        this.dogLevel.text = petData.level;
        this.dogPoint.text = petData.trainPoint.ToString();
    }

    /// <summary>
    /// In the card-required layout the bar is inactive and the value is dropped. At max level it is
    /// active, so a call after InitLevelUpLabel, as in Show, replaces the 1 set there with the
    /// passed value.
    /// </summary>
    public void InitLevelSlideBar(float value)
    {
        if (dogLevelProgressBar.gameObject.activeSelf)
        {
            dogLevelProgressBar.value = value;
        }
    }

    /// <summary>
    /// Coin text is written only when userBirdId equals the shown pet's ID; updates for any other
    /// pet are ignored.
    /// </summary>
    public void InitCoinGenerationLabel(string labelValue, string userBirdId)
    {
        if (birdController != null && birdController.dogData.userBirdId.Equals(userBirdId))
        {
            dogCoin.text = labelValue;
        }
    }

    /// <summary>
    /// Compares the text from the last "/" onward: a URL ending "/12.png" and a path ending
    /// "/12.png" match, and the texture is looked up by the full path. A null URL or path, or
    /// differing file names, leaves the current texture unchanged.
    /// </summary>
    public void ImgDownloadComplete(string path)
    {
        string urlFile = null;
        string pathFile = null;
        if (downloadImageUrl != null && path != null)
        {
            urlFile = downloadImageUrl.Substring(downloadImageUrl.LastIndexOf("/"));
            pathFile = path.Substring(path.LastIndexOf("/"));
        }
        if (urlFile == null || pathFile == null || !urlFile.Equals(pathFile))
        {
            return;
        }
        // The this check is Unity's destroyed-object test; if the texture field is unset, a
        // UITexture on this GameObject is used instead, and without one the image is dropped.
        if (dogTexture == null && this != null)
        {
            dogTexture = this.GetComponent<UITexture>();
            if (dogTexture == null)
            {
                return;
            }
        }
        dogTexture.mainTexture = DataLoader.getInstance().textures[path];
    }

    /// <summary>
    /// The old texture is cleared at once so the previous pet's image is not shown while the new
    /// one loads.
    /// </summary>
    public void InitImageLoad()
    {
        downloadImage = true;
        downloadImageUrl = petData.Url;
        if (dogTexture != null)
        {
            dogTexture.mainTexture = null;
        }
    }

    /// <summary>
    /// Reports true as soon as any world hit carries a DogAI component; uiHits is not consulted.
    /// </summary>
    public override bool CheckTouch(Vector2 touchPosition, RaycastHit[] worldHits, RaycastHit[] uiHits)
    {
       for (int i = 0; i < worldHits.Length; i++)
	    {
            if (worldHits[i].transform != null)
		    {
                if (worldHits[i].transform.GetComponent<DogAI>() != null) {
                    return true;
                }
		    }
	    }

        return false;
    }

    public override void Hide()
    {
        HideAnimateCardButton();
        base.Hide();
    }

    /// <summary>
    /// The gene icon name is "gene_" followed by the ID, e.g. geneId 3 gives "gene_3".
    /// </summary>
    public void SetGeneImage(BirdData birdData)
    {
        this.gene.spriteName = "gene_" + birdData.geneId;
    }

    /// <summary>
    /// Reads the gender from petData, not from its parameter.
    /// </summary>
    private void setSex(DogAI birdController)
    {
        if (petData.gender == BirdData.male)
        {
            sex.spriteName = MALE_SPRITE;
        }
        else
        {
            sex.spriteName = FEMALE_SPRITE;
        }
    }

    /// <summary>
    /// Same guards as InitCardForGrowButton, but levels up by feeding through EatForLevelUp.
    /// </summary>
    public void InitFeedGrowButton()
    {

        if (birdController.dogData.IsMaxLevel())
        {
            return;
        }

        PetLevelUpFood cl = birdController.gameObject.GetComponent<PetLevelUpFood>();
        if (cl != null)
        {
            cl.EatForLevelUp();
        }
    }

    /// <summary>
    /// The panel hides before the rename dialog opens, which receives the pet's GameObject.
    /// </summary>
    public void RenameBird()
    {
        Hide();
        DialogManager.GetInstance().ShowBirdRenameDialog(birdController.gameObject);
    }

    /// <summary>
    /// Outside breed mode this panel hides, any close-up view ends, and the quests story dialog
    /// opens before its breed tab is checked and initialised. In breed mode only a toast is shown.
    /// </summary>
    public void Breed()
    {
        if (!GameModeManager.instance.IsBreedMode())
        {
            Hide();
            if (GameModeManager.instance.IsCloseUpView())
            {
                GameModeManager.instance.EndCloseUpView();
            }
            DialogManager.GetInstance().ShowQuestsStoryDialog(false);
            GameScene.instance.questStoryDialog.CheckBreedTab();
            GameScene.instance.questStoryDialog.InitBreedTab();
        }
        else{
            Util.ShowToastMassage(StringsConstants.nestBlocked, Color.white, UtilConstants.TOAST_TIME);
        }
    }

    /// <summary>
    /// A pet can be sold only while more than one pet with the same birdId exists; confirming calls
    /// sellBird. With the last one, an OK dialog naming the species is shown instead.
    /// </summary>
    public void confirmBirdSellDialog()
    {
            if(DataManager.GetInstanse().GetDogsCountByID(petData.birdId) > 1)
            {
                DialogManager.GetInstance().ShowAlertDialog(null, String.Format(StringsConstants.sellBirdMessage,petData.name,petData.sellReward.valueObject.count), StringsConstants.ok,StringsConstants.cancel,false,sellBird,Cancel,null,false);
            }else
            {
                DialogManager.GetInstance().ShowOkDialog(null,String.Format(StringsConstants.lastDogById,petData.specieName),StringsConstants.ok,Cancel,null);
            }
    }
    
    /// <summary>
    /// The response is cast to IDictionary and its "status" compared with "ok". Both outcomes are
    /// marshalled with RunOnMainThread; a failure only hides the loading screen and keeps the pet.
    /// </summary>
    public void initSellBird(object jsonObject)
    {
        if (!((System.Collections.IDictionary)jsonObject)["status"].ToString().Equals("ok"))
        {
            GameScene.instance.RunOnMainThread(delegate { DialogManager.GetInstance().HideLoadingScreen(); });
            return;
        }
        GameScene.instance.RunOnMainThread(RemovingBird);
    }
    
    /// <summary>
    /// The reward is granted and the sell action recorded before the pet is removed from the scene;
    /// the loading screen and this panel are hidden next, then any close-up view ends.
    /// </summary>
    public void RemovingBird()
    {
        List<RewardData> rewardList = new List<RewardData>();
        rewardList.Add(petData.sellReward);
        RewardManager.GetInstance().AddAllRewards(rewardList);
        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_SELL_BIRD, petData, false);
        GameScene.instance.RemoveBirdById(petData.userBirdId);
        DialogManager.GetInstance().HideLoadingScreen();
        Hide();
     
        if (GameModeManager.instance.IsCloseUpView())
        {
            GameModeManager.instance.EndCloseUpView();
        }
    }
    
    public void sellBird()
    {
        // The pet's wallet is claimed before the request is sent, whatever the server later
        // replies.
        birdController.gameObject.GetComponent<CurrencyCollector>().ClaimWallet();
        DialogManager.GetInstance().HideAlertDialog();
        // The loading screen stays up until the server replies; RemovingBird hides it after success.
        DialogManager.GetInstance().ShowLoadingScreen();
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        // Only a success callback is registered; initSellBird still checks the status inside the
        // response.
        requestObject.onSuccess += new HttpClientManager.RequestOnSuccess(initSellBird);
        HttpClientManager.getInstance().SellBird(petData.userBirdId, requestObject, false);
    }

    public void Cancel()
    {
        DialogManager.GetInstance().HideAlertDialog();
    }

    /// <summary>
    /// Nothing happens when no info dialog exists; otherwise it is shown and then filled with this
    /// pet's data.
    /// </summary>
    public void Info()
    {
        if (GameScene.instance.birdInfoDialog != null)
        {
            GameScene.instance.birdInfoDialog.Show();
            GameScene.instance.birdInfoDialog.InitBirdInfoView(petData);
        }
    }

    /// <summary>
    /// Confirming runs initSwitch; cancelling only hides the alert.
    /// </summary>
    public void Move()
    {
        DialogManager.GetInstance().ShowAlertDialog("Move Dog", StringsConstants.MOVE_BIRD,StringsConstants.MOVE,StringsConstants.cancel,false,initSwitch,manager.DialogManager.GetInstance().HideAlertDialog,null,true);
    }

    /// <summary>
    /// The wallet is claimed and the alert hidden; this panel hides only outside close-up view. The
    /// cage switch dialog then gets the user's cages, the current cage index, this pet and the
    /// number of cage levels.
    /// </summary>
    public void initSwitch()
    {
        birdController.gameObject.GetComponent<CurrencyCollector>().ClaimWallet();
        manager.DialogManager.GetInstance().HideAlertDialog();
     
        if (!GameModeManager.instance.IsCloseUpView())
        {
            Hide();
        }
 
        GameScene.instance.cagesSwitchDialogScript.Show();
        GameScene.instance.cagesSwitchDialogScript.InitSwitchCageView(DataManager.GetInstanse().userData.cages, DataManager.GetInstanse().GetUserCurCage().index, petData, DataManager.GetInstanse().userData.configData.cageLevelsList.Count, true, false, false);
    }

    /// <summary>
    /// In tutorial mode, once the opening tween is done, the pointer event fires when the tutorial
    /// target is the grow or the card button.
    /// </summary>
    public override void OnTweenComplete()
    {
        base.OnTweenComplete();
        if (InputController.instance.isTutorialMode && TutorialManager.instance != null && TutorialManager.instance.tutorialObject != null)
        {
            if ((TutorialManager.instance.tutorialObject).Equals(growBtn.gameObject) || (TutorialManager.instance.tutorialObject).Equals(cardBtn.gameObject))
            {
                EventManager.TriggerEvent(TutorialManager.POINT_ON_GAME_OBJECT_EVENT);
            }
        }
    }
}
