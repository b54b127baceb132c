/*
 * Drives one room slot in a room list: it shows that room's name, level, bird count and wall and
 * floor textures, and toggles the collect, go, move and add-room overlays. It also runs the
 * player's actions on that room: buying it, switching the view to it, moving a bird, egg or item
 * into it, claiming its coins and making it the first room. Each action reads the cage at `index`
 * in the user's cage list in DataManager, or in the current friend's list in friend mode. Server
 * calls go through HttpClientManager, and their callbacks change UI and data inside
 * gameScene.RunOnMainThread. Update polls CurrencyCollectorFactory's per-cage budget while
 * canUpdate is true.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using loader;
using manager;
using util;
using item;
using data;

/// <summary>
/// Set index, price, level and cagesConfig and call initCageCell before the purchase, move or
/// collect handlers run, because those handlers dereference gameScene and cagesDialogScript.
/// </summary>
public class CageCell : MonoBehaviour {

    public UILabel roomLevel;
    public UILabel birdCount;
    public UILabel roomName;
    public UILabel lockedLevel;
    public UIButton cageBtn;
    public UISprite cageCellBg;
    public BoxCollider boxCollider;
    public CageData cageData;
    public GameObject cagesSwitchDialog;
    public CagesDialog cagesDialogScript;
    GameScene gameScene;
    public UIButton setDefaultBtn;
    public UIButton collectBtn;
    public UISprite defaultBtnBg;
    public GameObject texturesContainer;
    public GameObject AddRoomContainer;
    public GameObject GoContainer;
    public GameObject MoveContainer;
    public UILabel goLabel;
    public UILabel moveLabel;
    public UILabel addRoomLabel;
    public UITexture floorTexture;
    public UITexture wallTexture;
    public UILabel roomCollectLabel;
    public UISprite roomNameBg;
    public UISprite curRuumBg;
    public UILabel cageBuyPrice;
    /// <summary>
    /// When this is false, Update skips the budget poll, so the collect button stays in its last
    /// state.
    /// </summary>
    public bool canUpdate = false;
    /// <summary>
    /// One instance is kept and reused by every SotrCagesShowDialog sort.
    /// </summary>
    CagesComparator cagesComparator = new CagesComparator();

    /// <summary>
    /// Position of this room in the user's or friend's cage list; BuyCage also uses it to index
    /// configData.cageLevelsList.
    /// </summary>
    public int index { get; set; }

    /// <summary>
    /// Cost in coins or feathers; cagesConfig.type decides which currency ShowDialog and
    /// addCageSuccess use.
    /// </summary>
    public int price { get; set; }

    /// <summary>
    /// Player level needed to buy this room; ShowDialog refuses when userData.level is lower.
    /// </summary>
    public int level { get; set; }

    public CageLevelData cagesConfig { get; set; }

    public void setBirdCount(int count) {
        birdCount.text = count.ToString();
    }

    public void setLockedLevel(int level) {
        this.lockedLevel.text = string.Format(StringsConstants.UNLOCKS_AT_LEVEL, level.ToString());
    }

    public void ShowRoomNameBg() {
        roomNameBg.gameObject.SetActive(true);
    }

    public void HideRoomNameBg() {
        roomNameBg.gameObject.SetActive(false);
    }

    public void ShowCageLevel(int level) {
        roomLevel.gameObject.SetActive(true);
        roomLevel.text = StringsConstants.LV + level.ToString();
    }

    public void HideCageLevel() {
        roomLevel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the collect button only once the accrued amount passes a share of this room's coin cap
    /// at its current upgrade level.
    /// </summary>
    public void ShowRoomCollectButton(float collectAmount) {
        CageUpgrade cageUpgrade = DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().userData.cages[index].level,
                DataManager.GetInstanse().userData.cages[index].cageId);
        // With an illustrative cap of 1000 and a factor of 0.25, the threshold is 250: an amount
        // of 250 hides the button because the test is strict, and 251 shows it.
        float sowPercentage = cageUpgrade.coinCap * UtilConstants.COLLECT_BUTTON_SHOW_PERCENTAGE;
        if (collectAmount > sowPercentage) {
            collectBtn.gameObject.SetActive(true);
            this.roomCollectLabel.text = ((int)collectAmount).ToString();
            // Update calls this every frame, so clearing first keeps a single ColelctCoins handler
            // instead of stacking a new one each frame.
            collectBtn.onClick.Clear();
            EventDelegate.Add(collectBtn.onClick, ColelctCoins);
            // Collect and Go share the spot: showing collect hides Go, and HideRoomCollectButton
            // brings Go back for rooms that are not current.
            HideGoContainer();
        }else {
            HideRoomCollectButton();
        }
    }

    /// <summary>
    /// Claims this room's accrued coins; the current room and any other room are credited by
    /// different paths, and both paths then clear the budget entry.
    /// </summary>
    public void ColelctCoins() {
        // The budget is truncated to whole coins, so 12.9 pays 12.
        int amount = (int)CurrencyCollectorFactory.instance.budgetPerCage[index];
        // For the room being viewed, CurrencyCollectorFactory.ClaimBudget does the crediting, and
        // only the birds' collected amounts are reset here.
        if (index == DataManager.GetInstanse().GetUserCurCage().index)
        {
            CurrencyCollectorFactory.instance.ClaimBudget();
            for (int i = 0; i < DataManager.GetInstanse().userData.cages[index].birdDataList.Count; i++)
            {
                DataManager.GetInstanse().userData.cages[index].birdDataList[i].collectedAmount = 0;
            }

        }
        else
        {
            for (int i = 0; i < DataManager.GetInstanse().userData.cages[index].birdDataList.Count; i++)
            {
                DataManager.GetInstanse().userData.cages[index].birdDataList[i].collectedAmount = 0;
            }

            // The shared request cage id is pointed at this room before the add-coin action and
            // the goal update run.
            HttpClientManager.getInstance().userCageId = DataManager.GetInstanse().userData.cages[index].userCageId;
            AnalyticsManager.instance.LogEventRoomCoinClaim(index, amount);
            SoundManager.getInstance().playSound(SoundManager.getInstance().GetRandomSoundNameByKey(SoundManager.PICK_COINS), gameScene.clickSoundSource, false);


            ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_COIN_BY_CAGE, amount, false);
            GoalManager.getInstance().ClaimCoin(amount, 0);
        }

        // Both paths end here: the button hides, the budget entry for this index is zeroed so
        // Update stops reshowing the button, and the coin animation plays from this cell.
        HideRoomCollectButton();
        CurrencyCollectorFactory.instance.budgetPerCage[index] = 0;
        Util.AnimateMoney(amount, true, transform, true, 0, false, CoinPrefab.Type.Coin);
        ParticlesManager.GetInstance().Create(ParticlesManager.COIN_PARTICLES_2D, transform.position, false, true, 0);

    }

    public void HideRoomCollectButton() {
        collectBtn.gameObject.SetActive(false);
        // The current room never shows Go, since the player is already in it.
        if (index != DataManager.GetInstanse().GetUserCurCage().index)
        {
            ShowGoContainer();
        }
    }

    public void ShowAddRoomContainer() {
        AddRoomContainer.SetActive(true);
    }

    public void HideAddRoomContainer() {
        AddRoomContainer.SetActive(false);
    }

    public void InitTextures(bool isFriendMode = false) {
        ShowTexturesContainer();
        SetCellImage(isFriendMode);
    }

    public void ShowTexturesContainer() {
        texturesContainer.SetActive(true);
    }

    public void HideTexturesContainer() {
        texturesContainer.SetActive(false);
    }

    /// <summary>
    /// The name is written into the locked-level label as well, and that label is hidden, so an
    /// owned room shows only roomName.
    /// </summary>
    public void setCageName(string name) {
        lockedLevel.text = name;
        lockedLevel.gameObject.SetActive(false);
        roomName.gameObject.SetActive(true);
        roomName.text = name;
    }

    /// <summary>
    /// Builds "&lt;themeId&gt;.png" names from the "wall" and "floor" theme entries of the own or
    /// friend cage at index, then loads both from the backgrounds URL.
    /// </summary>
    public void SetCellImage(bool isFriendMode = false) {
        string wallName = string.Empty;
        string floorName = string.Empty;
        if (!isFriendMode)
        {
            if (DataManager.GetInstanse().userData.cages[index].themeDataList != null)
            {
                wallName = DataManager.GetInstanse().userData.cages[index].themeDataList["wall"].themeId + ".png";
                floorName = DataManager.GetInstanse().userData.cages[index].themeDataList["floor"].themeId + ".png";
            }
        }
        else
        {
            if (DataManager.GetInstanse().userData.currentFriend.Cages[index].themeDataList != null)
            {
                wallName = DataManager.GetInstanse().userData.currentFriend.Cages[index].themeDataList["wall"].themeId + ".png";
                floorName = DataManager.GetInstanse().userData.currentFriend.Cages[index].themeDataList["floor"].themeId + ".png";
            }
        }

        // When the theme list is null the names stay empty and no load starts, so the textures
        // keep whatever they showed before.
        if (!wallName.Equals(string.Empty) && !floorName.Equals(string.Empty))
        {
            AssetManager.GetInstance().LoadImage(UtilConstants.CAGES_BACKGROUNDS_URL + wallName, UtilConstants.CAGES_BACKGROUND_PATH, ImgDownloadCompleteWall);
            AssetManager.GetInstance().LoadImage(UtilConstants.CAGES_BACKGROUNDS_URL + floorName, UtilConstants.CAGES_BACKGROUND_PATH, ImgDownloadCompleteFloor);
        }

    }

    public void ImgDownloadCompleteWall(string path) {
        // The load may finish after this cell is destroyed; Unity's overloaded equality reports a
        // destroyed object as null, so the callback stops here.
        if (this == null) return;
        if (wallTexture == null) {
            // Falls back to a UITexture on this GameObject; with none there the image is dropped.
            wallTexture = GetComponent<UITexture>();
            if (wallTexture == null) {
                return;
            }
        }
        // The loader stores finished downloads keyed by the same path that is passed back here.
        wallTexture.mainTexture = DataLoader.getInstance().textures[path];
    }

    public void ImgDownloadCompleteFloor(string path) {
        if (this == null) return;
        if (floorTexture == null) {
            floorTexture = GetComponent<UITexture>();
            if (floorTexture == null) {
                return;
            }
        }
        // Same lookup as the wall callback, keyed by the path this floor load passed back.
        floorTexture.mainTexture = DataLoader.getInstance().textures[path];
    }

    public UILabel BirdCount {
        get {
            return this.birdCount;
        }
    }

    public UILabel LockedLevel {
        get {
            return lockedLevel;
        }
    }

    public void Start() {
        addRoomLabel.text = StringsConstants.ADD_ROOM;
        goLabel.text = StringsConstants.GO;
        moveLabel.text = StringsConstants.MOVE;
    }

    public void Update() {
        // The ContainsKey check keeps rooms with no budget entry from throwing while the cell
        // polls every frame.
        if(canUpdate && CurrencyCollectorFactory.instance.budgetPerCage.ContainsKey(index)) {
            // The budget is cast to int first, so the threshold check in ShowRoomCollectButton
            // sees whole coins only.
            ShowRoomCollectButton((int)CurrencyCollectorFactory.instance.budgetPerCage[index]);
        }
    }

    public void ShowMoveContainer() {
        // Moving things between rooms is not offered while viewing a friend.
        if (Global.currentViewMode != Global.ViewMode.viewModeFriend)
        {
            MoveContainer.SetActive(true);
        }
    }

    public void HideMoveContainer() {
        MoveContainer.SetActive(false);
    }

    public void ShowGoContainer() {
        GoContainer.SetActive(true);
    }

    public void HideGoContainer() {
        GoContainer.SetActive(false);
    }

    /// <summary>
    /// Caches the scene and dialog references from GameScene.instance, so GameScene must exist
    /// before this runs.
    /// </summary>
    public void initCageCell() {
        gameScene = GameScene.instance;
        cagesSwitchDialog = gameScene.cagesSwitchDialogScript.gameObject;
        cagesDialogScript = gameScene.cagesDialogScript.GetComponent<CagesDialog>();
    }

    /// <summary>
    /// Asks for confirmation; OK runs orderCages to make this room first, and Cancel only closes
    /// the alert.
    /// </summary>
    public void SetDefaultCage()
    {
        DialogManager.GetInstance().ShowAlertDialog(StringsConstants.orderCageDialogTitle, StringsConstants.orderCageDialogDesc, StringsConstants.ok, StringsConstants.cancel, false, orderCages, () =>
         {
             DialogManager.GetInstance().HideAlertDialog();
         }, null, false);
    }

    /// <summary>
    /// Checks level first, then the balance in the currency named by cagesConfig.type; a type that
    /// is neither coin nor diamond does nothing.
    /// </summary>
    public void ShowDialog() {
        int coins = DataManager.GetInstanse().userData.coin;
        int feathers = DataManager.GetInstanse().userData.feather;

        if (DataManager.GetInstanse().userData.level < this.level) {
            DialogManager.GetInstance().ShowOkDialog(null, string.Format(StringsConstants.cantBuy, level), StringsConstants.ok, Cancel, null);
        } else {
            if (cagesConfig.type.Equals(CageLevelData.TYPE_COIN)) {
                // A balance equal to the price is enough: at price 500, 499 coins gives the
                // out-of-coins toast and 500 opens the buy prompt.
                if (coins < price) {
                    Util.ShowToastMassage(StringsConstants.OUT_OF_COINS, Color.white, UtilConstants.TOAST_TIME);
                } else {
                    DialogManager.GetInstance().ShowAlertDialog(null, string.Format(StringsConstants.newCageMessage, price, "coins"), StringsConstants.BUY, StringsConstants.cancel, false, BuyCage, Cancel, null, false);
                }
            } else if (cagesConfig.type.Equals(CageLevelData.TYPE_DIAMOND)) {
                // Diamond-type rooms are paid in feathers; when short, the feather shop opens
                // instead of a toast.
                if (feathers < price) {
                    DialogManager.GetInstance().ShowBuyFeatherDialog();
                } else {
                    DialogManager.GetInstance().ShowAlertDialog(null, string.Format(StringsConstants.newCageMessage, price, "feathers"), StringsConstants.BUY, StringsConstants.cancel, false, BuyCage, Cancel, null, false);
                }
            }
        }
    }

    public void Cancel() {
        DialogManager.GetInstance().HideAlertDialog();
    }

    /// <summary>
    /// Checks the coin balance whatever cagesConfig.type is.
    /// </summary>
    public void BuyCageIfNotMoney() {
        DialogManager.GetInstance().HideAlertDialog();
        int coins = DataManager.GetInstanse().userData.coin;
        if (coins < price) {
            Util.ShowToastMassage(StringsConstants.OUT_OF_COINS, Color.white, UtilConstants.TOAST_TIME);
        }
        else {
            BuyCage();
        }
    }

    /// <summary>
    /// Closes both dialogs and shows the loading screen; addCageSuccess or addCageError removes it.
    /// </summary>
    public void BuyCage() {
        DialogManager.GetInstance().HideAlertDialog();
        cagesDialogScript.Hide();
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += addCageSuccess;
        requestObject.onError += addCageError;

        DialogManager.GetInstance().ShowLoadingScreen();
        // The config list is read at the same index as this cell, so cell order must match
        // cageLevelsList order.
        HttpClientManager.getInstance().addCage(DataManager.GetInstanse().userData.configData.cageLevelsList[index].cageId, requestObject);
    }

    public void addCageSuccess(System.Object jsonObject) {
        // HTTP callbacks are moved onto the main thread because they touch Unity objects and
        // shared user data.
        gameScene.RunOnMainThread(delegate {
            IDictionary data = (IDictionary)jsonObject;
            if (data.Contains("user_cage")) {
                 cageData = new CageData((IDictionary)data["user_cage"], index);
           
                // The new room is appended at the end, so cages[index] below is that room only
                // when the list held exactly index rooms before the Add.
                DataManager.GetInstanse().userData.cages.Add(cageData);
                Util.ShowToastMassage(StringsConstants.SUCCESSFULLY_BOUGHT, Color.white, UtilConstants.TOAST_TIME);
                // Goal tracking records the price only for coin rooms; feather rooms report 0
                // spent.
                GoalManager.getInstance().SpendCoin(cagesConfig.type.Equals(CageLevelData.TYPE_COIN) ? price : 0);
                // The server charges a room it sells: only the local balance changes here.
                if (cagesConfig.type.Equals(CageLevelData.TYPE_COIN)) {
                    DataManager.GetInstanse().userData.coin -= price;
                } else {
                    DataManager.GetInstanse().userData.feather -= price;
                }
                gameScene.UpdateSceneUIView();
                gameScene.setCage(null, DataManager.GetInstanse().userData.cages[index].userCageId);
                AnalyticsManager.instance.LogEventBuyNewRoom(index + 1, price);
            }
            // When the response lacks "user_cage", nothing is added and only the loading screen
            // closes.
            DialogManager.GetInstance().HideLoadingScreen();
        });
    }

    /// <summary>
    /// Ignores its argument, enables the bird-count label and resets it to 0.
    /// </summary>
    public void BirdsCountView(System.Object obj) {
        BirdCount.enabled = true;
        setBirdCount(0);
    }

    /// <summary>
    /// Shared error handler for buying, moving items and reordering rooms: it logs, closes the
    /// loading screen and shows the generic error.
    /// </summary>
    public void addCageError(string errorMessage) {
        UnityEngine.Debug.Log("Erroooor : " + errorMessage);
        gameScene.RunOnMainThread(delegate {
            DialogManager.GetInstance().HideLoadingScreen();
            DialogManager.GetInstance().ShowSomethingWentWrong();
        });
    }

    /// <summary>
    /// Friend mode switches within the friend's rooms; otherwise it switches within the user's own
    /// rooms and refreshes goals for the new room.
    /// </summary>
    public void SwitchCageOnClick()
    {
        try
        {
            if (Global.currentViewMode == Global.ViewMode.viewModeFriend)
            {
                gameScene.cagesSwitchDialogScript.Hide();
                gameScene.setCage(DataManager.GetInstanse().userData.currentFriend, DataManager.GetInstanse().userData.currentFriend.Cages[index].userCageId);
            }
            else
            {
                gameScene.cagesDialogScript.Hide();
                gameScene.setCage(null, DataManager.GetInstanse().userData.cages[index].userCageId);
                // GetUserCurCage is read after setCage, so the goals follow the room just switched
                // to.
                GoalManager.getInstance().UpdateCurrentCageGoals(DataManager.GetInstanse().GetUserCurCage());
            }
            
        } catch (Exception e) {
            // Any failure in the switch is logged and swallowed, so the dialogs may already be
            // hidden.
            UnityEngine.Debug.LogException(e);
        }
    }

    /// <summary>
    /// Switchs the egg cage.
    /// </summary>
    public void SwitchEggCage() {

        // Capacity is read from the bird-count label, so setBirdCount must have written a number
        // first; with petCount 6, a label of "6" blocks the move and "5" allows it.
        if (int.Parse(birdCount.text) >= DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().userData.cages[index].level, DataManager.GetInstanse().userData.cages[index].cageId).petCount) {
            Util.ShowToastMassage(string.Format(StringsConstants.CAGE_LIMITATION, DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().userData.cages[index].level,
                    DataManager.GetInstanse().userData.cages[index].cageId).petCount), Color.white, UtilConstants.TOAST_TIME);
        } else {
            int feathers = DataManager.GetInstanse().userData.feather;
            // The feather cost comes from the basket parrot's remaining age-change time.
            int feathersRequired = Util.CalculateSpeedUpFeatherBasedOnRemainingTime(QuestsBreedManager.GetInstance().nest.basketParrot.ageChangeTimeSeconds);
            if (feathers >= feathersRequired) {

                // The basket-claim action and the move both run only once the request succeeds.

                GameScene.instance.cagesSwitchDialogScript.Hide();
                // The dialogs close and close-up view ends before the request, whatever its
                // outcome.
                GameScene.instance.birdDialogScript.Hide();
                if (GameModeManager.instance.IsCloseUpView())
                    GameModeManager.instance.EndCloseUpView();

                DialogManager.GetInstance().ShowLoadingScreen();
                HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
                // The claim action is queued to the main thread first, and EggSwitchComplete
                // queues its own work after it.
                requestObject.onSuccess += delegate (object jsonObject) {
                    GameScene.instance.RunOnMainThread(delegate {
                        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_BASKET_CLAIM, feathersRequired, false);
                    });
                    EggSwitchComplete(jsonObject);
                };
                requestObject.onError += delegate (string errorMessage) {
                    GameScene.instance.RunOnMainThread(delegate {
                        DialogManager.GetInstance().HideLoadingScreen();
                        DialogManager.GetInstance().ShowSomethingWentWrong();
                    });
                };
                HttpClientManager.getInstance().ClaimBasketAndChangeParrotCage(CagesDialog.dogData.userBirdId, DataManager.GetInstanse().userData.cages[index].userCageId, requestObject);
            } else {
                DialogManager.GetInstance().ShowBuyFeatherDialog();
            }
        }
    }

    /// <summary>
    /// Moves the egg's data from the scene into the target room once the server has accepted the
    /// change.
    /// </summary>
    void EggSwitchComplete(System.Object jsonObject) {
        GameScene.instance.RunOnMainThread(delegate {
            // The Egg component is fetched before RemoveBirdById so its dogData is still reachable
            // when added to the target room.
            Egg egg = gameScene.getBirdById(CagesDialog.dogData.userBirdId).GetComponent<Egg>();
            // The room id string is parsed to int; a non-numeric userCageId would throw here.
            CagesDialog.dogData.cageId = Int32.Parse(DataManager.GetInstanse().userData.cages[index].userCageId);
            gameScene.RemoveBirdById(CagesDialog.dogData.userBirdId);
            DataManager.GetInstanse().userData.cages[index].addBirdData(egg.dogData);


            AnalyticsManager.instance.LogEventCreatureNurture(CagesDialog.dogData, index);

            cagesDialogScript.IsOpen = false;


            
            // Clears the nest's basket state after the move.
            QuestsBreedManager.GetInstance().nest.ClaimBasketAndCahngeCage();

            Util.ShowToastMassage(StringsConstants.changeCageSuccess, Color.white, UtilConstants.TOAST_TIME);

            // The bubble is hidden only when both the nest and its bubble exist.
            if (QuestsBreedManager.GetInstance().nest != null && QuestsBreedManager.GetInstance().nest.basketBubble != null)
            {
                QuestsBreedManager.GetInstance().nest.basketBubble.HideBubble();
            }
        });
    }

    /// <summary>
    /// Switchs the bird cage.
    /// </summary>
    public void SwitchBirdCage() {
        // Same label-based capacity check as SwitchEggCage, but with no feather cost.
        if (Int32.Parse(birdCount.text) >= DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().userData.cages[index].level, DataManager.GetInstanse().userData.cages[index].cageId).petCount) {
            Util.ShowToastMassage(string.Format(StringsConstants.CAGE_LIMITATION, DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().userData.cages[index].level, DataManager.GetInstanse().userData.cages[index].cageId).petCount), Color.white, UtilConstants.TOAST_TIME);
        } else {
            gameScene.cagesSwitchDialogScript.Hide();
            gameScene.birdDialogScript.Hide();
            if (GameModeManager.instance.IsCloseUpView())
                GameModeManager.instance.EndCloseUpView();


            DialogManager.GetInstance().ShowLoadingScreen();
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += SwitchCageHandle;

            // The move is logged with the from and to room indices before the server replies, so
            // it is recorded even when the request fails.
            AnalyticsManager.instance.LogCreatureMoveEvent(CagesDialog.dogData, DataManager.GetInstanse().GetUserCurCage().index, index);

            // cageId is set before the request is sent and is put back if the call fails.
            var movedData = CagesDialog.dogData;
            // The object and its previous id are captured in locals, so the error handler restores
            // that same bird even if CagesDialog.dogData is replaced meanwhile.
            var oldCageId = movedData.cageId;
            requestObject.onError += delegate (string errorMessage) {
                gameScene.RunOnMainThread(delegate {
                    movedData.cageId = oldCageId;
                    DialogManager.GetInstance().HideLoadingScreen();
                    DialogManager.GetInstance().ShowSomethingWentWrong();
                });
            };
            CagesDialog.dogData.cageId = Int32.Parse(DataManager.GetInstanse().userData.cages[index].userCageId);
            HttpClientManager.getInstance().ChangeParrotCage(CagesDialog.dogData.userBirdId, DataManager.GetInstanse().userData.cages[index].userCageId, requestObject);
        }
    }

    private void SwitchCageHandle(System.Object jsonObject) {
        // Defers the scene and data update to the main thread.
        gameScene.RunOnMainThread(BirdSwitchComplete);
    }

    private void BirdSwitchComplete() {
        // The DogAI is fetched before removal for the same reason as in EggSwitchComplete.
        DogAI dogAI = gameScene.getBirdById(CagesDialog.dogData.userBirdId).GetComponent<DogAI>();
        gameScene.RemoveBirdById(CagesDialog.dogData.userBirdId);
        DataManager.GetInstanse().userData.cages[index].addBirdData(dogAI.dogData);
        CageData cageData = DataManager.GetInstanse().userData.cages[index];
        // The bird is read back from the target room by userBirdId to supply the gene and the
        // parsed species to the two goal updates.
        GoalManager.getInstance().HandleGoal(37, 0, cageData.GetBirdDataByUserBirdId(CagesDialog.dogData.userBirdId).geneId, index.ToString());
        GoalManager.getInstance().HandleGoal(38, 0, Int32.Parse(cageData.GetBirdDataByUserBirdId(CagesDialog.dogData.userBirdId).specie), string.Empty);



        cagesDialogScript.IsOpen = false;
        Util.ShowToastMassage(StringsConstants.changeCageSuccess, Color.white, UtilConstants.TOAST_TIME);
    }

    /// <summary>
    /// Moves the item selected in the properties dialog to this room; the switch dialog closes even
    /// if the item is no longer in the scene.
    /// </summary>
    public void SwitchItemCage() {
        ItemController item = gameScene.GetItemById(ItemPropertiesDialog.userItemId);
        gameScene.cagesSwitchDialogScript.Hide();
        if (item == null) return;
        // The last standable item cannot leave: with a count of 1 a toast shows, and with 2 the
        // move goes ahead.
        if (item.itemData.isStandable && gameScene.GetStandableItemCount() <= 1) {
            Util.ShowToastMassage(StringsConstants.stickCountForSwitch, Color.white, UtilConstants.TOAST_TIME);
            return;
        }
        DialogManager.GetInstance().ShowLoadingScreen();
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += SwitchItemHandle;
        requestObject.onError += addCageError;
        HttpClientManager.getInstance().ChangeItemCage(ItemPropertiesDialog.userItemId, DataManager.GetInstanse().userData.cages[index].userCageId, requestObject);
        // Logged right after sending, before the server answers.
        AnalyticsManager.instance.LogItemMoveEvent(item.itemData.itemId, item.itemData.subCategory, DataManager.GetInstanse().GetUserCurCage().index, index);
    }

    public void SwitchItemHandle(System.Object jsonObject) {
        gameScene.RunOnMainThread(SwitchingItem);
    }

    /// <summary>
    /// Runs on the main thread after the server accepts the move.
    /// </summary>
    public void SwitchingItem() {
        DialogManager.GetInstance().HideLoadingScreen();
        ItemPropertiesDialog itemPropertiesDialog = LayoutManager.GetInstance().GetLayoutByName<ItemPropertiesDialog>(LayoutManager.ITEM_PROPERTIES);
        // The item is looked up again because it may have left the scene while the request was
        // pending; if it is gone, the data lists are left unchanged.
        ItemController item = gameScene.GetItemById(ItemPropertiesDialog.userItemId);
        if (item != null) {
            gameScene.removeItemById(ItemPropertiesDialog.userItemId);
            // The dialog's itemData object is moved from the current room's list to this room's
            // list.
            DataManager.GetInstanse().GetUserCurCage().itemDataList.Remove(itemPropertiesDialog.itemData);
            DataManager.GetInstanse().userData.cages[index].addItemData(itemPropertiesDialog.itemData);
        }
    }
    /// <summary>
    /// Shows the success toast and deactivates the switch and bird dialogs.
    /// </summary>
    public void closePanel(System.Object obj) {
        Util.ShowToastMassage(StringsConstants.changeCageSuccess, Color.white, UtilConstants.TOAST_TIME);
        cagesSwitchDialog.SetActive(false);
        gameScene.birdDialogScript.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the ids of the room now first and of this room so the server can swap their order.
    /// </summary>
    public void orderCages() {
        DialogManager.GetInstance().HideAlertDialog();
        // Ids are parsed to int, so a non-numeric userCageId throws before any request is sent.
        int curCageId = Int32.Parse(DataManager.GetInstanse().userData.cages[0].userCageId);
        int newCageId = Int32.Parse(DataManager.GetInstanse().userData.cages[index].userCageId);
        gameScene.cagesDialogScript.Hide();
        DialogManager.GetInstance().ShowLoadingScreen();
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += delegate (object jsonObject) {
            OrderCagesSuccess(jsonObject);
        };
        requestObject.onError += addCageError;
        HttpClientManager.getInstance().ChangeCagesOrder(curCageId, newCageId, requestObject);
    }

    /// <summary>
    /// On status "ok" it swaps the local order values, fixes up the gift box depending on which
    /// room the player is in, and then re-sorts and reopens the room dialog.
    /// </summary>
    public void OrderCagesSuccess(System.Object jsonObject) {
        gameScene.RunOnMainThread(delegate {
            DialogManager.GetInstance().HideLoadingScreen();
            IDictionary data = (IDictionary)jsonObject;
            if (data["status"].ToString().Equals("ok")) {
                int oldCageIndex = DataManager.GetInstanse().userData.curCage;
                // Setting the old first room to "1" and this room to "0" makes CagesComparator put
                // this room first.
                DataManager.GetInstanse().userData.cages[0].order = "1";
                DataManager.GetInstanse().userData.cages[index].order = "0";
                // curCage still holds the index from before the re-sort, so 0 means the player is
                // in the room that is losing first place.
                if (oldCageIndex == 0) {
                    // we live in first cage, now we gonna live in new one. we have to move first cage's items too. Except giftBox
                    ItemController giftBoxItem = gameScene.GetGiftBoxItem();
                    // The gift box, if any, moves with first place: it leaves the scene and the
                    // current room's list and goes to the new first room.
                    if (giftBoxItem != null) {
                        gameScene.removeItemById(giftBoxItem.itemData.userItemId);
                        DataManager.GetInstanse().GetUserCurCage().itemDataList.Remove(giftBoxItem.itemData);
                        DataManager.GetInstanse().userData.cages[index].addItemData(giftBoxItem.itemData);
                    }
                    SotrCagesShowDialog();
                } else if (oldCageIndex == index) {
                    // The player is in the room becoming first; the server may send it a gift box,
                    // which is added to the current room.
                    if (data.Contains("gift_box")) {
                        ItemData itemData = new ItemData((IDictionary)data["gift_box"]);
                        DataManager.GetInstanse().GetUserCurCage().itemDataList.Add(itemData);
                        // When the item's pack textures are already loaded, the box is placed at
                        // once; otherwise its resources are downloaded first.
                        if (DataManager.GetInstanse().itemsTextureList.ContainsKey(itemData.packId)) {
                            gameScene.AddItem(itemData);
                            DialogManager.GetInstance().HideLoadingScreen();
                            SotrCagesShowDialog();
                        } else {
                            try {
                                DialogManager.GetInstance().ShowLoadingScreen();
                                // The box is placed and the dialog reopened only in the download
                                // callback; an exception thrown while starting the download is
                                // logged and sent to the server.
                                DataLoader.getInstance().DownloadItemsResources((IDictionary)data["resources"], delegate {
                                    gameScene.AddItem(itemData);
                                    DialogManager.GetInstance().HideLoadingScreen();
                                    SotrCagesShowDialog();
                                });
                            } catch (Exception e) {
                                UnityEngine.Debug.Log(e.Message);
                                UnityEngine.Debug.Log(e.StackTrace);
                                HttpClientManager.getInstance().SendLog(e);
                                DialogManager.GetInstance().ShowSomethingWentWrong();
                            }
                        }
                    } else {
                        SotrCagesShowDialog();
                    }

                } else {
                    SotrCagesShowDialog();
                }
            }
        });
    }

    /// <summary>
    /// Re-sorts the shared cage list in place and then reopens the room dialog with it.
    /// </summary>
    public void SotrCagesShowDialog() {
        // The current room's id is captured before sorting, because the sort moves rooms and
        // curCage must be found again by id afterwards.
        String curUserCageId = DataManager.GetInstanse().GetUserCurCage().userCageId;
        List<CageData> cagesList = DataManager.GetInstanse().userData.cages as List<CageData>;
        // The cast is to List<CageData>; if userData.cages were another IList type, cagesList
        // would be null and Sort would throw.
        cagesList.Sort(cagesComparator);
        DataManager.GetInstanse().userData.setCurCageByCageId(curUserCageId);
        DialogManager.GetInstance().ShowCageDialog();
        gameScene.cagesDialogScript.InitView(cagesList, true, DataManager.GetInstanse().userData.level, DataManager.GetInstanse().userData.curCage, DataManager.GetInstanse().userData.configData.cageLevelsList.Count);
        Util.ShowToastMassage(StringsConstants.orderCageSuccess, Color.white, UtilConstants.TOAST_TIME);
    }

    /// <summary>
    /// Sorts rooms by their numeric order, then by numeric userCageId; both values are parsed on
    /// each comparison, so any non-numeric value throws.
    /// </summary>
    public class CagesComparator : IComparer<CageData> {
        public int Compare(CageData object1, CageData object2) {
            if (int.Parse(object1.order) < int.Parse(object2.order)) {
                return -1;
            } else if (int.Parse(object1.order) > int.Parse(object2.order)) {
                return 1;
            } else {
                // Ties use numeric id order: ids "9" and "12" sort as 9 then 12, whereas plain
                // string order would put "12" first.
                if (int.Parse(object1.userCageId) < int.Parse(object2.userCageId)) {
                    return -1;
                } else if (int.Parse(object1.userCageId) > int.Parse(object2.userCageId)) {
                    return 1;
                } else {
                    return 0;
                }
            }
        }
    }
}
