/*
 * Tracks the CurrencyCollector components of the current room and totals their coins against the
 * room's upgrade cap. Awake claims the static instance, and collectors join through AddToFactory.
 * Every second, Update recomputes budgetPerCage for all cages from saved bird data. Each frame it
 * also shows the summed collector budget over coinCap in the room menu. cageUpgrade is set by
 * InitCageLevelData, and Update skips that display until then, while ClaimBudget reads coinCap
 * directly. ClaimBudget pays out every registered collector at once.
 */
using UnityEngine;
using util;
using System.Collections;
using System.Collections.Generic;
using manager;
using data;

public class CurrencyCollectorFactory : MonoBehaviour
{
    public static CurrencyCollectorFactory instance;

    private float curTime = 0;

    public int budget
    {
        get;
        set;
    }

    public string currencyType
    {
        get;
        set;
    }

    public CageUpgrade cageUpgrade
    {
        get;
        set;
    }

    private List<CurrencyCollector> currencyCollectorList = new List<CurrencyCollector>();
    public Dictionary<int, float> budgetPerCage = new Dictionary<int, float>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Only this component is destroyed, not its GameObject.
            Destroy(this);
        }

    }

    /// <summary>
    /// Clearing the static lets a later Awake claim the singleton again.
    /// </summary>
    public static void ClearInstance()
    {
        instance = null;
    }

    void Start()
    {

    }

    void Update()
    {
        // The check runs before deltaTime is added, and any overshoot past one second is
        // discarded. With 0.4 s frames, curTime goes 0, 0.4, 0.8, 1.2, so the recalculation fires
        // on the fourth frame.
        if (curTime >= 1.0f)
        {
            curTime = 0;
            CalculateAllCagesBudget();
        }
        curTime += Time.deltaTime;

        if (cageUpgrade != null && GameScene.instance.roomMenuDialogScript != null)
        {
            string collectValue = GetCurrontBudget() + " / " + util.Util.KiloFormat(cageUpgrade.coinCap);
            GameScene.instance.roomMenuDialogScript.InitCollectorValue(collectValue);
        }
    }

    public void InitFactory()
    {
        InitCageLevelData();

        string collectValue = GetCurrontBudget() + " / " + util.Util.KiloFormat(cageUpgrade.coinCap);
        if (GameScene.instance.roomMenuDialogScript != null)
        {
            GameScene.instance.roomMenuDialogScript.InitCollectorValue(collectValue);
        }
    }

    public void InitCageLevelData()
    {
        cageUpgrade = DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level, DataManager.GetInstanse().GetUserCurCage().cageId);

    }

    public void AddToFactory(CurrencyCollector currencyCollector)
    {
        // The Contains check keeps a collector that calls Init more than once from being counted
        // twice in the sums.
        if (!currencyCollectorList.Contains(currencyCollector))
        {
            currencyCollectorList.Add(currencyCollector);
        }
    }

    public void ClaimBudget()
    {
        for (int i = 0; i < currencyCollectorList.Count; i++)
        {
            budget += (int)currencyCollectorList[i].walletBudget;
            if (currencyCollectorList[i].globalData is BirdData)
            {
                currencyCollectorList[i].globalData.collectedAmount = 0;
                // The saved amount is reset both on the collector's own data and on the entry
                // found by userBirdId in the all-birds list.
                BirdData dogData = DataManager.GetInstanse().GetDogDataByUserBirdIdFromAllList((currencyCollectorList[i].globalData as BirdData).userBirdId);
                dogData.collectedAmount = 0;
                GoalManager.getInstance().ClaimCoin((int)currencyCollectorList[i].walletBudget, (currencyCollectorList[i].globalData as BirdData).geneId);
            }
            currencyCollectorList[i].walletBudget = currencyCollectorList[i].walletBudget - (int)currencyCollectorList[i].walletBudget;
        }
        // The current cage's entry is zeroed at once instead of waiting for the next one-second
        // recalculation.
        budgetPerCage[DataManager.GetInstanse().GetUserCurCage().index] = 0;
		SoundManager.getInstance ().playSound (SoundManager.getInstance ().GetRandomSoundNameByKey (SoundManager.PICK_COINS), GameScene.instance.clickSoundSource, false);
        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_COIN, budget, false);
        AnalyticsManager.instance.LogEventRoomCoinClaim(DataManager.GetInstanse().GetUserCurCage().index, budget);
        // budget is cleared after the coin action and analytics have used it, so the display shows
        // zero.
        budget = 0;
        string collectValue = budget + " / " + util.Util.KiloFormat(cageUpgrade.coinCap);
        if (GameScene.instance.roomMenuDialogScript != null)
            GameScene.instance.roomMenuDialogScript.InitCollectorValue(collectValue);
    }

    public int GetCurrontBudget()
    {
        // Each wallet is truncated before summing, so fractions never add up: two wallets of 0.6
        // give 0, not 1.
        int curBudgetSum = 0;
        for (int i = 0; i < currencyCollectorList.Count; i++)
        {
            curBudgetSum += (int)currencyCollectorList[i].walletBudget;
        }

        return curBudgetSum;
    }

    public void ClearCurrencyCollectorList()
    {
        currencyCollectorList.Clear();
    }

    /// <summary>
    /// Besides filling budgetPerCage, every call adds one GetClaimCoin step to each collectable
    /// bird's collectedAmount, capped at GetMaxClaimCoin, so each call is one step of accrual.
    /// </summary>
    public void CalculateAllCagesBudget()
    {
        UserData userData = DataManager.GetInstanse().userData;
        budgetPerCage.Clear();

        for (int i = 0; i < userData.cages.Count; i++)
        {
            float cageBudgetSum = 0;
            IList<BirdData> birdsList = userData.cages[i].birdDataList;
            CageUpgrade cageUpgrade = DataManager.GetInstanse().GetCageUpgradeData(userData.cages[i].level, userData.cages[i].cageId);
            for (int j = 0; j < birdsList.Count; j++)
            {
                BirdData bird = birdsList[j];
                if (bird.CanCollect())
                {
                    PetLevelData petLevelData = ((userData.configData.petLevelProperties[bird.economyType] as IDictionary)[bird.level] as PetLevelData);

                    bird.collectedAmount += petLevelData.GetClaimCoin(bird.rarityID, bird.level);
                    if (bird.collectedAmount >= petLevelData.GetMaxClaimCoin(bird.rarityID, bird.level))
                    {
                        bird.collectedAmount = petLevelData.GetMaxClaimCoin(bird.rarityID, bird.level);
                    }
                }

                cageBudgetSum += bird.collectedAmount;
            }
            // The cage sum is capped at coinCap only when upgrade data exists, and the birds' own
            // amounts are not reduced by that cap.
            if (cageUpgrade != null)
                if (cageBudgetSum >= cageUpgrade.coinCap)
                {
                    cageBudgetSum = cageUpgrade.coinCap;
                }

            // If two cages share an index, the sum of the first one is kept.
            if (!budgetPerCage.ContainsKey(userData.cages[i].index))
            {
                budgetPerCage.Add(userData.cages[i].index, cageBudgetSum);
            }
        }

    }
}
