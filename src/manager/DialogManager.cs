/*
 * Fills in reusable dialog components held by the GameScene and hands them to DialogQueueManager
 * with a display mode. Force show opens a dialog at once, queue last and queue first make it wait
 * in the queue, and sub-dialog opens it above the current dialog without freeing the queue. Alerts
 * fall back to the LoadingScene's alert dialog when no GameScene exists, so errors can be shown
 * during loading. Most other calls read the cached static gameScene and need the game scene to be
 * loaded. Hide calls go straight to the dialog rather than through the queue.
 */
using UnityEngine;
using manager;
using System;
using System.Collections.Generic;
using util;

namespace manager
{
    public class DialogManager
    {

        private static DialogManager instance;
        private static GameObject dialogPrefab;
        private static GameObject levelUpPrefab;
        private static GameObject screenShotPrefab;
        /// <summary>
        /// This field is static and shared by every instance; GetInstance refreshes it only while
        /// it is null.
        /// </summary>
        public static GameScene gameScene;
        private static LoadingScene loadingScene;
        public AlertDialog alertDialog;

        private static EventDelegate.Callback okClick;
        /// <summary>
        /// Lets the breed tutorial event in ShowQuestsStoryDialog fire once per manager instance.
        /// </summary>
        private bool showTut = true;

        private DialogManager()
        {
        }

        /// <summary>
        /// Each call first caches GameScene.instance and the main camera's LoadingScene, but only
        /// if they are still null.
        /// </summary>
        public static DialogManager GetInstance()
        {
            if (gameScene == null)
            {
                gameScene = GameScene.instance;
            }
            if (loadingScene == null)
            {
                loadingScene = Camera.main.GetComponent<LoadingScene>();
            }
            // While no GameScene exists, every call builds a new manager, so instance fields such
            // as showTut and alertDialog start fresh each time.
            if (instance == null || gameScene == null)
            {
                instance = new DialogManager();
            }
            return instance;
        }

        /// <summary>
        /// The next GetInstance builds a new manager; the static scene references are kept.
        /// </summary>
        public static void ClearInstance()
        {
            instance = null;
        }

        public void ShowSomethingWentWrong()
        {
            // Set before the alert so it applies to this dialog; ShowAlertDialog sets it back to
            // "empty" after queuing.
            AnalyticsManager.DIALOG_PARAMETER_EXTENSION = "Something_went_wrong";
            // OK quits and cancel restarts; with no GameScene, quitting goes straight to
            // Application.Quit.
            ShowAlertDialog(null, StringsConstants.JSON_ERROR, StringsConstants.quit, StringsConstants.restart, false, () => { if (gameScene != null) gameScene.QuitApplication(); else Application.Quit(); }, GlobalScene.RestartGame);
        }

