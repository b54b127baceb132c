/*
 * Handles a pet's progress to its next level, either by feeding food in three presses or by paying
 * cards, along with the effects that follow a level-up. Start reads the pet's data from its DogAI,
 * loads the level and next-level food config, and sets the CurrencyCollector's coin rates; every
 * level-up repeats that load. Static counters and flags are shared by all instances and track how
 * many pets qualify for breeding and quests, which drives tutorial events and the quests button.
 * The info dialog's labels and progress bar are refreshed from here after each feed or card
 * payment.
 */
using UnityEngine;
using data;
using util;
using manager;

public class PetLevelUpFood : MonoBehaviour
{
    /// <summary>
    /// Number of feeding presses per level; the required food is split into this many equal parts,
    /// with the remainder added on the last press.
    /// </summary>
    private readonly int STEP_DIV = 3;

    private BirdData dogData;
    private bool resetStep = false;

    /// <summary>
    /// Static, so shared by every instance; ChangeDogAge adds to these counters as pets level up.
    /// </summary>
    private static int dogsCountAbleToBreed = 0;
    public static int dogsCountAbleToQuest = 0;
    private static int dogsCountAbleToThirdQuest = 0;
    private static bool oneDogUpgradedWithCard = false;
        
    private static bool cardForUpgradeNeeded = true;

    public PetLevelData petLevelData
    {
        get;
        set;
    }

    public PetFoodData petNextLevelFoodData
    {
        get;
        set;
    }

    /// <summary>
    /// Food per press (required / STEP_DIV). modeEatingStep holds the remainder, and
    /// eatingStepIndex counts the presses already made for this level.
    /// </summary>
    public int eatingStep
    {
        get;
        set;
    }

    public int modeEatingStep
    {
        get;
        set;
    }

    public int eatingStepIndex
    {
        get;
        set;
    }

