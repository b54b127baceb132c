/*
 * Drives a three-tab panel for story quests, daily quests and breeding, all built over one shared
 * grid of the player's dog items. Init sorts the birds, builds the grid, opens the story tab and
 * sets the lock state of the other two tabs. Each tab handler swaps the visible container and
 * attaches a mode-specific component to every grid item. Selections are held twice: here, as slot
 * views and requirement-index to userBirdId dictionaries, and in the QuestsManager and
 * QuestsBreedManager lists. The start buttons copy both into QuestData and hand them to the
 * managers before hiding; timer setters switch each tab between its can-start, started and ready
 * views.
 */
using System;
using System.Collections.Generic;
using data;
using loader;
using manager;
using UnityEngine;
using util;

/// <summary>
/// Dialog subclass that owns every widget of the quest panel. Its public methods are also called
/// from outside to push timers, selections and breed results into the view.
/// </summary>
public class QuestStoryDialog : Dialog
{
	public GameObject questFreeStartContainer, questPaidStartContainer;
	public UILabel freeStartLabel, questReadyLabel, dailyQuestReadyLabel;
	public Color commonColor, uncommonColor, epicColor, legendaryColor, rareColor;
	public UISprite dailyTabCheckmark, breedTabCheckmark;
	public Color whiteColor, brownColor;
	/// <summary>
	/// Tag looked for on colliders under a click, so clicks inside the next-quest popup do not
	/// close it.
	/// </summary>
	private static readonly String NEXT_QUEST_TAG = "NextQuestContainer";
	/// <summary>
	/// Tag looked for on colliders under a click, so clicks inside the breed hint popup do not
	/// close it.
	/// </summary>
	private static readonly String BREED_HINT_TAG = "BreedHintContainer";
	public static string selectedUserBirdId = string.Empty;

	public UITexture guide;
	public UISprite breedresultContainer, breedFirstGeneImage, breedSecondGeneImage, breedFinalGeneImage;
	public UISprite topBubble;
	public GameObject guideBubble;
	public UILabel speedUpLabel;
    public GameObject speedupPriceBg;
    public UILabel freeSpeedUpLabel,title, youWillSpinLabel;
    public GameObject breedHintContainer;
	public UILabel breedHintTitleLabel, bubbleToptext;
	public UILabel bubbleTopBreedText, bubbleTopDailytext;
	public GameObject returnContainer, returnContainerDaily;
	public UILabel returnIntext;
	public UILabel dailyQuestRemainingTimeText, dailyQuestRemainingTimeTitle, dailyQuestRemainingTime;
	public GameObject dailyQuestRemainingTimeContainer;
	public UILabel returnTimeText;
	public UILabel returnTimeTextRight;
	public UISprite returnTimeTextRightBg;
	public UILabel returnIntextDaily;
	public UILabel returnTimeTextDaily;
	public UILabel returnTimeTextDailyRight;
	public UISprite returnTimeTextDailyRightBg;
	public UILabel sliderValue;
	public UILabel dailySliderValue;
	public UILabel startText;
	public UILabel dailyStartText, questClaimButtonText, dailyQuestClaimButtonText;
	public UILabel breedClaimButtonText;
	public UILabel questStartValue;
	public UILabel dailyQuestStartValue;
	public UILabel breedStartText;
	public UILabel successChanceText;
	public UILabel dailySuccessChanceText;
	public UILabel breedSpeedupLabel, breedSpeedupPriceLabel;
	public UILabel rewardText;

	public UIButton startBtn, breedHintButton, breedSpeedupButton, closeBreedHintButton;
	public UIButton dailyStartBtn, dailyClaimBtn, breedStartBtn, breedClaimBtn, claimBtn;
	public UIButton questTabBtn, dailyQuestTabBtn, breedTabBtn;

	public UIToggle questTabToggleBtn, questDailyTabToggleBtn, breedTabToggleBtn;
	public UISlider successChanceSlider, dailySuccessChanceSlider;

	public GameObject questGridView, successGridView, dailySuccessGridView;
	public GameObject successRewardPrefab;
	public GameObject itemPrefab;

	public UIGrid selectedQuestDogsGrid, selectedDailyQuestDogsGrid,  selectedBreedItemsGrid;
	public GameObject selectedDogPrefab;

	public UILabel dailyQuestChapterLabel;
	public UILabel questChapterLabel, questChapterValue, dailyQuestChapterValue;
	public UILabel breedChapterLabel, breedChapterValue;
	/// <summary>
	/// Running counter appended to the names of next-quest items. Nothing shown resets it, so names
	/// keep growing across rebuilds.
	/// </summary>
	int itemIndex;
	public GameObject breedContainer, questContainer, dailyQquestContainer;

	public UILabel breedResultText, breedPointsText, breedGeneText;
	public UISprite breedGeneImage;
	public UILabel breedMoreText;
	public QuestStorySelectedItem selectedBreedLeft;
	public QuestStorySelectedItem selectedBreedRight;

	public UISprite questTabDoneIcon, dailyQuestTabDoneIcon, breedTabDoneIcon;
	public UILabel questTabTimerLabel;
	public UIButton diamondBtn;
	public UILabel coinLabel, diamondLabel;

	public GameObject nextQuestContainer;
	public UILabel nextQuestLabel, nextQuestBtnLabel;
	public UIButton nextQuestCloseBtn, nextQuestOpenBtn;
	public GameObject nextQuestGridView;
	public GameObject nextQuestItemPrefab;

	public UILabel nextBreedLabel;
	public UISprite nextBreedLabelBg, breedProgressTimerLabelBg;
	public UILabel breedProgressTimerLabel;

	public UISprite questShadow, dailyQuestShadow;
	public UISprite questTabNewIcon, dailyQuestTabNewIcon, breedTabNewIcon;
	public UILabel questTabNewIconLabel, dailyQuestTabNewIconLabel, breedTabNewIconLabel;
	/// <summary>
	/// Set the first time each tab's bubble animates in, so the scale tween and typewriter run only
	/// once per dialog instance. On later visits the Setup*BubbleResources methods show the bubble
	/// fully at once.
	/// </summary>
	private bool isQuestTabOpened, isDailyQuestTabOpened, isBreedTabOpened;

	/// <summary>
	/// Slot views in requirement order: entry i stands for questInputRequirments[i] of the current
	/// story quest. The list is filled by CreateSelectedDogtem and emptied by ResetAllData.
	/// </summary>
	public List<QuestStorySelectedItem> selectedQuestItemsList = new List<QuestStorySelectedItem>();
	/// <summary>
	/// Daily counterpart of selectedQuestItemsList, filled by CreateSelectedDailyDogtem and emptied
	/// by ResetAllDailyData.
	/// </summary>
	public List<QuestStorySelectedItem> selectedDailyQuestItemsList = new List<QuestStorySelectedItem>();
	public enum QuestMode { breed, story_quest, daily_story_quest }
	public List<QuestStoryItem> dogItemsList = new List<QuestStoryItem>();
	public List<NextQuestItem> nextQuestItemList = new List<NextQuestItem>();
	public List<QuestReward> successRewardItemList = new List<QuestReward>();
	public List<QuestReward> dailySuccessRewardItemList = new List<QuestReward>();
	/// <summary>
	/// Maps a requirement index to the userBirdId placed in that slot. StartStoryQuest
	/// reverse-looks this up to tag each QuestBirdData with its requirement.
	/// </summary>
	public Dictionary<int, string> selectedDogsByRequarment = new Dictionary<int, string>();
	/// <summary>
	/// Daily counterpart of selectedDogsByRequarment, read by DailyStartButton.
	/// </summary>
	public Dictionary<int, string> selectedDailyDogsByRequarment = new Dictionary<int, string>();
	QuestDogItemComparator questDogItemComparator = new QuestDogItemComparator();

	public UISprite questTabBubble, dailyQuestTabBubble, breedTabBubble;
	/// <summary>
	/// Bubble tweens scale from startScale (hidden) to endScale (full size) over the `time` value
	/// below, 0.2 seconds.
	/// </summary>
	Vector3 startScale = new Vector3(0f,0f,0f);
	Vector3 endScale = new Vector3(1f,1f,1f);
	float time = 0.2f;

   /// <summary>
   /// Fixed to the reward dialog sound; the setter ignores assignments.
   /// </summary>
   public override string openDialogSoundName
    {
        get { return SoundManager.REWARD_DIALOG_SOUND; }
        set {}
    }
    public QuestMode CurrentMode { get; set; }

	/// <summary>
	/// Registers every button handler once and fills static captions. The mode starts as
	/// story_quest to match the tab that Show selects.
	/// </summary>
	void Start()
	{
		CurrentMode = QuestMode.story_quest;
        EventDelegate.Add(breedStartBtn.onClick, StartBreed);
		EventDelegate.Add(startBtn.onClick, StartStoryQuest);
		EventDelegate.Add(dailyStartBtn.onClick, DailyStartButton);
		EventDelegate.Add(dailyClaimBtn.onClick, DailyClaimButton);
		EventDelegate.Add(breedSpeedupButton.onClick, BreedSpeedup);
		EventDelegate.Add(breedClaimBtn.onClick, ClaimBreed);
        EventDelegate.Add(claimBtn.onClick, ClaimQuest);
		EventDelegate.Add(questTabBtn.onClick, InitQuestTab);
		EventDelegate.Add(dailyQuestTabBtn.onClick, InitDailyQuestTab);
		EventDelegate.Add(breedTabBtn.onClick, InitBreedTab);
		EventDelegate.Add(breedHintButton.onClick, ShowBreedHintContainer);
		EventDelegate.Add(closeBreedHintButton.onClick, HideBreedHintContainer);
		EventDelegate.Add(diamondBtn.onClick, OpenDiamondDialog);
		EventDelegate.Add(nextQuestOpenBtn.onClick, ShowNextQuestContainer);
		EventDelegate.Add(nextQuestCloseBtn.onClick, HideNextQuestContainer);
		nextQuestLabel.text = StringsConstants.NEXT_QUEST;
		nextQuestBtnLabel.text = StringsConstants.NEXT_QUEST;
		questClaimButtonText.text = StringsConstants.CLAIM;
		breedClaimButtonText.text = StringsConstants.SPIN_THE_WHEEL;
		youWillSpinLabel.text = StringsConstants.YOU_WILL_SPIN;
		dailyQuestClaimButtonText.text = StringsConstants.CLAIM;
		breedSpeedupLabel.text = StringsConstants.SPPEDUP;
		breedHintTitleLabel.text = StringsConstants.HINT;
		bubbleTopBreedText.text = StringsConstants.LOVE_STORY_TITLE;
		bubbleTopDailytext.text = StringsConstants.DAILY_QUEST_TITLE;
		questReadyLabel.text = StringsConstants.READY;
		dailyQuestReadyLabel.text = StringsConstants.READY;
		dailyQuestRemainingTimeTitle.text = StringsConstants.FINISHED_ALL_DAILY_QUESTS;
		dailyQuestRemainingTimeText.text = StringsConstants.NEW_QUEST_AVAILABLE_IN;
		freeStartLabel.text = StringsConstants.FREE_START;
		questTabNewIconLabel.text = StringsConstants.EXCLAMATION_SIGN;
		dailyQuestTabNewIconLabel.text = StringsConstants.EXCLAMATION_SIGN;
		breedTabNewIconLabel.text = StringsConstants.EXCLAMATION_SIGN;
	}