        public void ShowAlertDialog(string title, string description, string okLblText, string cancelLblText, bool isCloseBtnExists, EventDelegate.Callback okBtnClick, EventDelegate.Callback cancelBtnClick, Dialog.DialogAction onDialogClose = null, bool greenCancel = false)
        {
            // The same alert component is reused for every alert, so each call overwrites the
            // previous contents and handlers.
            if (gameScene != null)
            {
                alertDialog = gameScene.alertDialogScript;
            }
            else
            {
                alertDialog = loadingScene.alertDialogScript;
            }
            // The close handler runs once, on this alert's close, and then leaves the reused
            // dialog.
            alertDialog.Reset();
            if (onDialogClose != null)
            {
                // Captures the dialog in a local so the handler unsubscribes from the dialog it
                // was added to, even if the alertDialog field is later reassigned.
                AlertDialog shownAlert = alertDialog;
                Dialog.DialogAction closeOnce = null;
                closeOnce = () => { shownAlert.onHide -= closeOnce; onDialogClose(); };
                shownAlert.onHide += closeOnce;
            }
            alertDialog.setTitle(title);
            alertDialog.setDescription(description);
            alertDialog.setOkLabelText(okLblText);
            // Old handlers are removed first; without this, callbacks from earlier alerts would
            // also fire.
            alertDialog.okButton.onClick.Clear();
            alertDialog.cancelButton.onClick.Clear();
            alertDialog.closeButton.onClick.Clear();

            EventDelegate.Add(alertDialog.okButton.onClick, okBtnClick);

            // Added after the caller's handler, so the click sound follows it in the button's
            // list.
            EventDelegate.Add(alertDialog.okButton.onClick, AlertDialogOkSound);

            // A null cancel label hides the cancel button and centres the OK button horizontally,
            // keeping its height.
            if (cancelLblText != null)
            {
                alertDialog.setCancelLabelText(cancelLblText);
                alertDialog.cancelButton.gameObject.SetActive(true);
                EventDelegate.Add(alertDialog.cancelButton.onClick, cancelBtnClick);

                EventDelegate.Add(alertDialog.cancelButton.onClick, AlertDialogCancelSound);
            }
            else
            {
                alertDialog.cancelButton.gameObject.SetActive(false);
                alertDialog.okButton.transform.localPosition = new Vector2(0,alertDialog.okButton.transform.localPosition.y);
            }
            if (isCloseBtnExists)
            {
                alertDialog.closeButton.gameObject.SetActive(true);
                // The close button only hides the alert and plays the cancel sound; neither the OK
                // nor the cancel callback is run.
                EventDelegate.Add(alertDialog.closeButton.onClick, HideAlertDialog);

                EventDelegate.Add(alertDialog.closeButton.onClick, AlertDialogCancelSound);
            }
            else
            {
                alertDialog.closeButton.gameObject.SetActive(false);
            }

            if (greenCancel)
            {
                alertDialog.ChangeToGreenCancel();
            }

            // Alerts are always forced open rather than queued.
            DialogQueueManager.instance.PrepareDialog(alertDialog, Dialog.MODE_TYPE_FORCE_SHOW);
            // Reset after queuing so a later dialog doesn't inherit an extension set for this one.
            AnalyticsManager.DIALOG_PARAMETER_EXTENSION = "empty";
        }

        private void AlertDialogOkSound()
        {
            // Silent when no GameScene exists, since the sound source lives on the GameScene.
            if (gameScene != null)
            {
                SoundManager.getInstance().playSound(
                    SoundManager.getInstance().GetRandomSoundNameByKey(SoundManager.CLICK_CONFIRM),
                    gameScene.clickSoundSource,
                    false);
            }
        }

        private void AlertDialogCancelSound()
        {
            if (gameScene != null)
            {
                SoundManager.getInstance().playSound(
                    SoundManager.getInstance().GetRandomSoundNameByKey(SoundManager.CLICK_ERROR),
                    gameScene.clickSoundSource,
                    false);
            }
        }

        /// <summary>
        /// As with the alert, the close handler runs once, on this dialog's close.
        /// </summary>
        public void ShowGiftClaimDialog(data.OptimalData birdData, string title, string description, EventDelegate.Callback okBtnClick, EventDelegate.Callback cancelBtnClick, Dialog.DialogAction onDialogClose = null)
        {
            // Needs the GameScene; unlike alerts, there is no LoadingScene fallback.
            GiftClaimDialog dialogScript = gameScene.giftClaimDialog;

            if (onDialogClose != null)
            {
                Dialog.DialogAction closeOnce = null;
                closeOnce = () => { dialogScript.onHide -= closeOnce; onDialogClose(); };
                dialogScript.onHide += closeOnce;
            }

            dialogScript.setTitle(title);
            dialogScript.setDescription(description);
            dialogScript.SetImage(birdData);
            // The dialog is reused, so its buttons are cleared before this call's handlers are
            // added.
            dialogScript.buyBtn.onClick.Clear();
            dialogScript.cancelBtn.onClick.Clear();
            // The price shown is the sellPriceCoins of the given bird data.
            dialogScript.setSellPrice(birdData.sellPriceCoins.ToString());

            EventDelegate.Add(dialogScript.buyBtn.onClick, okBtnClick);
            EventDelegate.Add(dialogScript.cancelBtn.onClick, cancelBtnClick);

            DialogQueueManager.instance.PrepareDialog(gameScene.giftClaimDialog, Dialog.MODE_TYPE_FORCE_SHOW);
        }

        public void HideGiftClaimDialog()
        {
            gameScene.giftClaimDialog.Hide();
        }

        public void ShowOkDialog(string title, string description, string okLblText, EventDelegate.Callback okBtnClick, Dialog.DialogAction onHide = null)
        {
            if (gameScene != null)
            {
                alertDialog = gameScene.alertDialogScript;
            }
            else
            {
                alertDialog = loadingScene.alertDialogScript;
            }
            // While the alert is marked modal, further OK dialogs are ignored, so the first one
            // stays; nothing here clears the flag.
            if (!alertDialog.modalDialog)
                ShowAlertDialog(title, description, okLblText, null, false, okBtnClick, null, onHide);
            alertDialog.modalDialog = true;
        }