    // Use this for initialization
    void Start()
    {

        // Needs a DogAI on the same GameObject; InitFoodForUpdate must run before InitEatingStep,
        // because the step sizes come from petNextLevelFoodData.
        dogData = gameObject.GetComponent<DogAI>().dogData;
        this.InitFoodForUpdate();
        this.InitEatingStep();

        // The scan over all pets runs only while the quest count is zero, so it is skipped once a
        // quest-able pet has been counted.
        if (dogsCountAbleToQuest == 0)
        {
            foreach (GameObject obj in DataManager.GetInstanse().birdObjects)
            {
                DogAI dai = obj.GetComponent<DogAI>();
                if (dai != null)
                {
                    // Level 5 and up counts toward breeding; only lower levels are checked for the
                    // quest count, so a pet is never counted in both.
                    if (int.Parse(dai.dogData.level) >= 5)
                    {
                        dogsCountAbleToBreed++;
                    }
                    else
                    {
                        if (int.Parse(dai.dogData.level) >= 3 && int.Parse(dai.dogData.birdId) == 14)
                        {
                            dogsCountAbleToQuest++;
                        }
                    }
                }
            }
        }

        // Reopens the info dialog for the pet a quest dialog selected, then clears the flag and
        // the selection so this happens once.
        if (DogInfoNewDialog.reopenFlag && gameObject.GetComponent<DogAI>().dogData.userBirdId.Equals(QuestStoryDialog.selectedUserBirdId))
        {
            DogInfoNewDialog.reopenFlag = false;
            GameScene.instance.dogInfoNewDialog.Show(gameObject.GetComponent<DogAI>());
            QuestStoryDialog.selectedUserBirdId = string.Empty;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Example: 100 required food gives eatingStep 33 and modeEatingStep 1, so the three presses
    /// feed 33, 33 and 34. At max level petNextLevelFoodData is null and the steps are left
    /// unchanged.
    /// </summary>
    public void InitEatingStep()
    {
        if (this.petNextLevelFoodData != null)
        {
            this.eatingStep = this.petNextLevelFoodData.GetRequiredFood(this.dogData.rarityID, this.dogData.level) / STEP_DIV;
            this.modeEatingStep = this.petNextLevelFoodData.GetRequiredFood(this.dogData.rarityID, this.dogData.level) % STEP_DIV;
            this.SetEatingStepIndex();
        }
    }

    /// <summary>
    /// Recovers the presses already made from the stored food: required 99 with 66 eaten gives 3 -
    /// 99 / 66 = 2; with 33 eaten, 99 / 33 = 3 gives 0, which is raised to 1; with nothing eaten
    /// the index is 0.
    /// </summary>
    public void SetEatingStepIndex()
    {
        int eatefFoodCount = this.petNextLevelFoodData.GetRequiredFood(this.dogData.rarityID, this.dogData.level);
        if (this.dogData.currentLevelFood > 0)
        {
            this.eatingStepIndex = STEP_DIV - eatefFoodCount / this.dogData.currentLevelFood;
            if(this.eatingStepIndex == 0)
            {
                this.eatingStepIndex = 1;
            }
        }
        else 
        {
            this.eatingStepIndex = 0;
        }        
    }

    public void InitFoodForUpdate()
    {
        ConfigData configData = DataManager.GetInstanse().userData.configData;
        // The level table is chosen by the pet's economyType and then indexed by its level string.
        petLevelData = (configData.petLevelProperties[dogData.economyType] as System.Collections.IDictionary)[dogData.level] as PetLevelData;

        // Next-level food data is keyed by the level number as a string; a missing key means the
        // pet is at its max level.
        int nextLevel = int.Parse(this.dogData.level) + 1;
        if (configData.petFoodProperties.ContainsKey(nextLevel.ToString()))
        {
            this.petNextLevelFoodData = configData.petFoodProperties[nextLevel.ToString()];
            // When the next level is bought with cards, its requiredFood is added to
            // currentLevelFood, which raises the ratio GetSlideBarValue reports.
            if (petNextLevelFoodData != null && petNextLevelFoodData.requiredCardCount > 0)
            {
                dogData.currentLevelFood += petNextLevelFoodData.requiredFood;
            }
        }
        else
        {
            this.petNextLevelFoodData = null;
        }

        // Coin rate, period and cap come from the current level, so this call resets earnings
        // after every level change.
        gameObject.GetComponent<CurrencyCollector>().InitWorkContract(petLevelData.GetClaimCoin(dogData.rarityID, dogData.level), petLevelData.claimPeriod,
                                                        petLevelData.GetMaxClaimCoin(dogData.rarityID, dogData.level));
        gameObject.GetComponent<CurrencyCollector>().Init();
    }

    public bool RequirementForLevelUp()
    {
        bool isRequied = false;

        if (this.petNextLevelFoodData != null && this.petNextLevelFoodData.requiredCardCount > 0)
        {
            isRequied = true;
        }

        return isRequied;
    }

    /// <summary>
    /// Shows FULL at max level, "&lt;n&gt;Cards" when cards are needed, and otherwise the food the
    /// next press costs. Example: with eatingStep 33, modeEatingStep 1 and eatingStepIndex 2, the
    /// next press is the third, so 34 is shown.
    /// </summary>
    public string GetLevelUpLabelText()
    {
        string labelText = StringsConstants.FULL;

        if (this.petNextLevelFoodData != null)
        {
            if (this.petNextLevelFoodData.requiredCardCount > 0)
            {
                labelText = this.petNextLevelFoodData.requiredCardCount + "Cards";
            }
            else
            {
                int levelUpCount = this.eatingStep;
                int nextLevelFoodStep = this.eatingStepIndex + 1;
                if (nextLevelFoodStep == STEP_DIV)
                {
                    levelUpCount += this.modeEatingStep;
                }

                labelText = levelUpCount.ToString();
            }

        }

        return labelText;
    }

    public float GetSlideBarValue()
    {
        // At the max level there is no next level's food data, and the bar is full.
        if (this.petNextLevelFoodData == null) return 1f;
        float slideBarValue = (float)this.dogData.currentLevelFood / (float)this.petNextLevelFoodData.GetRequiredFood(this.dogData.rarityID, this.dogData.level);
        return slideBarValue;
    }

    /// <summary>
    /// One feeding press. The food check first uses the plain step; on the third press the
    /// remainder is added and the check repeats, and a shortfall undoes both the index and the step
    /// so the press can be tried again.
    /// </summary>
    public void EatForLevelUp()
    {
        if (this.petNextLevelFoodData != null)
        {
            if (DataManager.GetInstanse().userData.food >= this.eatingStep)
            {
                this.eatingStepIndex++;

                if (this.eatingStepIndex == STEP_DIV)
                {
                    this.eatingStep += this.modeEatingStep;
                    if (DataManager.GetInstanse().userData.food < this.eatingStep)
                    {
                        Util.ShowToastMassage(string.Format(StringsConstants.HAVE_NOT_FOOD, "" + this.eatingStep), Color.white, UtilConstants.TOAST_TIME);
                        this.eatingStepIndex--;
                        this.eatingStep -= this.modeEatingStep;
                        return;
                    }
                }

                this.dogData.currentLevelFood += this.eatingStep;
                // Each press also refills hunger to its max.
                this.dogData.hunger = this.dogData.maxValue;

                // A food level-up happens only when stored food reaches the requirement and the
                // next level asks for no cards; otherwise the food stays stored.
                if (this.dogData.currentLevelFood >= this.petNextLevelFoodData.GetRequiredFood(
                    this.dogData.rarityID, this.dogData.level) && this.petNextLevelFoodData.requiredCardCount == 0)
                {
                    this.resetStep = true;
                    this.DogLevelUp();
                    // Stored food is reset before InitFoodForUpdate, which may add the following
                    // level's requiredFood when that level needs cards.
                    this.dogData.currentLevelFood = 0;
                    this.InitFoodForUpdate();

                    gameObject.GetComponent<CurrencyCollector>().InitWorkContract(petLevelData.GetClaimCoin(dogData.rarityID, dogData.level), petLevelData.claimPeriod,
                                                        petLevelData.GetMaxClaimCoin(dogData.rarityID, dogData.level));
                    gameObject.GetComponent<CurrencyCollector>().InitCurrencyCollector();

                    this.ChangeDogAge();
                }

                GameScene.instance.dogInfoNewDialog.InitLevelSlideBar(this.GetSlideBarValue());

                if (GameScene.instance.dogInfoNewDialog.IsOpen && GameScene.instance.dogInfoNewDialog != null)
                {
                    GameScene.instance.dogInfoNewDialog.InitCoinGenerationLabel(GetCoinLabelValue(), dogData.userBirdId);
                }

                // The charge comes after the level-up but before InitEatingStep, so the amount
                // deducted is the step just fed, not the new level's step.
                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_FOOD, -this.eatingStep, false);
                // resetStep holds back recomputing the step sizes until after the charge; at max
                // level the data is null and the old steps remain.
                if (this.resetStep && this.petNextLevelFoodData != null)
                {
                    this.InitEatingStep();
                    this.resetStep = false;
                }

                GameScene.instance.dogInfoNewDialog.InitLevelUpLabel(GetLevelUpLabelText());
            }
            else
            {
                Util.ShowToastMassage(string.Format(StringsConstants.HAVE_NOT_FOOD, "" + this.eatingStep), Color.white, UtilConstants.TOAST_TIME);
            }
        }
    }

    /// <summary>
    /// Buys the level-up with cards. A clone of the player's card with a negative count is passed
    /// to ACTION_ADD_CARD to subtract requiredCardCount, and the goal receives the positive amount.
    /// cardBtn is only used as the shop's return target when there are too few cards.
    /// </summary>
    public void PayCardForLevelUp(GameObject cardBtn)
    {
        if (this.petNextLevelFoodData != null)
        {
            CardData cardForUpdate = DataManager.GetInstanse().userData.GetUserCardById(dogData.cardId);
            if (cardForUpdate != null && cardForUpdate.count >= this.petNextLevelFoodData.requiredCardCount)
            {
                CardData tempCard = cardForUpdate.Clone();
                tempCard.count = -this.petNextLevelFoodData.requiredCardCount;
                this.DogLevelUp();
                // Age and quest counters are updated from the level already raised by DogLevelUp.
                this.ChangeDogAge();
                this.dogData.currentLevelFood = 0;
                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_CARD, tempCard, false);
                GoalManager.getInstance().UseCardsForUpgrade(System.Math.Abs(tempCard.count), dogData.geneId);

                this.InitFoodForUpdate();

                gameObject.GetComponent<CurrencyCollector>().InitWorkContract(petLevelData.GetClaimCoin(dogData.rarityID, dogData.level), petLevelData.claimPeriod,
                                                        petLevelData.GetMaxClaimCoin(dogData.rarityID, dogData.level));
                gameObject.GetComponent<CurrencyCollector>().InitCurrencyCollector();

				if (GameScene.instance.dogInfoNewDialog.IsOpen && GameScene.instance.dogInfoNewDialog != null)
			{
				GameScene.instance.dogInfoNewDialog.InitCoinGenerationLabel(GetCoinLabelValue(), dogData.userBirdId);
                }

                // The same step setup as InitEatingStep, which also clears resetStep.
                if (this.petNextLevelFoodData != null)
                {
                    this.eatingStep = this.petNextLevelFoodData.GetRequiredFood(this.dogData.rarityID, this.dogData.level) / STEP_DIV;
                    this.modeEatingStep = this.petNextLevelFoodData.GetRequiredFood(this.dogData.rarityID, this.dogData.level) % STEP_DIV;
                    this.SetEatingStepIndex();
                    this.resetStep = false;
                }

                GameScene.instance.dogInfoNewDialog.InitLevelUpLabel(GetLevelUpLabelText());
                GameScene.instance.dogInfoNewDialog.InitLevelSlideBar(this.GetSlideBarValue());
            }
            else
            {
                // Without enough cards, tutorial steps before 85 only show a toast, and step 85
                // with bird 31 fires the tutorial event after 0.1 seconds via Invoke. Otherwise
                // the shop opens at the all-birds category, focused on this pet's birdId.
                if (InputController.instance.isTutorialMode && TutorialManager.instance.tutorialSteps[TutorialManager.instance.currentStepIndex].stepData.id < 85)
                {
                    Util.ShowToastMassage(string.Format(StringsConstants.HAVE_NOT_CARD, this.petNextLevelFoodData.requiredCardCount), Color.white, UtilConstants.TOAST_TIME);
                }
                else if (InputController.instance.isTutorialMode && TutorialManager.instance.tutorialSteps[TutorialManager.instance.currentStepIndex].stepData.id == 85
                    && int.Parse(this.dogData.birdId) == 31)
                {
                    Invoke("FireTutorialEvent", 0.1f);
                }
                else
                {
                    DialogManager.GetInstance().ShowShopDialog();
                    GameScene.instance.ShopDialogScript.comeToGameObject = cardBtn;
                    GameScene.instance.ShopDialogScript.ShowShopView(ShopDataManager.CATEGORY_ALL_BIRDS, string.Empty);
                    GameScene.instance.ShopDialogScript.SetShopViewByCategory(ShopDataManager.CATEGORY_ALL_BIRDS);
                    GameScene.instance.ShopDialogScript.currentGoalItemId = this.dogData.birdId;
                    GameScene.instance.ShopDialogScript.GoToFlingerItem();
                }
            }
        }
    }

