/*
 * Accumulates coins for one creature on a repeating timer and lets the player claim them. Init
 * registers the collector with the factory singleton, then builds a util.Timer from workTime and
 * adds it to GameScene's updateables. Because workTime is read at that point, InitWorkContract is
 * expected to run before Init. On each tick, moneyPerTime is added to walletBudget. The gain is
 * limited both by this creature's maxClaimCoin and by the room's coinCap, measured against the
 * factory's summed budget. Claiming turns the budget into whole coins, sends them through
 * ActionManager, and refreshes the bird dialog.
 */
using UnityEngine;
using manager;
using data;

public class CurrencyCollector : MonoBehaviour
{
    private util.Timer collectorTimer;

    public GlobalData globalData
    {
        get;
        set;
    }

    public float walletBudget
    {
        get;
        set;
    }

    public string currencyType
    {
        get;
        set;
    }

    public float moneyPerTime
    {
        get;
        set;
    }

    public int workTime
    {
        get;
        set;
    }

    public float maxClaimCoin
    {
        get;
        set;
    }

    void Start()
    {
    }

    void Update()
    {


    }

    public void Init()
    {
        ConnectToFactory();
        InitCurrencyCollector();
    }

    public void ConnectToFactory()
    {
        CurrencyCollectorFactory.instance.AddToFactory(this);
    }

    public void InitCurrencyCollector()
    {
        // Removing the previous timer first stops a repeated InitCurrencyCollector from leaving an
        // old timer ticking alongside the new one.
        if (collectorTimer != null)
        {
            GameScene.instance.RemoveUpdateable(collectorTimer);
        }
        // A zero budget is seeded from the saved collectedAmount, while a nonzero budget survives
        // re-initialization.
        if (walletBudget == 0)
        {
            walletBudget = globalData.collectedAmount;
        }
        UpdateView(walletBudget, globalData.GetUserItemId());
        collectorTimer = new util.Timer(workTime, true, true);
        collectorTimer.completeTimerHandler += this.CollectorTimerHandler;
        GameScene.instance.AddUpdateable(collectorTimer);
    }

    public void InitWorkContract(float moneyPerTime, int workTime, float maxClaimCoin)
    {
        this.moneyPerTime = moneyPerTime;
        this.workTime = workTime;
        this.maxClaimCoin = maxClaimCoin;
    }

    private void CollectorTimerHandler()
    {
        if (globalData.CanCollect())
        {
            if (maxClaimCoin >= walletBudget + moneyPerTime)
            {
                // The factory total already includes this collector's own truncated budget. For
                // example, with coinCap 100, a total of 95 and moneyPerTime 10, 95 + 10 is not
                // below 100, so only Max(0, 100 - 95) = 5 is added.
                if (CurrencyCollectorFactory.instance.cageUpgrade.coinCap > CurrencyCollectorFactory.instance.GetCurrontBudget() + moneyPerTime)
                {
                    walletBudget += moneyPerTime;
                }
                else
                {
                    walletBudget += Mathf.Max(0f, CurrencyCollectorFactory.instance.cageUpgrade.coinCap - CurrencyCollectorFactory.instance.GetCurrontBudget());
                }
            }
            else
            {
                // Pet cap reached: the budget moves toward maxClaimCoin without passing the room coinCap.
                walletBudget += Mathf.Min(maxClaimCoin - walletBudget, Mathf.Max(0f, CurrencyCollectorFactory.instance.cageUpgrade.coinCap - CurrencyCollectorFactory.instance.GetCurrontBudget()));
            }
        }
        // The view is refreshed on every tick, even when CanCollect is false.
        UpdateView(walletBudget, globalData.GetUserItemId());
    }

    /// <summary>
    /// Pausing after the claim stops any further accrual until the timer is started again.
    /// </summary>
    public void ClaimAndBlock()
    {
        ClaimWallet();
        if (collectorTimer != null)
        {
            collectorTimer.pause();
        }
    }

    public void ClaimAndStart()
    {
        ClaimWallet();
        if (collectorTimer != null)
        {
            collectorTimer.start();
        }
    }

    public void ClaimWallet()
    {
        // The budget is cast to int, so any fractional coins are dropped when the wallet is
        // emptied.
        globalData.sendingWalletBudget = (int)walletBudget;
        walletBudget = 0;
        // Only BirdData resets its saved collectedAmount and reports to goals and analytics, while
        // every kind of GlobalData still receives the coin action.
        if (globalData is BirdData)
        {
            globalData.collectedAmount = 0;
            GoalManager.getInstance().ClaimCoin((int)globalData.sendingWalletBudget, (globalData as BirdData).geneId);
            AnalyticsManager.instance.LogEventCreatureCoinCollect(globalData as BirdData, globalData.sendingWalletBudget);
        }
        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_COIN, globalData.sendingWalletBudget, false);

		SoundManager.getInstance ().playSound (SoundManager.getInstance ().GetRandomSoundNameByKey (SoundManager.PICK_COINS), GameScene.instance.clickSoundSource, false);
        UpdateView(walletBudget, globalData.GetUserItemId());

    }

    public void UpdateView(float walletBudget, string userItemId)
    {
        if (GameScene.instance != null && GameScene.instance.birdDialogScript != null)
        {
            GameScene.instance.birdDialogScript.InitCoinAmount((int)walletBudget, userItemId);
        }
    }
    void OnDestroy()
    {
        // The GameScene check covers the case where the scene singleton is already null when this
        // component is destroyed.
        if (collectorTimer != null && GameScene.instance != null)
        {
            GameScene.instance.RemoveUpdateable(collectorTimer);
        }
    }
}