        public void HideAlertDialog()
        {
			gameScene.alertDialogScript.Hide();
        }

        public void ShowLevelUpDialog(string title, string description, string level, string okLblText, EventDelegate.Callback okBtnClick)
        {
            // Queued last, so the level-up waits behind any dialogs already queued.
            LevelUpDialog dialogScript = gameScene.levelUpDialogScript;

            dialogScript.setTitle(title);
            dialogScript.setDescription(description);
            dialogScript.setLevel(level);
            dialogScript.setOkLabelText(okLblText);
            dialogScript.okButton.onClick.Clear();

            EventDelegate.Add(dialogScript.okButton.onClick, okBtnClick);

            DialogQueueManager.instance.PrepareDialog(dialogScript, Dialog.MODE_TYPE_QUEUE_LAST);
        }

        public void ShowRateDialog()
        {
            // Queued only while the saved rate state still allows rating.
            if (DataManager.GetInstanse().userData.appRateState == UtilConstants.APP_CAN_RATE)
            {
                DialogQueueManager.instance.PrepareDialog(gameScene.rateDialogScript, Dialog.MODE_TYPE_QUEUE_LAST);
            }
        }

        public void ShowDogBubble(DogAI birdAI)
        {

        }

        public void HideDogBubble()
        {

        }

        public void HideLevelUp()
        {
            gameScene.levelUpDialogScript.Hide();
        }

        public void ShowLoadingScreen()
        {
            Debug.Log ("---------------------------------------------------------------------------------------------------Loading Show");
            // Same as ShowDynamicLoadingScreen, with a log line for tracing.
            ShowDynamicLoadingScreen();
        }

        public void HideLoadingScreen()
        {
            Debug.Log ("---------------------------------------------------------------------------------------------------Loading Hide");
            HideDynamicLoadingScreen();
        }

        public void ShowDynamicLoadingScreen()
        {
            // Init runs after activation, and UI touches stay disabled until
            // HideDynamicLoadingScreen, so every show needs a matching hide.
            gameScene.loadingDialogDynamic.gameObject.SetActive(true);
            gameScene.loadingDialogDynamic.Init();
            gameScene.loadingDialogDynamic.isOpen = true;
            gameScene.GetComponent<InputController>().DisableUITouches();
        }

        public void HideDynamicLoadingScreen()
        {
            gameScene.loadingDialogDynamic.gameObject.SetActive(false);
            gameScene.loadingDialogDynamic.isOpen = false;
            gameScene.GetComponent<InputController>().EnableUITouches();
            // The hide callback runs after touches are enabled again.
            gameScene.loadingDialogDynamic.onLoadingHide();
        }

        public void ShowLoadingBlackScreen()
        {
            // Blocks UI touches like the dynamic loader; HideLoadingBlackScreen turns them back on
            // and then calls the hide callback.
            gameScene.loadingBlackDialog.gameObject.SetActive(true);
            gameScene.loadingBlackDialog.isOpen = true;
            gameScene.GetComponent<InputController>().DisableUITouches();
        }

        public void HideLoadingBlackScreen()
        {
            gameScene.loadingBlackDialog.gameObject.SetActive(false);
            gameScene.loadingBlackDialog.isOpen = false;
            gameScene.GetComponent<InputController>().EnableUITouches();
            gameScene.loadingBlackDialog.onLoadingBlackHide();
        }

        /// <summary>
        /// Items view.
        /// </summary>
        /// <param name="itemController">Item controller.</param>
        public void ShowItemPropertiesDialog(item.ItemController itemController)
        {
            // Shown directly by the dialog, outside DialogQueueManager.
            gameScene.itemPropertiesDialogScript.Show(itemController);
        }

        public void HideItemPropertiesDialog()
        {
            gameScene.itemPropertiesDialogScript.Hide();
        }

        public void ShowBirdRenameDialog(GameObject birdObject)
        {
            // Initialised with the chosen bird before it is forced open.
            gameScene.renameBirdScript.InitDialog(birdObject);
            DialogQueueManager.instance.PrepareDialog(gameScene.renameBirdScript, Dialog.MODE_TYPE_FORCE_SHOW);
        }