    private void FireTutorialEvent()
    {
        EventManager.TriggerEvent(TutorialManager.CARD_NEEDED);
    }

    /// <summary>
    /// Called after every level-up. A teenage pet reaching the adult level adds to the breed count
    /// and has its age changed in the scene; the related tutorial event fires only while the static
    /// flag is still unset.
    /// </summary>
    public void ChangeDogAge()
    {
        if (int.Parse(this.dogData.level) == BirdData.DOG_ADULT_LEVEL && this.dogData.age == BirdData.teenage)
        {
            dogsCountAbleToBreed++;
            GameScene.instance.ChangeBirdAge(GameScene.instance.getBirdById(this.dogData.userBirdId), BirdData.adult);

            if (!oneDogUpgradedWithCard)
            {
                EventManager.TriggerEvent(TutorialManager.ONE_DOG_UPGRADED_TO_ADULT);
                oneDogUpgradedWithCard = true;
            }
        }

        // The quest count grows on every call where the level is 3 or more and birdId is 14, not
        // only when level 3 is first reached.
        if (int.Parse(this.dogData.level) >= 3 && int.Parse(this.dogData.birdId) == 14)
        {
            dogsCountAbleToQuest++;
        }

        // The first time the count reaches 1, the quests button is shown and saved in preferences.
        if (dogsCountAbleToQuest >= 1 && !TutorialManager.showQuestButton)
        {
            TutorialManager.showQuestButton = true;
            PreferenceManager.getInstance().SetShowQuestButton(true);
            GameScene.instance.questsBtn.gameObject.SetActive(true);
        }

        // In tutorial mode, the third-quest event needs one bird 31 at level 5 or above and
        // another at exactly level 4, because the else-if only sees pets below level 5.
        if (InputController.instance.isTutorialMode)
        {
            int count = 0;
            int anotherCount2 = 0;
            foreach (GameObject obj in DataManager.GetInstanse().birdObjects)
            {
                DogAI dai = obj.GetComponent<DogAI>();
                if (dai != null)
                {
                    if (int.Parse(dai.dogData.level) >= 5 && int.Parse(dai.dogData.birdId) == 31)
                    {
                        count++;
                    }
                    else if (int.Parse(dai.dogData.level) >= 4 && int.Parse(dai.dogData.birdId) == 31)
                    {
                        anotherCount2++;
                    }
                }
            }

            if (anotherCount2 >= 1 && count >= 1)
            {
                EventManager.TriggerEvent(TutorialManager.THIRD_QUEST_ABLE_DOGS);
            }
        }
    }

    /// <summary>
    /// Levels are stored as strings, so the value is parsed, incremented and written back; "3" is
    /// compared as text.
    /// </summary>
    public void DogLevelUp()
    {
        dogData.level = (int.Parse(dogData.level) + 1).ToString();
        this.dogData.CalculateTrainPoint();

        if (dogData.level.Equals("3"))
        {
            EventManager.TriggerEvent(TutorialManager.DOG_GROW_LEVEL);
        }

        AnalyticsManager.instance.LogCreatureLevelUpEvent(dogData);
        GoalManager.getInstance().HandleGoal(49, 0, dogData.geneId, dogData.level);
    }

    /// <summary>
    /// Formats "max coins / time"; earnTime is multiplied by 60 before it goes to a seconds-based
    /// formatter.
    /// </summary>
    public string GetCoinLabelValue()
    {
        return (int)petLevelData.GetMaxClaimCoin(dogData.rarityID, dogData.level) + " / " + Util.convertTimeInSecondsToString(this.petLevelData.earnTime * 60);
    }

}