	/// <summary>
	/// Closes either info popup when a click lands outside it. RaycastAll returns every collider
	/// along the ray, not just the nearest one, so a popup still counts as hit even when a button
	/// inside it sits in front of the popup's own collider.
	/// </summary>
	public override void Update()
	{
		base.Update();

		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = InputController.instance.uiCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits = Physics.RaycastAll(ray);

			bool isNextQuestContainerHit = false;
			bool isBreedHintContainerHit = false;

			for (int i = 0; i < hits.Length; i++)
			{
				Collider buttoncollider = hits[i].collider;
				if(buttoncollider.tag == NEXT_QUEST_TAG)
				{
					isNextQuestContainerHit = true;
				}
				if(buttoncollider.tag == BREED_HINT_TAG)
				{
					isBreedHintContainerHit = true;
				}

			}
			// The popup is hidden only if it is open and none of the hit colliders carry its tag.
			if(!isNextQuestContainerHit && nextQuestContainer.activeSelf)
			{
				HideNextQuestContainer();
			}

			if(!isBreedHintContainerHit && breedHintContainer.activeSelf)
			{
				HideBreedHintContainer();
			}
		}
	}

	/// <summary>
	/// The indicator appears only once the player's level reaches breedUnlockLevel. Below that
	/// level the call does nothing, so a locked tab never shows the prompt.
	/// </summary>
	public void ShowBreedTabNewIcon()
	{
		if(DataManager.GetInstanse().userData.level >= (DataManager.GetInstanse().userData.configData.breedUnlockLevel))
		{
			breedTabNewIcon.gameObject.SetActive(true);
			Util.PunchScaleGO(breedTabNewIconLabel.gameObject);
		}
	}

	public void HideBreedTabNewIcon()
	{
		breedTabNewIcon.gameObject.SetActive(false);
	}

	public void ShowDailyQuestTabNewIcon()
	{
		dailyQuestTabNewIcon.gameObject.SetActive(true);
		Util.PunchScaleGO(dailyQuestTabNewIconLabel.gameObject);
	}

	public void HideDailyQuestTabNewIcon()
	{
		dailyQuestTabNewIcon.gameObject.SetActive(false);
	}

	public void ShowQuestTabNewIcon()
	{	
		questTabNewIcon.gameObject.SetActive(true);
		Util.PunchScaleGO(questTabNewIconLabel.gameObject);
	}

	public void HideQuestTabNewIcon()
	{
		questTabNewIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// The manager performs the claim; the dialog closes right after, so the tab is rebuilt from
	/// fresh data on the next open.
	/// </summary>
	public void ClaimBreed()
	{
		QuestsBreedManager.GetInstance().ClaimBreed();
		Hide();
	}

	/// <summary>
	/// The manager handles the speed-up cost and result; the dialog closes immediately after.
	/// </summary>
	public void BreedSpeedup()
	{
		QuestsBreedManager.GetInstance().SpeedUpBreedClick();
		Hide();
	}

	public void ShowBreedSpeedupButton()
	{
		breedSpeedupButton.gameObject.SetActive(true);
	}

	public void HideBreedSpeedupButton()
	{
		breedSpeedupButton.gameObject.SetActive(false);
	}

	public void ShowBreedHintContainer()
	{
		breedHintContainer.SetActive(true);
	}

	public void HideBreedHintContainer()
	{
		breedHintContainer.SetActive(false);
	}

	/// <summary>
	/// Sends the selected dogs on the current daily quest. The player must have at least questPrice
	/// coins, and the number of selected dogs must equal the number of requirements. Otherwise a
	/// toast is shown and nothing changes.
	/// </summary>
	public void DailyStartButton()
	{
		QuestData questData = QuestsManager.GetInstance().GetDailyQuestData();

		if(DataManager.GetInstanse().userData.coin < questData.questPrice)
		{
			Util.ShowToastMassage(StringsConstants.OUT_OF_COINS, Color.white, UtilConstants.TOAST_TIME);
			return;
		}

		// Live manager list, filled by AddToDailySelectedDogs as the player clicks grid items.
		List<BirdData> dogList = QuestsManager.GetInstance().dailySelectedDogs;

        if (dogList.Count == questData.questInputRequirments.Count)
        {
			QuestData.QuestBirdData questDogData = null;

			// For each dog, the code finds which slot it occupies by scanning the dictionary for
			// its userBirdId. For example, with {0:"17", 1:"42"}, bird "42" gets requirement 1.
			// int.Parse throws if userBirdId or birdId is not numeric.
			for(int i = 0; i < dogList.Count; i++)
			{
				// Stays -1 when the dog's id appears in no slot of the dictionary.
				int requirement = -1;
				// The bird is flagged as busy before the quest is started.
				dogList[i].inDailyQuest = true;
				foreach (KeyValuePair<int, string> entry in selectedDailyDogsByRequarment)
				{
					if(dogList[i].userBirdId.Equals(entry.Value))
					{
						requirement = entry.Key;
						break;
					}
				}

				questDogData = new QuestData.QuestBirdData(int.Parse(dogList[i].userBirdId), int.Parse(dogList[i].birdId), dogList[i].name, dogList[i].rarityID, dogList[i].tokenId, requirement);

				// Appends to the questDog list of the object returned by GetDailyQuestData, so the
				// manager receives this same instance.
				questData.questDog.Add(questDogData);
			}

			// Uses the percentage stored by the last SetDailySuccessProcent call, not a fresh
			// calculation.
			questData.successProcent = QuestsManager.GetInstance().dailySuccessProcent;

			ShowQuestStartedView();
			QuestsManager.GetInstance().StartDailyQuest(questData, this.selectedDailyDogsByRequarment);
            Hide();
        }
        else
        {
            Util.ShowToastMassage(StringsConstants.OUT_OF_LIMIT, Color.white, UtilConstants.TOAST_TIME);
        }
	}

	public void DailyClaimButton()
	{
		QuestsManager.GetInstance().ClaimDailyQuest();
		Hide();
	}

	/// <summary>
	/// A null requirement list hides the button that opens the next-quest preview. Otherwise the
	/// preview grid is rebuilt with one item per requirement.
	/// </summary>
	private void InitNextQuestList(IList<QuestData.QuestInputReqData> questInputRequirments)
	{
		if(questInputRequirments != null)
		{
			ClearNextQuestGridView();

			for (int i = 0; i < questInputRequirments.Count; i++)
			{
				CreateNextQuestItem(questInputRequirments[i]);
			}

			nextQuestOpenBtn.gameObject.SetActive(true);
		}
		else
		{
			nextQuestOpenBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Adds one preview item and repositions the grid after each addition. Any failure is logged
	/// with its stack trace and then rethrown to the caller.
	/// </summary>
	public void CreateNextQuestItem(QuestData.QuestInputReqData data)
	{
		try
		{
			NextQuestItem item = NGUITools.AddChild(nextQuestGridView, nextQuestItemPrefab).GetComponent<NextQuestItem>();
			item.Init(data);
			nextQuestGridView.GetComponent<UIGrid>().Reposition();
			nextQuestItemList.Add(item);
			// Suffixes the prefab instance name with the running counter, giving each item its own
			// name.
			item.name += "" + itemIndex++;
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
			Debug.Log(e.StackTrace);
			throw e;
		}
	}

	/// <summary>
	/// Emptying loop that always takes child 0. It relies on NGUITools.Destroy detaching the child
	/// from its parent immediately; a plain deferred Object.Destroy would leave childCount
	/// unchanged within the loop.
	/// </summary>
	public void ClearNextQuestGridView()
	{
		while (nextQuestGridView.transform.childCount > 0)
		{
			NGUITools.Destroy(nextQuestGridView.transform.GetChild(0).gameObject);
		}
	}

	public void ShowNextQuestContainer()
	{
		nextQuestContainer.SetActive(true);
	}

	public void HideNextQuestContainer()
	{
		nextQuestContainer.SetActive(false);
	}

	/// <summary>
	/// Does nothing when the config disables payments. Otherwise it opens the feather purchase
	/// dialog.
	/// </summary>
	public void OpenDiamondDialog()
	{
		if(!DataManager.GetInstanse().userData.configData.disablePayment)
		{
			DialogManager.GetInstance().ShowBuyFeatherDialog();
		}
	}

	public void ShowQuestTabDoneIcon()
	{
		questTabDoneIcon.gameObject.SetActive(true);
	}

	public void HideQuestTabDoneIcon()
	{
		questTabDoneIcon.gameObject.SetActive(false);
	}

	public void ShowDailyQuestTabDoneIcon()
	{
		dailyQuestTabDoneIcon.gameObject.SetActive(true);
	}

	public void HideDailyQuestTabDoneIcon()
	{
		dailyQuestTabDoneIcon.gameObject.SetActive(false);
	}

	public void ShowBreedTabDoneIcon()
	{
		breedTabDoneIcon.gameObject.SetActive(true);
	}

	public void HideBreedTabDoneIcon()
	{
		breedTabDoneIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows or hides the point badge on every grid item according to the flag.
	/// </summary>
	public void InitDogPoints(bool isShowDogPoints)
	{
		for(int i = 0; i < dogItemsList.Count; i++)
		{
			if(dogItemsList[i].dogPoint.gameObject != null)
			{
				if(isShowDogPoints)
				{
					dogItemsList[i].dogPoint.gameObject.SetActive(true);
				}
				else
				{
					dogItemsList[i].dogPoint.gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the point badge on each grid item that has one; only the breed tab calls this.
	/// </summary>
	public void ShowDogPonts()
	{
		for(int i = 0; i < dogItemsList.Count; i++)
		{
			if(dogItemsList[i].dogPoint != null)
			{
				dogItemsList[i].dogPoint.gameObject.SetActive(true);
			}
		}
	}
	
	public void HideDogPonts()
	{
		for(int i = 0; i < dogItemsList.Count; i++)
		{
			if(dogItemsList[i].dogPoint != null)
			{
				dogItemsList[i].dogPoint.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Restarts the typewriter reveal on a label with new text. The old effect is destroyed and a
	/// fresh one is added after the text is set, so the reveal replays from the first character at
	/// 50 characters per second.
	/// </summary>
	public void PlayTypewriteEffect(GameObject gameObject, string text)
	{
		UnityEngine.Object.Destroy(gameObject.GetComponent<TypewriterEffect>());
		gameObject.GetComponent<UILabel>().text = text;
		gameObject.AddComponent<TypewriterEffect>();
		gameObject.GetComponent<TypewriterEffect>().charsPerSecond = 50;
		gameObject.GetComponent<TypewriterEffect>().ResetToBeginning();
	}

	/// <summary>
	/// Strips the typewriter so the label shows its full text at once when a tab is revisited.
	/// </summary>
	public void ResetTypeWriterEffectSettings(GameObject gameObject)
	{
		if(gameObject.GetComponent<TypewriterEffect>() != null)
		{
			UnityEngine.Object.Destroy(gameObject.GetComponent<TypewriterEffect>());
		}
	}

	/// <summary>
	/// Rebuilds the story tab. ResetAllData runs before CreateSelectedDogsView, so slots are
	/// recreated from the manager's state after its reset. Colliders are re-enabled because the
	/// daily tab may have disabled them. SetSuccessProcent runs last so the slider reflects the
	/// rebuilt selection.
	/// </summary>
	public void InitQuestTab()
	{
		EnableDogItemsColliders();
		SetupQuestBubbleResources();
		HideInfoPopups();
		QuestData questData = QuestsManager.GetInstance().GetStoryQuestData();
		dailyQuestChapterLabel.color = brownColor;
        questChapterLabel.color = whiteColor;
        breedChapterLabel.color = brownColor;
		// Clears the local slot list and dictionary, plus QuestsManager's data, before the slots
		// below are recreated.
		ResetAllData();
		ClearSelectedQuestDogView();
		ShowQuestContainer();
		ShowQuestChaperValue();
		CurrentMode = QuestMode.story_quest;
		guideBubble.SetActive(true);
		dailyQuestRemainingTimeContainer.SetActive(false);
		// One slot is created per requirement; entries already in storySelectedDogs are shown as
		// filled.
		CreateSelectedDogsView(questData);
		DeselectDogs();
		// A positive TimeRemaining shows the countdown; zero on a started quest switches to the
		// ready view (see SetTimerLabel).
		SetTimerLabel(QuestsManager.GetInstance().GetStoryQuestData().TimeRemaining);
        // The preview uses the next story quest's requirements, not the current one's.
        InitNextQuestList(QuestsManager.GetInstance().GetNextStoryQuestData().questInputRequirments);
		HideDogPonts();
		SetSuccessProcent();
	}

	/// <summary>
	/// Scales the bubble up from whatever scale SetupQuestBubbleResources left, and types out the
	/// quest description. It runs only on the first call per instance.
	/// </summary>
	public void ShowQuestTabBubble(QuestData questData)
	{
		if(!isQuestTabOpened)
		{
			iTween.ScaleTo(questTabBubble.gameObject, iTween.Hash("scale", endScale, "time", time, "easetype", "linear"));
			PlayTypewriteEffect(bubbleToptext.gameObject, questData.Description);

			isQuestTabOpened = true;
		}
	}

	public void ShowQuestDailyTabBubble(QuestData questData)
	{
		if(!isDailyQuestTabOpened)
		{
			iTween.ScaleTo(dailyQuestTabBubble.gameObject, iTween.Hash("scale", endScale, "time", time, "easetype", "linear"));
			PlayTypewriteEffect(bubbleTopDailytext.gameObject, questData.Description);

			isDailyQuestTabOpened = true;
		}
	}

	public void ShowBreedTabBubble()
	{
		if(!isBreedTabOpened)
		{
			iTween.ScaleTo(breedTabBubble.gameObject, iTween.Hash("scale", endScale, "time", time, "easetype", "linear"));
			PlayTypewriteEffect(bubbleTopBreedText.gameObject, StringsConstants.LOVE_STORY_TITLE);
			isBreedTabOpened = true;
		}
	}

	/// <summary>
	/// Rebuilds the daily tab if the player's level reaches dailyQuestsUnlockLevel; otherwise it
	/// shows a toast naming the unlock level. A null daily quest means none is available now, so a
	/// countdown to the next one is shown instead of the quest view.
	/// </summary>
	public void InitDailyQuestTab()
	{
		EnableDogItemsColliders();
		HideInfoPopups();
		if(DataManager.GetInstanse().userData.level >= DataManager.GetInstanse().userData.configData.dailyQuestsUnlockLevel)
		{

			CurrentMode = QuestMode.daily_story_quest;
			ShowDailyQuestChaperValue();
			dailyQuestChapterLabel.color = whiteColor;
			questChapterLabel.color = brownColor;
			breedChapterLabel.color = brownColor;
			QuestData questData = QuestsManager.GetInstance().GetDailyQuestData();
			// When a daily quest exists, the order matches the story tab: clear the local
			// selection state, build the slots and rewards, then compute the success rate and
			// timers.
			if(questData != null)
			{
				SetupDailyBubbleResources();
				bubbleTopDailytext.text = questData.Description;

				dailyQuestRemainingTime.text = string.Empty;
				returnTimeTextDaily.text = Util.convertTimeInSecondsToString(questData.Duration);

				// Keeps the manager's dailySelectedDogs while a quest is running, started or
				// completed, so the slots below come up filled.
				ResetAllDailyData();
				ClearSelectedDailyQuestDogView();
				ShowDailyQuestContainer();
				guideBubble.SetActive(true);
				CreateDailySelectedDogsView(questData);
				InitDailySuccessRewards(questData.successRewards);
				SetDailySuccessProcent();
				DeselectDogs();
				dailyQuestStartValue.text = questData.questPrice.ToString();
				dailyQuestRemainingTimeContainer.SetActive(false);
				SetDailyTimerLabel(QuestsManager.GetInstance().GetDailyQuestData().TimeRemaining);
				HideDogPonts();
				ShowQuestDailyTabBubble(questData);
			}
			else
			{
				// CurrentMode was just set to daily_story_quest, so the grid's colliders are
				// disabled here, which blocks picking dogs while no daily quest exists.
				if(CurrentMode == QuestMode.daily_story_quest)
				{
					DisableDogItemsColliders();
				}

				DeselectDogs();
				// Hides all three containers, leaving only the remaining-time panel visible.
				ResetContainers();
				dailyQuestRemainingTimeContainer.SetActive(true);
				SetDailyQuestRemaningTimer();
				HideDailyQuestTabInfo();
			}
		}
		else
		{
			Util.ShowToastMassage(string.Format(StringsConstants.UNLOCKS_AT_LEVEL, DataManager.GetInstanse().userData.configData.dailyQuestsUnlockLevel.ToString()), Color.white, UtilConstants.TOAST_TIME);
		}
	}

	public void HideDailyQuestTabInfo()
	{
		HideDailyQuestTabDoneIcon();
		HideDailyQuestChaperValue();
	}

	public void ShowDailyQuestTabInfo()
	{
		ShowDailyQuestTabDoneIcon();
		ShowDailyQuestChaperValue();
	}

	public void SetDailyQuestRemaningTimer()
	{
		dailyQuestRemainingTime.text = Util.convertTimeInSecondsToString(QuestsManager.GetInstance().dailyQuestRemainingTime);
	}

	/// <summary>
	/// The story and daily chapter values are mutually exclusive: showing one hides the other.
	/// </summary>
	public void ShowQuestChaperValue()
	{
		questChapterValue.gameObject.SetActive(true);
		dailyQuestChapterValue.gameObject.SetActive(false);
	}

	public void HideQuestChaperValue()
	{
		questChapterValue.gameObject.SetActive(false);
	}

	public void ShowDailyQuestChaperValue()
	{
		dailyQuestChapterValue.gameObject.SetActive(true);
		questChapterValue.gameObject.SetActive(false);
	}

	public void HideDailyQuestChaperValue()
	{
		dailyQuestChapterValue.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets which tab toggle starts active. NGUI applies startsActive only as the toggle's initial
	/// state, so these calls matter before the toggles start.
	/// </summary>
	public void CheckBreedTab()
	{
		breedTabToggleBtn.startsActive = true;
		questTabToggleBtn.startsActive = false;
		questDailyTabToggleBtn.startsActive = false;
	}

	public void CheckQuestTab()
	{
		breedTabToggleBtn.startsActive = false;
		questTabToggleBtn.startsActive = true;
		questDailyTabToggleBtn.startsActive = false;
	}

	public void CheckDailyQuestTab()
	{
		breedTabToggleBtn.startsActive = false;
		questTabToggleBtn.startsActive = false;
		questDailyTabToggleBtn.startsActive = true;
	}

	/// <summary>
	/// Rebuilds the breed tab if the level reaches breedUnlockLevel, else shows a toast.
	/// ClearForBreedingTab runs before ShowBreedSelectedViewIfDogsBreeding, which then reads the
	/// manager's breedSelectedDogs to decide between the in-progress view and the empty start view.
	/// </summary>
	public void InitBreedTab()
	{
		EnableDogItemsColliders();
		HideInfoPopups();

		if(DataManager.GetInstanse().userData.level >= DataManager.GetInstanse().userData.configData.breedUnlockLevel)
		{
			CurrentMode = QuestMode.breed;
			SetupBreedBubbleResources();
			dailyQuestChapterLabel.color = brownColor;
            questChapterLabel.color = brownColor;
            breedChapterLabel.color = whiteColor;
			// Sets the toggle so the tab group shows breed as selected even when this is called
			// from code rather than a click.
			breedTabToggleBtn.value = true;
			ClearSelectedBreedDogView();
			ShowBreedContainer();
			// Swaps every grid item to QuestBreedItem behaviour, so clicks feed the breed slots.
			AddComponentToDogItem(QuestMode.breed);
			ResetBreedInfo();
			HideQuestChaperValue();
			HideDailyQuestChaperValue();
			
			dailyQuestRemainingTimeContainer.SetActive(false);
			QuestsBreedManager.GetInstance().ClearForBreedingTab();
			ShowBreedSelectedViewIfDogsBreeding();
			DeselectDogs();
			DrawBreedSpeedupButtonState();
			
			// Each nest with a positive cooldown calls SetNextBreedTimer, and later calls
			// overwrite the label. With nests at 30 and 90 seconds, the label shows whichever is
			// enumerated last.
			foreach (KeyValuePair<string, ItemData> entry in QuestsBreedManager.GetInstance().nestsDatas)
			{
			    if(entry.Value.remainingCoolDownTime > 0)
			    {
			        SetNextBreedTimer((long)entry.Value.remainingCoolDownTime);
			    }
			}
			
			ShowDogPonts();
			ShowBreedTabBubble();
		}
		else
		{
			Util.ShowToastMassage(string.Format(StringsConstants.UNLOCKS_AT_LEVEL, DataManager.GetInstanse().userData.configData.breedUnlockLevel.ToString()), Color.white, UtilConstants.TOAST_TIME);
		}

	}

	/// <summary>
	/// Shows the breed time of the first selected dog. It does nothing if the label is missing or
	/// no dog is selected.
	/// </summary>
	public void InitBreedTimeState()
	{
		if(breedProgressTimerLabel != null && QuestsBreedManager.GetInstance().breedSelectedDogs.Count > 0)
		{
			breedProgressTimerLabel.text = StringsConstants.BREED_TIME + "[c][ffda33]" + Util.convertTimeInSecondsToString(QuestsBreedManager.GetInstance().breedSelectedDogs[0].breedTime) + "[-][/c]";
		}
	}

	/// <summary>
	/// Prices the speed-up from the first dog's remaining breed time. A positive feather cost shows
	/// the priced label; zero shows the free label and hides the progress timer background. With no
	/// selected dogs, nothing changes.
	/// </summary>
	public void DrawBreedSpeedupButtonState()
	{
		if(QuestsBreedManager.GetInstance().breedSelectedDogs.Count > 0)
		{
			int featherAmount = Util.CalculateSpeedUpFeatherBasedOnRemainingTime(QuestsBreedManager.GetInstance().breedSelectedDogs[0].breedTime);

			if(featherAmount > 0)
			{
				speedUpLabel.gameObject.SetActive(true);
				breedSpeedupPriceLabel.text = featherAmount.ToString();
				freeSpeedUpLabel.gameObject.SetActive(false);
				breedProgressTimerLabelBg.gameObject.SetActive(true);
				speedupPriceBg.SetActive(true);
			}
			else
			{	
                speedupPriceBg.SetActive(false);
				speedUpLabel.gameObject.SetActive(false);
				freeSpeedUpLabel.gameObject.SetActive(true);
				breedProgressTimerLabelBg.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Exactly two manager-selected dogs means a breed is in progress. Both slots are filled, their
	/// remove buttons hidden and the start button hidden. Any other count resets the tab to its
	/// startable state.
	/// </summary>
	public void ShowBreedSelectedViewIfDogsBreeding()
	{
		if(QuestsBreedManager.GetInstance().breedSelectedDogs.Count == 2)
		{
			selectedBreedLeft.InitFullView(QuestsBreedManager.GetInstance().breedSelectedDogs[0], false);
			selectedBreedRight.InitFullView(QuestsBreedManager.GetInstance().breedSelectedDogs[1], false);
			selectedBreedLeft.removeBtn.gameObject.SetActive(false);
			selectedBreedRight.removeBtn.gameObject.SetActive(false);
			breedStartBtn.gameObject.SetActive(false);
			HideBreedTabNewIcon();

			// A breed time of zero means the breed has finished, so claim replaces speed-up.
			if(QuestsBreedManager.GetInstance().breedSelectedDogs.Count > 0 && QuestsBreedManager.GetInstance().breedSelectedDogs[0].breedTime == 0)
			{
				breedClaimBtn.gameObject.SetActive(true);
				ShowBreedTabDoneIcon();
				HideBreedSpeedupButton();
				breedProgressTimerLabelBg.gameObject.SetActive(false);

			}
			else
			{
				breedClaimBtn.gameObject.SetActive(false);
				HideBreedTabDoneIcon();
				ShowBreedSpeedupButton();
				breedProgressTimerLabelBg.gameObject.SetActive(true);

				// While breeding, the parents' gene icons are shown from each dog's geneId.
				breedFirstGeneImage.spriteName = "gene_" + QuestsBreedManager.GetInstance().breedSelectedDogs[0].geneId;
				breedSecondGeneImage.spriteName = "gene_" + QuestsBreedManager.GetInstance().breedSelectedDogs[1].geneId;
			}

			// Points are written through the scene's questStoryDialog reference, then the manager
			// sets the child gene and roulette tile.
			GameScene.instance.questStoryDialog.SetBreedPointsText(QuestsBreedManager.GetInstance().CalculateBreedingPoint());
			QuestsBreedManager.GetInstance().SetChildGeneAndRouletteTile();
		}
		else
		{
			ShowBreedTabNewIcon();
			breedStartBtn.gameObject.SetActive(true);
			breedClaimBtn.gameObject.SetActive(false);
			HideBreedTabDoneIcon();
			HideBreedSpeedupButton();
		}
	}

	public void ResetContainers()
	{
		HideQuestContainer();
		HideBreedContainer();
		HideDailyQuestContainer();
	}

	/// <summary>
	/// Callback from AssetManager.LoadImage. Unity's overloaded == is true for a destroyed object,
	/// so a download finishing after the dialog is gone returns early. If no guide texture is
	/// assigned, the code falls back to a UITexture on this object. A path missing from the
	/// loader's textures dictionary throws KeyNotFoundException.
	/// </summary>
	public void ImgDownloadComplete(string path)
	{
		if (this == null)
		{
			return;
		}

		if (this.guide == null)
		{
			this.guide = base.GetComponent<UITexture>();
			if (this.guide == null)
			{
				return;
			}
		}

		this.guide.mainTexture = DataLoader.getInstance().textures[path];
	}

	public void HideQuestContainer()
	{
		questContainer.SetActive(false);
	}

	/// <summary>
	/// Shows only the breed container and resets both breed slots and all three gene icons to
	/// empty.
	/// </summary>
	public void ShowBreedContainer()
	{
		ResetContainers();
		breedContainer.SetActive(true);
		selectedBreedLeft.InitBreedEmptyView();
		selectedBreedRight.InitBreedEmptyView();
		breedFirstGeneImage.spriteName = string.Empty;
		breedSecondGeneImage.spriteName = string.Empty;
		breedFinalGeneImage.spriteName = string.Empty;
	}

	public void HideBreedContainer()
	{
		breedContainer.SetActive(false);
	}

	/// <summary>
	/// Showing a quest container also swaps each grid item's behaviour to the story-quest
	/// component.
	/// </summary>
	public void ShowQuestContainer()
	{
		ResetContainers();
		questContainer.SetActive(true);
		AddComponentToDogItem(QuestMode.story_quest);
	}

	public void ShowDailyQuestContainer()
	{
		ResetContainers();
		dailyQquestContainer.SetActive(true);
		AddComponentToDogItem(QuestMode.daily_story_quest);
	}

	public void HideDailyQuestContainer()
	{
		dailyQquestContainer.SetActive(false);
	}

	public override void InitDialogMode() {
        this.dialogModes.Add(Dialog.MODE_TYPE_FORCE_SHOW);
    }

    /// <summary>
    /// Clears breed-tab state in the manager and starts an asynchronous load of the current story
    /// quest's character image, which lands in ImgDownloadComplete. It then selects the quest tab
    /// toggle and sets the breed tab's ready and new icons.
    /// </summary>
    public override void Show()
    {
        base.Show();
        QuestsBreedManager.GetInstance().ClearForBreedingTab();
		QuestData questData = QuestsManager.GetInstance().GetStoryQuestData();
		AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("character", questData.QuestInfoID.ToString()), 
		Util.getLoadPathByType("character"), this.ImgDownloadComplete);
		this.questTabToggleBtn.value = true;
		InitReadyIconsModeOnShow();
    }

	/// <summary>
	/// On revisits the bubble snaps to full scale and loses its typewriter, so text appears at
	/// once. Before the first visit it is set to zero scale so ShowQuestDailyTabBubble can animate
	/// it in.
	/// </summary>
	public void SetupDailyBubbleResources()
	{
		if(isDailyQuestTabOpened)
		{
			dailyQuestTabBubble.transform.localScale = endScale;
			ResetTypeWriterEffectSettings(bubbleTopDailytext.gameObject);
		}
		else
		{
			dailyQuestTabBubble.transform.localScale = startScale;
		}
	}

	/// <summary>
	/// Same as SetupDailyBubbleResources, for the story tab bubble.
	/// </summary>
	public void SetupQuestBubbleResources()
	{
		if(isQuestTabOpened)
		{
			questTabBubble.transform.localScale = endScale;
			ResetTypeWriterEffectSettings(bubbleToptext.gameObject);
		}
		else
		{
			questTabBubble.transform.localScale = startScale;
		}
	}

	/// <summary>
	/// Same as SetupDailyBubbleResources, for the breed tab bubble.
	/// </summary>
	public void SetupBreedBubbleResources()
	{
		if(isBreedTabOpened)
		{
			breedTabBubble.transform.localScale = endScale;
			ResetTypeWriterEffectSettings(bubbleTopBreedText.gameObject);
		}
		else
		{
			breedTabBubble.transform.localScale = startScale;
		}
	}

	/// <summary>
	/// The done icon appears when the first selected breed dog has zero breed time. The start
	/// button and new icon appear unless two dogs are already breeding.
	/// </summary>
	public void InitReadyIconsModeOnShow()
	{
		if(QuestsBreedManager.GetInstance().breedSelectedDogs.Count > 0 && QuestsBreedManager.GetInstance().breedSelectedDogs[0].breedTime == 0)
		{
			ShowBreedTabDoneIcon();
		}
		else
		{
			HideBreedTabDoneIcon();
		}

		if(QuestsBreedManager.GetInstance().breedSelectedDogs.Count == 2)
		{
			breedStartBtn.gameObject.SetActive(false);
			HideBreedTabNewIcon();
		}
		else
		{
			ShowBreedTabNewIcon();
			breedStartBtn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Entry point after the dialog is created. The list is sorted before the grid is built, so
	/// items appear in descending trainPoint order. InitDialog sets the labels and tab states
	/// before InitQuestTab builds the story selection.
	/// </summary>
	public void Init(List<BirdData> filteredDogDataList)
	{
		filteredDogDataList.Sort(questDogItemComparator);
		InitDialog();
		InitDogsList(filteredDogDataList);
		InitQuestTab();
		InitBreedTabState();
		InitDailyQuestTabState();
		UpdateQuestStoryCurrencyLabels();

	}

	public void UpdateQuestStoryCurrencyLabels()
	{
		coinLabel.text = DataManager.GetInstanse().userData.coin.ToString();
		diamondLabel.text = DataManager.GetInstanse().userData.feather.ToString();
	}

	/// <summary>
	/// Below breedUnlockLevel the breed toggle component is disabled and its checkmark hidden, so
	/// the tab cannot be switched to.
	/// </summary>
	public void InitBreedTabState()
	{
		if(DataManager.GetInstanse().userData.level >= (DataManager.GetInstanse().userData.configData.breedUnlockLevel))
		{
			breedTabToggleBtn.GetComponent<UIToggle>().enabled = true;
			breedTabCheckmark.gameObject.SetActive(true);
		}
		else
		{
			breedTabToggleBtn.GetComponent<UIToggle>().enabled = false;
			breedTabCheckmark.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Same level gate as the breed tab, using dailyQuestsUnlockLevel.
	/// </summary>
	public void InitDailyQuestTabState()
	{
		if(DataManager.GetInstanse().userData.level >= (DataManager.GetInstanse().userData.configData.dailyQuestsUnlockLevel))
		{
			dailyQuestTabBtn.GetComponent<UIToggle>().enabled = true;
			dailyTabCheckmark.gameObject.SetActive(true);
		}
		else
		{
			dailyQuestTabBtn.GetComponent<UIToggle>().enabled = false;
			dailyTabCheckmark.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Removes the previous mode's components from every grid item, then adds the one matching
	/// questMode. In tutorial mode on the breed tab, the tutorial event fires 0.1 seconds later
	/// through Invoke.
	/// </summary>
	public void AddComponentToDogItem(QuestMode questMode)
	{
		RemoveComponentsFromDogItem();

		for (int i = 0; i < dogItemsList.Count; i++)
		{
			if(dogItemsList[i] != null)
			{
				if(questMode == QuestMode.story_quest)
				{
					dogItemsList[i].gameObject.AddComponent<QuestStoryDogItem>();
				}
				else if(questMode == QuestMode.breed)
				{
					dogItemsList[i].gameObject.AddComponent<QuestBreedItem>();
					CurrentMode = QuestMode.breed;
				}
                else if(questMode == QuestMode.daily_story_quest)
                {
                    dogItemsList[i].gameObject.AddComponent<DailyQuestItem>();
                }
			}
		}

		if(InputController.instance.isTutorialMode && CurrentMode == QuestMode.breed)
		{
			Invoke("TriggerBreedEvent", 0.1f);
		}
	}

	void TriggerBreedEvent()
	{
		EventManager.TriggerEvent(TutorialManager.BREED_TAB_OPENED);
	}

    /// <summary>
    /// Destroys the story, breed and daily item components on each non-null grid item.
    /// </summary>
    public void RemoveComponentsFromDogItem()
    {
        for (int i = 0; i < dogItemsList.Count; i++)
        {
            if (dogItemsList[i] != null)
            {
                if(dogItemsList[i].gameObject.GetComponent<QuestStoryDogItem>() != null || 
				dogItemsList[i].gameObject.GetComponent<QuestBreedItem>() ||  
				dogItemsList[i].gameObject.GetComponent<DailyQuestItem>())
                {
                    Destroy(dogItemsList[i].gameObject.GetComponent<QuestStoryDogItem>());
                }

                Destroy(dogItemsList[i].gameObject.GetComponent<QuestBreedItem>());
                Destroy(dogItemsList[i].gameObject.GetComponent<DailyQuestItem>());
            }
        }
    }

	/// <summary>
	/// Rebuilds the daily slots, one per requirement of the given quest.
	/// </summary>
	public void CreateDailySelectedDogsView(QuestData questData)
	{
		ClearSelectedDailyQuestDogView();
		for (int i = 0; i < questData.questInputRequirments.Count; i++)
		{
			CreateSelectedDailyDogtem(questData, i);
		}
	}

	public void ClearSelectedDailyQuestViewIfExists()
	{
		if(selectedQuestItemsList != null)
		{
			for (int i = 0; i < selectedQuestItemsList.Count; i++)
			{
				selectedQuestItemsList[i].ClearStoryQuestItem();
			}
		}
	}

	/// <summary>
	/// Creates the slot for requirement indexRequirement in the daily grid. If the manager already
	/// holds selected dogs, the slot shows dailySelectedDogs[indexRequirement], so that list must
	/// then have an entry for every requirement index. Otherwise the slot shows the requirement's
	/// default view. Errors are logged and rethrown.
	/// </summary>
	public void CreateSelectedDailyDogtem(QuestData questData, int indexRequirement)
	{
		try
		{
			QuestStorySelectedItem questStorySelectedItem = NGUITools.AddChildOriginalScale(selectedDailyQuestDogsGrid.gameObject, selectedDogPrefab).GetComponent<QuestStorySelectedItem>();
			// Slots are drawn at 85% of the prefab's scale.
			questStorySelectedItem.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
			if(QuestsManager.GetInstance().dailySelectedDogs.Count > 0)
			{
				questStorySelectedItem.InitFullView(QuestsManager.GetInstance().dailySelectedDogs[indexRequirement], false);
			}
			else
			{
				questStorySelectedItem.InitDefaultView(questData, indexRequirement);
			}

			// Once the quest has started, the remove button is hidden so the sent dogs cannot be
			// changed.
			if(questData.isQuestStarted)
			{
				questStorySelectedItem.removeBtn.gameObject.SetActive(false);
			}
			else
			{
				questStorySelectedItem.removeBtn.gameObject.SetActive(true);
			}

			selectedDailyQuestItemsList.Add(questStorySelectedItem);
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
			Debug.Log(e.StackTrace);
			throw e;
		}

		// Repositions after each slot so the grid stays laid out while the view is being built.
		selectedDailyQuestDogsGrid.Reposition();
	}


	/// <summary>
	/// Rebuilds the story slots, one per requirement of the given quest.
	/// </summary>
	public void CreateSelectedDogsView(QuestData questData)
	{
		ClearSelectedQuestDogView();
		for (int i = 0; i < questData.questInputRequirments.Count; i++)
		{
			CreateSelectedDogtem(questData, i);
		}
	}

	public void ClearSelectedQuestViewIfExists()
	{
		if(selectedQuestItemsList != null)
		{
			for (int i = 0; i < selectedQuestItemsList.Count; i++)
			{
				selectedQuestItemsList[i].ClearStoryQuestItem();
			}
		}
	}

	/// <summary>
	/// Adds one unconfigured slot to the breed grid at 85% scale.
	/// </summary>
	public void AddSelectedBreedDogs()
	{
		QuestStorySelectedItem questStorySelectedItem = NGUITools.AddChildOriginalScale(selectedBreedItemsGrid.gameObject, selectedDogPrefab).GetComponent<QuestStorySelectedItem>();
		questStorySelectedItem.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
		selectedBreedItemsGrid.Reposition();
	}

	/// <summary>
	/// Story version of CreateSelectedDailyDogtem. A non-empty storySelectedDogs must have an entry
	/// for every requirement index.
	/// </summary>
	public void CreateSelectedDogtem(QuestData questData, int indexRequirement)
	{
		try
		{
			QuestStorySelectedItem questStorySelectedItem = NGUITools.AddChildOriginalScale(selectedQuestDogsGrid.gameObject, selectedDogPrefab).GetComponent<QuestStorySelectedItem>();
			questStorySelectedItem.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
			if(QuestsManager.GetInstance().storySelectedDogs.Count > 0)
			{
                questStorySelectedItem.InitFullView(QuestsManager.GetInstance().storySelectedDogs[indexRequirement], false);
			}
			else
			{
				questStorySelectedItem.InitDefaultView(questData, indexRequirement);
			}

			if(questData.isQuestStarted)
			{
				questStorySelectedItem.removeBtn.gameObject.SetActive(false);
			}
			else
			{
				questStorySelectedItem.removeBtn.gameObject.SetActive(true);
			}

			selectedQuestItemsList.Add(questStorySelectedItem);
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
			Debug.Log(e.StackTrace);
			throw e;
		}

		selectedQuestDogsGrid.Reposition();
	}

	public void ClearSelectedQuestDogView()
	{
		while (selectedQuestDogsGrid.transform.childCount > 0)
		{
			NGUITools.Destroy(selectedQuestDogsGrid.transform.GetChild(0).gameObject);
		}
	}

	public void ClearSelectedDailyQuestDogView()
	{
		while (selectedDailyQuestDogsGrid.transform.childCount > 0)
		{
			NGUITools.Destroy(selectedDailyQuestDogsGrid.transform.GetChild(0).gameObject);
		}
	}

	public void ClearSelectedBreedDogView()
	{
		while (selectedBreedItemsGrid.transform.childCount > 0)
		{
			NGUITools.Destroy(selectedBreedItemsGrid.transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// The quest is running: the start button and the new indicator go away.
	/// </summary>
	public void ShowQuestStartedView()
	{
		startBtn.gameObject.SetActive(false);
		HideQuestTabNewIcon();
	}

	public void ShowDailyQuestStartedView()
	{
		dailyStartBtn.gameObject.SetActive(false);
		HideDailyQuestTabNewIcon();
	}

	/// <summary>
	/// The quest has finished but is not yet claimed: claim replaces start, the ready label
	/// replaces the return-in text and countdown, and the done icon is shown.
	/// </summary>
	public void ShowQuestReadyView()
	{
		startBtn.gameObject.SetActive(false);
		claimBtn.gameObject.SetActive(true);
		returnTimeTextRightBg.gameObject.SetActive(false);
		returnContainer.SetActive(true);
		questShadow.gameObject.SetActive(true);
		ShowQuestTabDoneIcon();
		returnIntext.gameObject.SetActive(false);
		questReadyLabel.gameObject.SetActive(true);
		returnTimeText.gameObject.SetActive(false);
		HideQuestTabNewIcon();
	}

	public void ShowDailyQuestReadyView()
	{
		dailyStartBtn.gameObject.SetActive(false);
		dailyClaimBtn.gameObject.SetActive(true);
		returnTimeTextDailyRightBg.gameObject.SetActive(false);
		returnContainerDaily.gameObject.SetActive(true);
		dailyQuestShadow.gameObject.SetActive(true);
		ShowDailyQuestTabDoneIcon();
		returnIntextDaily.gameObject.SetActive(false);
		dailyQuestReadyLabel.gameObject.SetActive(true);
		returnTimeTextDaily.gameObject.SetActive(false);
		HideDailyQuestTabNewIcon();
	}

	/// <summary>
	/// The quest can be started. A questPrice of 0 or less shows the free start container; any
	/// positive price shows the paid one. For example, price 0 gives the free start.
	/// </summary>
	public void ShowQuestCanStartView()
	{
		startBtn.gameObject.SetActive(true);

		if(QuestsManager.GetInstance().GetStoryQuestData().questPrice <= 0)
		{
			questPaidStartContainer.SetActive(false);
			questFreeStartContainer.SetActive(true);
		}
		else
		{
			questPaidStartContainer.SetActive(true);
			questFreeStartContainer.SetActive(false);
		}

		claimBtn.gameObject.SetActive(false);
		questReadyLabel.gameObject.SetActive(false);
		returnTimeText.gameObject.SetActive(true);
		HideQuestTabDoneIcon();
		ShowQuestTabNewIcon();
	}

	public void ShowDailyQuestCanStartView()
	{
		dailyStartBtn.gameObject.SetActive(true);
		dailyClaimBtn.gameObject.SetActive(false);
		dailyQuestReadyLabel.gameObject.SetActive(false);
		returnIntextDaily.gameObject.SetActive(true);
		returnTimeTextDaily.gameObject.SetActive(true);
		HideDailyQuestTabDoneIcon();
		ShowDailyQuestTabNewIcon();
	}

	/// <summary>
	/// Sets the captions and chooses each quest's view. A positive TimeRemaining means started;
	/// otherwise a started quest is ready to claim; otherwise it can be started. The same rule is
	/// applied to the daily quest when one exists.
	/// </summary>
	void InitDialog()
	{
		QuestData questData = QuestsManager.GetInstance().GetStoryQuestData();
		QuestData dailyQuestData = QuestsManager.GetInstance().GetDailyQuestData();
		title.text = StringsConstants.QUESTS;
		returnIntext.text = StringsConstants.RETURN_IN;
		returnIntextDaily.text = StringsConstants.RETURN_IN;
		startText.text = StringsConstants.START;
		questStartValue.text = questData.questPrice.ToString();
		breedStartText.text = StringsConstants.START;
		successChanceText.text = StringsConstants.SUCCESS_RATE;
		dailySuccessChanceText.text = StringsConstants.SUCCESS_RATE;
		rewardText.text = StringsConstants.REWARD;
		bubbleToptext.text = questData.Description;
		returnIntext.gameObject.SetActive(true);
		returnTimeText.text = Util.convertTimeInSecondsToString(questData.Duration);

		questChapterLabel.text = QuestsManager.GetInstance().GetCurrentChapter();
		breedChapterLabel.text = StringsConstants.LOVE_STORY;
		dailyQuestChapterLabel.text = StringsConstants.DAILY_QUESTS;

		// Shows the quest title followed by its position in the chapter in parentheses.
		questChapterValue.text = questData.Title + " ( " + QuestsManager.GetInstance().GetCurrentStateInChapter() + " )";
		SetSuccessProcent();

		if(questData != null)
		{
			if (questData.TimeRemaining > 0)
			{
				ShowQuestStartedView();
			}	
			else if(questData.isQuestStarted)
			{
				ShowQuestReadyView();
			}
			else
			{
				ShowQuestCanStartView();
			}

			InitSuccessRewards(questData.successRewards);
		}

		if(dailyQuestData != null)
		{
			if (dailyQuestData.TimeRemaining > 0)
			{
				ShowDailyQuestStartedView();
			}	
			else if(dailyQuestData.isQuestStarted)
			{
				ShowDailyQuestReadyView();
			}
			else
			{
				ShowDailyQuestCanStartView();
			}

			dailyQuestChapterValue.text = dailyQuestData.Title + " ( " + QuestsManager.GetInstance().GetCurrentDailyStateInChapter() + " )";
		}
	}

	/// <summary>
	/// Rebuilds the daily reward row from the quest's reward list.
	/// </summary>
	private void InitDailySuccessRewards(List<RewardData> successRewardsList)
	{
		ClearDailySuccessRewardsView();
		for (int i = 0; i < successRewardsList.Count; i++)
		{
			CreateDailySuccessRewardsList(successRewardsList[i], i);
		}
	}

	public void CreateDailySuccessRewardsList(RewardData data, int index)
	{
		CreateDailySuccessRewardItem(data, index);
	}

	/// <summary>
	/// Adds one reward at 80% scale and repositions the grid after each one; errors are logged and
	/// rethrown.
	/// </summary>
	public void CreateDailySuccessRewardItem(RewardData data, int index)
	{
		try
		{
			QuestReward item = NGUITools.AddChild(dailySuccessGridView, successRewardPrefab).GetComponent<QuestReward>();
			item.Init(data);
			item.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			dailySuccessGridView.GetComponent<UIGrid>().Reposition();
			dailySuccessRewardItemList.Add(item);
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
			Debug.Log(e.StackTrace);
			throw e;
		}
	}

	/// <summary>
	/// Closes both popups; each tab init calls this so no popup survives a tab switch.
	/// </summary>
	public void HideInfoPopups()
	{
		HideNextQuestContainer();
		HideBreedHintContainer();
	}

	public void ClearDailySuccessRewardsView()
	{
		while (dailySuccessGridView.transform.childCount > 0)
		{
			NGUITools.Destroy(dailySuccessGridView.transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Rebuilds the story reward row from the quest's reward list.
	/// </summary>
	private void InitSuccessRewards(List<RewardData> successRewardsList)
	{
		ClearSuccessRewardsView();
		for (int i = 0; i < successRewardsList.Count; i++)
		{
			CreateSuccessRewardsList(successRewardsList[i], i);
		}
	}

	public void CreateSuccessRewardsList(RewardData data, int index)
	{
		CreateSuccessRewardItem(data, index);
	}

	/// <summary>
	/// Story version of CreateDailySuccessRewardItem.
	/// </summary>
	public void CreateSuccessRewardItem(RewardData data, int index)
	{
		try
		{
			QuestReward item = NGUITools.AddChild(successGridView, successRewardPrefab).GetComponent<QuestReward>();
			item.Init(data);
			item.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			successGridView.GetComponent<UIGrid>().Reposition();
			successRewardItemList.Add(item);
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
			Debug.Log(e.StackTrace);
			throw e;
		}
	}

	public void ClearSuccessRewardsView()
	{
		while (successGridView.transform.childCount > 0)
		{
			NGUITools.Destroy(successGridView.transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// A positive value writes the countdown into both time labels and hides the return container
	/// and shadow. A zero or negative value switches to the ready view only if the story quest has
	/// started; otherwise the view is left as is. For example, 0 on a started quest gives the claim
	/// button.
	/// </summary>
	public void SetTimerLabel(long value)
	{
		if (value > 0)
		{	
			returnTimeText.text = Util.convertTimeInSecondsToString(value);
			// The right-hand label puts RETURN_IN on one line and the time on the next, wrapped in
			// NGUI inline colour tags.
			returnTimeTextRight.text = StringsConstants.RETURN_IN + "\n[c][ffda33]" + Util.convertTimeInSecondsToString(value) + "[-][/c]";
			returnTimeTextRightBg.gameObject.SetActive(true);
			returnContainer.SetActive(false);
			questShadow.gameObject.SetActive(false);
			returnIntext.gameObject.SetActive(true);
		}
		else
		{
			if(QuestsManager.GetInstance().GetStoryQuestData().isQuestStarted)
			{
				ShowQuestReadyView();
			}
		}
	}

	/// <summary>
	/// A positive value means the nest is cooling down: the start and claim buttons are hidden and
	/// the next-story countdown is shown. Otherwise the countdown is hidden and the buttons follow
	/// the first selected dog.
	/// </summary>
	public void SetNextBreedTimer(long value)
	{
		if(value > 0)
		{
			nextBreedLabelBg.gameObject.SetActive(true);
            breedStartBtn.gameObject.SetActive(false);
            breedClaimBtn.gameObject.SetActive(false);
			HideBreedTabNewIcon();

			breedProgressTimerLabelBg.gameObject.SetActive(false);
			nextBreedLabel.text = StringsConstants.NEXT_STORY_IN_TEXT + "\n[c][ffda33]" + Util.convertTimeInSecondsToString(value) + "[-][/c]";
		}
		else
		{
			nextBreedLabelBg.gameObject.SetActive(false);
			
			// The first dog still has breed time left, so neither button applies. A zero breed
			// time shows claim if the dog is breeding, or start if not. With no dogs, start is
			// shown.
			if(QuestsBreedManager.GetInstance().breedSelectedDogs.Count > 0 && QuestsBreedManager.GetInstance().breedSelectedDogs[0].breedTime > 0)
			{
				breedStartBtn.gameObject.SetActive(false);
                breedClaimBtn.gameObject.SetActive(false);
			}
			else if(QuestsBreedManager.GetInstance().breedSelectedDogs.Count > 0 && QuestsBreedManager.GetInstance().breedSelectedDogs[0].breedTime == 0)
			{
				if(QuestsBreedManager.GetInstance().breedSelectedDogs[0].isBreeding)
				{
					breedStartBtn.gameObject.SetActive(false);
					breedClaimBtn.gameObject.SetActive(true);
				}
				else
				{
					breedStartBtn.gameObject.SetActive(true);
					breedClaimBtn.gameObject.SetActive(false);
				}
			}
            else if(QuestsBreedManager.GetInstance().breedSelectedDogs.Count == 0)
			{
				breedStartBtn.gameObject.SetActive(true);
				breedClaimBtn.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Daily version of SetTimerLabel, checking the daily quest's isQuestStarted.
	/// </summary>
	public void SetDailyTimerLabel(long value)
	{
		if (value > 0)
		{
			returnTimeTextDaily.text = Util.convertTimeInSecondsToString(value);
			returnTimeTextDailyRight.text = StringsConstants.RETURN_IN + "\n[c][ffda33]" + Util.convertTimeInSecondsToString(value) + "[-][/c]";
			returnTimeTextDailyRightBg.gameObject.SetActive(true);
			returnContainerDaily.gameObject.SetActive(false);
			dailyQuestShadow.gameObject.SetActive(false);
			returnIntextDaily.gameObject.SetActive(true);
		}
		else
		{
			if(QuestsManager.GetInstance().GetDailyQuestData().isQuestStarted)
			{
				ShowDailyQuestReadyView();
			}
		}
	}

	/// <summary>
	/// Destroys the grid's children and creates one item per bird in the given order.
	/// </summary>
	private void InitDogsList(List<BirdData> filteredDogDataList)
	{
		ClearGridView();
		for (int i = 0; i < filteredDogDataList.Count; i++)
		{
			CreateDogsList(filteredDogDataList[i]);
		}
	}

	public void CreateDogsList(BirdData dogData)
	{
		CreateQuestStoryItem(dogData);
	}

	/// <summary>
	/// Instantiates a grid item for the bird, names it "gene" plus its geneId, repositions the grid
	/// and records the item in dogItemsList. Errors are logged and rethrown.
	/// </summary>
	public void CreateQuestStoryItem(BirdData dogData)
	{
		try
		{
			QuestStoryItem item = NGUITools.AddChild(questGridView, itemPrefab).GetComponent<QuestStoryItem>();
			item.Init(dogData);
			item.name = "gene" + dogData.geneId;
			questGridView.GetComponent<UIGrid>().Reposition();
			dogItemsList.Add(item);
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
			Debug.Log(e.StackTrace);
			throw e;
		}
	}

	public void ClearGridView()
	{
		while (questGridView.transform.childCount > 0)
		{
			NGUITools.Destroy(questGridView.transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Turns off the toggle of every grid item whose dogData equals the given bird, using
	/// BirdData's own Equals.
	/// </summary>
	public void DeselectDogItemByData(BirdData dogData)
	{
		for (int i = 0; i < dogItemsList.Count; i++)
		{
			if(dogItemsList[i].dogData.Equals(dogData) && dogItemsList[i] != null)
			{
				dogItemsList[i].gameObject.GetComponent<UIToggle>().value = false;
			}
		}
	}

	/// <summary>
	/// Turns off the toggle of every grid item, clearing the highlighted selection in the grid.
	/// </summary>
	public void DeselectDogs()
	{
		for (int i = 0; i < dogItemsList.Count; i++)
		{
			if(dogItemsList[i] != null)
			{
				dogItemsList[i].gameObject.GetComponent<UIToggle>().value = false;
			}
		}
	}

	/// <summary>
	/// Turning off the box colliders makes grid items ignore clicks.
	/// </summary>
	public void DisableDogItemsColliders()
	{
		for (int i = 0; i < dogItemsList.Count; i++)
		{
			if(dogItemsList[i] != null)
			{
				dogItemsList[i].gameObject.GetComponent<BoxCollider>().enabled = false;
			}
		}
	}

	public void EnableDogItemsColliders()
	{
		for (int i = 0; i < dogItemsList.Count; i++)
		{
			if(dogItemsList[i] != null)
			{
				dogItemsList[i].gameObject.GetComponent<BoxCollider>().enabled = true;
			}
		}
	}

	/// <summary>
	/// Writes the percentage text next to the story slider.
	/// </summary>
	public void SetProgressValue(String valueText)
	{
		sliderValue.text = valueText + StringsConstants.PERCENT;
	}

	public void SetDailyProgressValue(String valueText)
	{
		dailySliderValue.text = valueText + StringsConstants.PERCENT;
	}

	public void ShowGuideBubble()
	{
		guideBubble.SetActive(true);
	}

	public void HideGuideBubble()
	{
		guideBubble.SetActive(false);
	}

	public void ShowTopBubble()
	{
		topBubble.gameObject.SetActive(true);
	}

	public void HideTopBubble()
	{
		topBubble.gameObject.SetActive(false);
	}

	public void ClaimQuest()
	{
		QuestsManager.GetInstance().ClaimStoryQuest();
		Hide();
	}

    public void StartBreed()
    {
        QuestsBreedManager.GetInstance().InitBreeding();
        Hide();
    }

    /// <summary>
    /// Starts the story quest. The player needs enough coins. In chapter 1, while
    /// currentStoryQuestIndex is below 5, a success rate under 100 is refused when the slider text
    /// is non-empty; for example, chapter 1, index 3, 80% shows a toast. The dogs are then
    /// converted to QuestBirdData as in DailyStartButton.
    /// </summary>
    public void StartStoryQuest()
    {
		QuestData questData = QuestsManager.GetInstance().GetStoryQuestData();

		if(DataManager.GetInstanse().userData.coin < questData.questPrice)
		{
			Util.ShowToastMassage(StringsConstants.OUT_OF_COINS, Color.white, UtilConstants.TOAST_TIME);
			return;
		}

		// Early chapter-1 quests demand a 100% success rate before they can start.
		if ((sliderValue.text.Length != 0) && QuestsManager.GetInstance().storyQuestSuccessProcent < 100 && 
			(QuestsManager.GetInstance().currentStoryQuestIndex < 5 && QuestsManager.GetInstance().currentChapter == 1)) 
		{
			Util.ShowToastMassage(StringsConstants.SUCCESS_RATE_PERCENT, Color.white, UtilConstants.TOAST_TIME);
			return;
		}

		List<BirdData> dogList = QuestsManager.GetInstance().storySelectedDogs;

        if (dogList.Count == questData.questInputRequirments.Count)
        {
			QuestData.QuestBirdData questDogData = null;

			for(int i = 0; i < dogList.Count; i++)
			{
				int requirement = -1;
				dogList[i].inQuest = true;
				foreach (KeyValuePair<int, string> entry in selectedDogsByRequarment)
				{
					if(dogList[i].userBirdId.Equals(entry.Value))
					{
						requirement = entry.Key;
						break;
					}
				}

				questDogData = new QuestData.QuestBirdData(int.Parse(dogList[i].userBirdId), int.Parse(dogList[i].birdId), dogList[i].name, dogList[i].rarityID, dogList[i].tokenId, requirement);

				questData.questDog.Add(questDogData);
			}

			// Uses the value stored by the last SetSuccessProcent call.
			questData.successProcent = QuestsManager.GetInstance().storyQuestSuccessProcent;

			ShowQuestStartedView();
			QuestsManager.GetInstance().StartStoryQuest(questData, this.selectedDogsByRequarment);

			// At most one tutorial event fires per start, checked in order: the first send, then
			// the second for index 5 or higher, then the 1.5 step for index 1. The index is read
			// after StartStoryQuest has run.
			if(InputController.instance.isTutorialMode)
			{
                if(!PreferenceManager.getInstance().IsTutorialRequirement(TutorialManager.DOG_SENT_TO_QUEST))
                {
                    EventManager.TriggerEvent(TutorialManager.DOG_SENT_TO_QUEST);
                }                
                else if(!PreferenceManager.getInstance().IsTutorialRequirement(TutorialManager.DOG_SENT_TO_QUEST_2) 
                    && QuestsManager.GetInstance().currentStoryQuestIndex >= 5)
                {
                    EventManager.TriggerEvent(TutorialManager.DOG_SENT_TO_QUEST_2);
                }
                else if(!PreferenceManager.getInstance().IsTutorialRequirement(TutorialManager.DOG_SENT_TO_QUEST_1_5)
                    && QuestsManager.GetInstance().currentStoryQuestIndex == 1)
                {
                    EventManager.TriggerEvent(TutorialManager.DOG_SENT_TO_QUEST_1_5);
                }
            }

            Hide();
        }
        else
        {
            Util.ShowToastMassage(StringsConstants.OUT_OF_LIMIT, Color.white, UtilConstants.TOAST_TIME);
        }
    }




    /// <summary>
    /// Besides closing, releases the guide texture reference and zeroes both sliders' displays.
    /// </summary>
    public override void Hide()
	{
		base.Hide();
		guide.mainTexture = null;
        ResetSliderValues();
	}

	/// <summary>
	/// Asks the manager to recompute the story success rate from storySelectedDogs and stores the
	/// result back on the manager. The slider shows the result as a 0 to 1 fraction; for example,
	/// 75 gives "75%" and 0.75.
	/// </summary>
	public void SetSuccessProcent()
	{
		QuestData questData = QuestsManager.GetInstance().GetStoryQuestData();
		QuestsManager.GetInstance().storyQuestSuccessProcent = QuestsManager.GetInstance().CalculateSuccessProcent(QuestsManager.GetInstance().storySelectedDogs, questData, true);
		sliderValue.text = QuestsManager.GetInstance().storyQuestSuccessProcent + "%";
		successChanceSlider.value = (float)QuestsManager.GetInstance().storyQuestSuccessProcent / 100f;
	}

    /// <summary>
    /// Resets only the displayed values; the managers' stored percentages are left unchanged.
    /// </summary>
    public void ResetSliderValues()
    {
        sliderValue.text = "0" + StringsConstants.PERCENT;
        successChanceSlider.value = 0;
        dailySliderValue.text = "0" + StringsConstants.PERCENT;
        dailySuccessChanceSlider.value = 0;
    }

	/// <summary>
	/// Daily version of SetSuccessProcent, passing false where the story version passes true.
	/// </summary>
	public void SetDailySuccessProcent()
	{
		QuestData questData = QuestsManager.GetInstance().GetDailyQuestData();
		QuestsManager.GetInstance().dailySuccessProcent = QuestsManager.GetInstance().CalculateSuccessProcent(QuestsManager.GetInstance().dailySelectedDogs, questData, false);
		dailySliderValue.text = QuestsManager.GetInstance().dailySuccessProcent + "%";
		dailySuccessChanceSlider.value = (float)QuestsManager.GetInstance().dailySuccessProcent / 100f;
	}

	/// <summary>
	/// Fills the left slot first, then the right. When both are selected, the call is ignored.
	/// </summary>
	public void SelectDogForBreed(BirdData dogData, QuestStoryItem breedDogItem)
	{
		if(!selectedBreedLeft.isSelected)
		{
			selectedBreedLeft.questStoryItem = breedDogItem;
			selectedBreedLeft.InitFullView(dogData, false);
			breedFirstGeneImage.spriteName = "gene_" + dogData.geneId;
		}
		else if(!selectedBreedRight.isSelected)
		{
			selectedBreedRight.questStoryItem = breedDogItem;
			selectedBreedRight.InitFullView(dogData, false);
			breedSecondGeneImage.spriteName = "gene_" + dogData.geneId;
		}
	}

	/// <summary>
	/// Index comes from CheckDogForQuest and must be a valid slot. The dictionary entry for that
	/// index is overwritten with this bird's id.
	/// </summary>
	private void SelectDogForStoryQuest(int requirmentIndex, BirdData dogData, QuestStoryItem questStoryDogItem)
	{
		selectedQuestItemsList[requirmentIndex].questStoryItem = questStoryDogItem;
		selectedQuestItemsList[requirmentIndex].InitFullView(dogData, true);
		selectedDogsByRequarment[requirmentIndex] = dogData.userBirdId;
	}

	private void SelectDogForDailyQuest(int requirmentIndex, BirdData dogData, QuestStoryItem questDailyDogItem)
	{
		selectedDailyQuestItemsList[requirmentIndex].questStoryItem = questDailyDogItem;
		selectedDailyQuestItemsList[requirmentIndex].InitFullView(dogData, true);
		selectedDailyDogsByRequarment[requirmentIndex] = dogData.userBirdId;
	}

	/// <summary>
	/// Returns the index of the first unselected slot among the quest's requirements, or -1 when
	/// all are filled. For example, slots [filled, empty, empty] give 1. The slot list must have at
	/// least as many entries as there are requirements.
	/// </summary>
	public int CheckDogForQuest(BirdData dogData)
	{
		QuestData questData = QuestsManager.GetInstance().GetStoryQuestData();
		int requirmentIndex = -1;

		for(int i = 0; i < questData.questInputRequirments.Count; i++)
		{
			if(!selectedQuestItemsList[i].isSelected && !selectedQuestItemsList[i].isSelected)
			{
				requirmentIndex = i;
				break;
			}
		}
		return requirmentIndex;
	}

	/// <summary>
	/// Daily version of CheckDogForQuest over selectedDailyQuestItemsList.
	/// </summary>
	public int CheckDogForDailyQuest(BirdData dogData)
	{
		QuestData questData = QuestsManager.GetInstance().GetDailyQuestData();
		int requirmentIndex = -1;

		for(int i = 0; i < questData.questInputRequirments.Count; i++)
		{
			if(!selectedDailyQuestItemsList[i].isSelected && !selectedDailyQuestItemsList[i].isSelected)
			{
				requirmentIndex = i;
				break;
			}
		}
		return requirmentIndex;
	}

	/// <summary>
	/// Records the bird in the manager list and fills its slot; the preview popup is closed so it
	/// does not cover the change.
	/// </summary>
	public void AddToSelectedDogs(int requirmentIndex, BirdData dogData, QuestStoryItem questStoryDogItem)
	{
		QuestsManager.GetInstance().storySelectedDogs.Add(dogData);
		SelectDogForStoryQuest(requirmentIndex, dogData, questStoryDogItem);
		HideNextQuestContainer();
	}

	public void AddToDailySelectedDogs(int requirmentIndex, BirdData dogData, QuestStoryItem questDailyDogItem)
	{
        QuestsManager.GetInstance().dailySelectedDogs.Add(dogData);
        SelectDogForDailyQuest(requirmentIndex, dogData, questDailyDogItem);
        HideNextQuestContainer();
	}

	/// <summary>
	/// Removes the bird from the manager's story list only; slots and the requirement dictionary
	/// are not touched here.
	/// </summary>
	public void RemoveSelectedDod(BirdData dogData)
	{
		QuestsManager.GetInstance().storySelectedDogs.Remove(dogData);
	}

	/// <summary>
	/// Empties the story slot list and requirement dictionary and resets QuestsManager's data.
	/// </summary>
	public void ResetAllData()
	{
		selectedQuestItemsList.Clear();
		QuestsManager.GetInstance().ResetAllData();
		selectedDogsByRequarment.Clear();
	}

	/// <summary>
	/// Empties the daily slot list and dictionary. The manager's daily selection is cleared only
	/// when the quest has no time left and is neither started nor completed.
	/// </summary>
	public void ResetAllDailyData()
	{
		selectedDailyQuestItemsList.Clear();
		QuestData questData = QuestsManager.GetInstance().GetDailyQuestData();

		if(questData.TimeRemaining == 0
			&& !questData.isQuestStarted
			&& !questData.isQuestCompleted)
		{
			QuestsManager.GetInstance().dailySelectedDogs.Clear();
		}

		selectedDailyDogsByRequarment.Clear();
	}

	/// <summary>
	/// Returns the story slot holding a bird equal to dogData, or null if none does.
	/// </summary>
	public QuestStorySelectedItem GetStorySelectedItemByDogData(BirdData dogData)
	{
		for (int i = 0; i < selectedQuestItemsList.Count; i++)
		{
			if(selectedQuestItemsList[i].dogData != null && selectedQuestItemsList[i].dogData.Equals(dogData))
			{
				return selectedQuestItemsList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the daily slot holding a bird equal to dogData, or null if none does.
	/// </summary>
	public QuestStorySelectedItem GetDailySelectedItemByDogData(BirdData dogData)
	{
		for (int i = 0; i < selectedDailyQuestItemsList.Count; i++)
		{
			if(selectedDailyQuestItemsList[i].dogData != null && selectedDailyQuestItemsList[i].dogData.Equals(dogData))
			{
				return selectedDailyQuestItemsList[i];
			}
		}
		
		return null;
	}


	/// <summary>
	/// Casting to int truncates toward zero, so 12.9 points shows "12".
	/// </summary>
	public void SetBreedPointsText(float pointValue)
	{
		breedPointsText.text = ((int)pointValue).ToString();
	}

	/// <summary>
	/// Sets the child gene name and both gene icons to "gene_" plus geneId. Ids 1 to 5 each pick a
	/// rarity colour; any other id, such as the 0 passed by ResetBreedInfo, keeps the previous
	/// colour.
	/// </summary>
	public void SetBreedGeneTextAndImage(string childGeneName, int geneId)
	{
		breedGeneText.text = childGeneName;
		breedGeneImage.spriteName = "gene_" + geneId;
		breedFinalGeneImage.spriteName = "gene_" + geneId;

		if(geneId == 1)
		{	
			breedGeneText.color = epicColor;
		}
		else if(geneId == 2)
		{	
			breedGeneText.color = uncommonColor;
		}

		if(geneId == 3)
		{	
			breedGeneText.color = commonColor;
		}

		if(geneId == 4)
		{	
			breedGeneText.color = rareColor;
		}

		if(geneId == 5)
		{	
			breedGeneText.color = legendaryColor;
		}
	}

	public void SetBreedMoreText(string moreText)
	{
		breedMoreText.text = moreText;
	}

	/// <summary>
	/// Clears points, gene and extra text and hides the result container before a new breed view is
	/// shown.
	/// </summary>
	public void ResetBreedInfo()
	{
		SetBreedPointsText(0f);
		SetBreedGeneTextAndImage(string.Empty, 0);
		SetBreedMoreText(string.Empty);
		breedresultContainer.gameObject.SetActive(false);
	}

    /// <summary>
    /// Orders birds by descending trainPoint; for example, 10 sorts before 5. Equal points return
    /// 0, and List.Sort is not stable, so ties may come out in any order.
    /// </summary>
    public class QuestDogItemComparator : IComparer<BirdData>
    {
        public int Compare(BirdData object1, BirdData object2)
        {
            if(object1.trainPoint > (object2.trainPoint))
            {
                return -1;
            }
            else if(object1.trainPoint < (object2.trainPoint))
            {
                return 1;
            }
            return 0;
        }
    }
}