        public void ShowCageRenameDialog()
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.renameCageScript, Dialog.MODE_TYPE_FORCE_SHOW);
        }

        public void ShowUserRenameDialog()
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.renameUserScript, Dialog.MODE_TYPE_FORCE_SHOW);
        }

        public void ShowBreedingTipDialog(GameObject btnPosition, int geneID, bool isCollectMode)
        {
            // Sub-dialog mode calls Show immediately, so Init runs on a popup that is already
            // open, while the dialog beneath keeps holding the queue.
            DialogQueueManager.instance.PrepareDialog(gameScene.breedingTipPopupDialog, Dialog.MODE_TYPE_SUB_DIALOG);
            gameScene.breedingTipPopupDialog.Init(btnPosition, geneID, isCollectMode);
        }

        public void HideBreedingTipDialog()
        {
            gameScene.breedingTipPopupDialog.Hide();
        }


        public void ShowDogNewDialog(int cardId)
        {
            // Init runs right away, even though the dialog may only be shown later from the queue.
            DialogQueueManager.instance.PrepareDialog(gameScene.dogNewDialog, Dialog.MODE_TYPE_QUEUE_LAST);
            gameScene.dogNewDialog.Init(cardId);
        }

        public void HideDogNewDialog()
        {
            gameScene.dogNewDialog.Hide();
        }

        public void ShowDogCollectedDialog(data.BirdData birdData)
        {
            // Forced open first, then given the bird data.
            DialogQueueManager.instance.PrepareDialog(gameScene.dogCollectedDialog, Dialog.MODE_TYPE_FORCE_SHOW);
            gameScene.dogCollectedDialog.Init(birdData);
        }

        public void HideDogCollectedDialog()
        {
            gameScene.dogCollectedDialog.Hide();
        }
        public void ShowFriendPopupDialog()
        {
            // Shown as a sub-dialog above the current one, then initialised.
            DialogQueueManager.instance.PrepareDialog(gameScene.friendInfoDialog, Dialog.MODE_TYPE_SUB_DIALOG);
            gameScene.friendInfoDialog.Init();
        }

        public void HideFriendPopupDialog()
        {
            gameScene.friendInfoDialog.Hide();
        }

        public void ShowGiftPopupDialog()
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.giftInfoDialog, Dialog.MODE_TYPE_SUB_DIALOG);
            gameScene.giftInfoDialog.Init();
        }

        public void HideGiftPopupDialog()
        {
            gameScene.giftInfoDialog.Hide();
        }
        public void ShowCarouselPopupDialog()
        {
            // Queued first, so the carousel is next once the queue frees, ahead of earlier queued
            // dialogs.
            DialogQueueManager.instance.PrepareDialog(gameScene.carouselDialog, Dialog.MODE_TYPE_QUEUE_FIRST);
            gameScene.carouselDialog.Init();
        }
        public void HideCarouselPopupDialog()
        {
            gameScene.carouselDialog.Hide();
        }


        public void ShowGiftDialog(IList<data.GiftData> listData)
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.giftDialogScript, Dialog.MODE_TYPE_FORCE_SHOW);
            // Forced open, then filled with the gift list.
            gameScene.giftDialogScript.InitGiftDialog(listData);
        }

        /// <summary>
        /// Hides the gift dialog.
        /// </summary>
        public void HideGiftDialog()
        {
            gameScene.giftDialogScript.Hide();
        }

        public void ShowProducerItemDialog(item.ProducerItem item)
        {
        }

        public void HideProducerItemDialog()
        {
            gameScene.producerItemDialog.Hide();
        }

        public void ShowBuyFeatherDialog()
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.buyFeathersDialog, Dialog.MODE_TYPE_FORCE_SHOW);
        }

        public void ShowGoalsDialog()
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.goalsDialogScript, Dialog.MODE_TYPE_FORCE_SHOW);
        }

        public void ShowSettingsDialog()
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.settingsDialog, Dialog.MODE_TYPE_FORCE_SHOW);
        }

        public void ShowFoodDeliveryDialog()
        {
            // Nothing opens until FoodDelivery exists and has contract data.
            if (FoodDelivery.instance != null && FoodDelivery.instance.userFoodContractData != null)
            {
                DialogQueueManager.instance.PrepareDialog(gameScene.foodDeliveryDialog, Dialog.MODE_TYPE_FORCE_SHOW);
                gameScene.foodDeliveryDialog.Init();
            }
        }


        public void ShowShopDialog()
        {
            // The shop click sound plays only when a shop dialog exists to open.
            if (gameScene.ShopDialogScript != null)
            {
                SoundManager.getInstance().playSound(
                    SoundManager.getInstance().GetRandomSoundNameByKey(SoundManager.CLICK_SHOP),
                    gameScene.clickSoundSource,
                    false);
                DialogQueueManager.instance.PrepareDialog(gameScene.ShopDialogScript, Dialog.MODE_TYPE_FORCE_SHOW);
            }
        }

        public void ShowFriendsDialog(bool showProfileTab = true, string name = "")
        {
            // Without a saved user name, the rename dialog is queued instead and both arguments
            // are ignored.
            if (PreferenceManager.getInstance().HasName())
            {
                DialogQueueManager.instance.PrepareDialog(gameScene.friendsDialogScript, Dialog.MODE_TYPE_QUEUE_LAST);
                if (showProfileTab)
                {
                    // The tab is chosen right after queuing, so the dialog may be set up before it
                    // is actually shown.
                    gameScene.friendsDialogScript.ProfileTabSelected();
                }
                else
                {
                    gameScene.friendsDialogScript.CommunityTabSelected(name);
                }
            }
            else
            {
                DialogQueueManager.instance.PrepareDialog(gameScene.renameUserScript, Dialog.MODE_TYPE_QUEUE_LAST);
            }
        }

        public void HideFriendsDialog()
        {
            gameScene.friendsDialogScript.Hide();
        }

        public void ShowCageDialog()
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.cagesDialogScript, Dialog.MODE_TYPE_FORCE_SHOW);
        }

        public void ShowCageSwitchDialog()
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.cagesSwitchDialogScript, Dialog.MODE_TYPE_FORCE_SHOW);
        }

        public void ShowHelpDialog()
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.helpDialog, Dialog.MODE_TYPE_FORCE_SHOW);
        }

        public void ShowPackDialog(List<RewardData> rewardList, string dialogTypeMode)
        {
            // Empty reward lists open nothing; otherwise the rewards travel with the dialog, and
            // DialogQueueManager may grant them when it is shown.
            if (rewardList.Count > 0)
            {
                DialogQueueManager.instance.PrepareDialog(gameScene.packDialog, dialogTypeMode, rewardList);
            }
        }

        public void ShowCardDialog(List<RewardData> rewardList, string dialogTypeMode, string dialogTitle = "")
        {
            if (rewardList.Count > 0)
            {
                // The title is set before queuing so it is in place whenever the dialog shows.
                gameScene.cardDialog.SetTitle(dialogTitle);
                DialogQueueManager.instance.PrepareDialog(gameScene.cardDialog, dialogTypeMode, rewardList);
            }
        }

        public void ShowBreedCompleteDialog(Nest nest)
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.breedCompletedScript, Dialog.MODE_TYPE_FORCE_SHOW);
            // Forced open first, then given the finished nest.
            gameScene.breedCompletedScript.Init(nest);
        }

        public void ShowAllCleanDialog()
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.allCleanDialogScript, Dialog.MODE_TYPE_QUEUE_LAST);
        }


        public void ShowQuestCompleteDialog(data.QuestData questData, bool isDailyQuest)
        {
            // Queued last, with the quest data set immediately.
            DialogQueueManager.instance.PrepareDialog(gameScene.questCompleteDialogScript, Dialog.MODE_TYPE_QUEUE_LAST);
            gameScene.questCompleteDialogScript.InitQuestName(questData, isDailyQuest);
        }

        public void ShowGoalCompleteDialog(data.GoalData goalData)
        {
            Debug.Log(goalData.Type + " =======Show goal complete Dialog " + goalData.Description);
            DialogQueueManager.instance.PrepareDialog(gameScene.goalCompleteDialogScript, Dialog.MODE_TYPE_QUEUE_LAST);
            // Image loading starts at once, even if the dialog waits in the queue.
            gameScene.goalCompleteDialogScript.InitImageLoad(goalData);
        }

        public void ShowItemBuyConfirmDialog(data.ShopItemData shopItemData, Texture image)
        {
            // Reads GameScene.instance instead of the cached gameScene; the buy label is reset
            // before the dialog opens as a sub-dialog.
            GameScene.instance.itemBuyDialogScript.buyLabel.text = StringsConstants.BUY;
            DialogQueueManager.instance.PrepareDialog(GameScene.instance.itemBuyDialogScript, Dialog.MODE_TYPE_SUB_DIALOG);
            GameScene.instance.itemBuyDialogScript.InitItemBuy(shopItemData, image);
        }

        public void ShowQuestsStoryDialog(bool isQuestTab)
        {
            // Does nothing until shop data is initialised.
            if (!ShopDataManager.IsInitialized)
                return;

            // Only the first matching branch runs, so a tutorial step takes the place of the quest
            // dialog. This branch needs tutorial mode, story quest index 2, level 3 or more, the
            // breed tutorial requirement not yet met, and showTut still set.
            if (InputController.instance.isTutorialMode
                    && QuestsManager.GetInstance().currentStoryQuestIndex == 2
                    && DataManager.GetInstanse().userData.level >= 3
                    && showTut
                    && !PreferenceManager.getInstance().IsTutorialRequirement(TutorialManager.DOGS_BREED))
            {
                // Cleared before the event so the breed prompt fires once per manager instance.
                showTut = false;
                EventManager.TriggerEvent(TutorialManager.DOGS_ABLE_TO_BREED_ACTION_EVENT);
            }
            else if (InputController.instance.isTutorialMode && DataManager.GetInstanse().userData.level >= 5 && DataManager.GetInstanse().userData.coin >= FoodDelivery.instance.GetUpGradePrice() && FoodDelivery.instance.currentContractData.level == 1)
            {
                // Reached in tutorial mode at level 5 or above, when coins cover the FoodDelivery
                // upgrade price and the contract is still level 1; FoodDelivery.instance must
                // exist for this check.
                EventManager.TriggerEvent(TutorialManager.USER_LEVEL_FOR_OVEN);
            }
            else if (InputController.instance.isTutorialMode && QuestsManager.GetInstance().currentStoryQuestIndex >= 5 && !PreferenceManager.getInstance().IsTutorialFirstQuestFail())
            {
                // The flag is saved before the event, so the quest-fail step fires only once; it
                // needs tutorial mode and story quest index 5 or more.
                PreferenceManager.getInstance().SetTutorialFirstQuestFail(true);
                EventManager.TriggerEvent(TutorialManager.QUEST_FAIL);
            }
            else if (isQuestTab
                     && QuestsManager.GetInstance().currentStoryQuestIndex == 0
                     && QuestsManager.GetInstance().userAllChapterStoryQuests.ContainsKey(QuestsManager.GetInstance().currentChapter)
                     && PreferenceManager.getInstance().MusteShowPrologeDialog())
            {
                // The prologue replaces the quest dialog when the quest tab is asked for at story
                // quest index 0, the current chapter has story quests, and preferences say the
                // prologue is still due.
                GetInstance().ShowPrologueDialog();
            }
            else
            {
                if (gameScene.questStoryDialog != null)
                {
                    // The dialog is filled with the list from GetAllDogs before it is forced open.
                    List<data.BirdData> dogData = DataManager.GetInstanse().GetAllDogs();
                    gameScene.questStoryDialog.Init(dogData);
                    DialogQueueManager.instance.PrepareDialog(gameScene.questStoryDialog, Dialog.MODE_TYPE_FORCE_SHOW);
                }
            }
        }

        public void ShowPrologueDialog()
        {
            if (gameScene.prologueDialog != null)
            {
                DialogQueueManager.instance.PrepareDialog(gameScene.prologueDialog, Dialog.MODE_TYPE_FORCE_SHOW);
            }
        }

        public void ShowRewardDialog(Dialog rewardDialog, string dialogTypeMode, List<RewardData> rewards, bool giveRewards)
        {
            if (rewards.Count > 0)
            {
                // Unlike the pack and card helpers, the caller chooses whether the queue may grant
                // these rewards.
                DialogQueueManager.instance.PrepareDialog(rewardDialog, dialogTypeMode, rewards, giveRewards);
            }
        }

        public void ShowSelectAvatarDialog()
        {
            DialogQueueManager.instance.PrepareDialog(gameScene.avatarSelectDialog, Dialog.MODE_TYPE_SUB_DIALOG);
            // Opened as a sub-dialog, then filled with the avatars available to the user.
            gameScene.avatarSelectDialog.InitAvatarSelectDialog(Util.getUserAvialableAvatars());
        }
    }
}
