/*
 * Runs the player's food-production contract: a per-scene singleton links the saved contract
 * record to its config entry, counts down production and oven-upgrade time on each timer tick, and
 * accrues food fractionally as it goes. Ordering, claiming and upgrading first change currency or
 * food locally, then send a request through HttpClientManager. Their success handlers run on the
 * main thread, and only then is the contract record itself changed. Init must run after the user
 * data is loaded, and it runs again after a first contract is created so that the tick timer
 * starts. The getters return zero-like defaults when no contract record exists.
 */
using data;
using UnityEngine;
using System.Collections.Generic;
using util;
using manager;

public class FoodDelivery : MonoBehaviour {

    /// <summary>
    /// Action names passed to UpdateFoodContract so the server can tell which operation a request
    /// is.
    /// </summary>
    private readonly string ACTION_TYPE_CLAIM = "claim";
    private readonly string ACTION_TYPE_UPDATE = "update";
    private readonly string ACTION_TYPE_UPGRADE = "upgrade";

    /// <summary>
    /// Values of FoodContractData.upgradeCurrency that CheckMoneyForUpgrade recognises; the
    /// "dimond" cost is paid from the player's feather balance.
    /// </summary>
    private readonly string CURRENCY_TYPE_COIN = "coin";
    private readonly string CURRENCY_TYPE_DIMOND = "dimond";

    private GameScene gameScene;
	private Timer contractTimer;
    /// <summary>
    /// Set when an order is paid and cleared by the first tick that finds production finished, so
    /// the FINISH_FOOD tutorial event fires at most once per order.
    /// </summary>
    private bool canFireEvent;

    /// <summary>
    /// Cleared while an order request is in flight and set back to true by either order success
    /// handler.
    /// </summary>
    public bool userCanOrder = true;

    /// <summary>
    /// Config entry whose id matches userFoodContractData.contractId; it stays null until
    /// InitCurrentContractData or InitUserFoodContract assigns one.
    /// </summary>
    public FoodContractData currentContractData { get; set; }
    public UserFoodContractData userFoodContractData { get; set; }
    public static FoodDelivery instance;
    
	void Start () 
	{
    }

	void Update () 
	{
	
	}
    
	/// <summary>
	/// Keeps the first instance as the singleton; a later duplicate destroys only this component,
	/// not its GameObject.
	/// </summary>
	void Awake ()
	{
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Lets the next Awake register a new instance.
    /// </summary>
    public static void ClearInstance()
    {
        instance = null;
    }

    public void Init()
	{
        if (gameScene == null)
        {
            gameScene = GameScene.instance;
        }

        // The record is null when the player has never ordered; then no timer is started and only
        // the getters' defaults apply.
        userFoodContractData = DataManager.GetInstanse().userData.userFoodContractData;
        
        if (userFoodContractData != null)
        {
            InitCurrentContractData();
            // Each tick of this timer calls ContractTimerHandler once, and every tick removes one
            // unit of remaining time.
            contractTimer = new Timer(1, true, true);

            contractTimer.completeTimerHandler += ContractTimerHandler;
            gameScene.AddUpdateable(contractTimer);

            // Schedules the completion notification for whatever production time is still left
            // when this runs.
            if (userFoodContractData != null && userFoodContractData.foodProduceRemainingTime > 0)
            {
                NotificationManager.instance.SendScheduleNotification
                    (userFoodContractData.foodProduceRemainingTime, string.Empty,
                    StringsConstants.FOOD_MAKING_COMPLETED_NOTIFICCATION, NotificationManager.FOOD_MAKING_COMPLETED_NOTIFICCATION);
            }
        }                
    }

    /// <summary>
    /// Linear search of the config list by id; if no entry matches, currentContractData keeps its
    /// previous value, which may be null.
    /// </summary>
    public void InitCurrentContractData()
    {
        List<FoodContractData> foodContracts = DataManager.GetInstanse().userData.configData.foodContracts;
        for (var i = 0; i < foodContracts.Count; i++)
        {
            if (foodContracts[i].id == userFoodContractData.contractId)
            {
                currentContractData = foodContracts[i];
                break;
            }
        }
    }

    public FoodContractData GetNextContractData()
    {
        List<FoodContractData> foodContracts = DataManager.GetInstanse().userData.configData.foodContracts;
        int nextIndex = -1;
        for (var i = 0; i < foodContracts.Count; i++)
        {
            // Contracts are looked up by id + 1, not by list position. When no such id exists,
            // nextIndex stays -1 and the current contract is returned.
            if (foodContracts[i].id == userFoodContractData.contractId + 1)
            {
                nextIndex = i;
                break;
            }
        }
        return nextIndex < 0 ? currentContractData : foodContracts[nextIndex];
    }

    public void InitUserFoodContract()
    {
        // A first contract always starts from the first config entry; the record is stored in
        // DataManager's user data and the same object is kept here.
        currentContractData = DataManager.GetInstanse().userData.configData.foodContracts[0];
        DataManager.GetInstanse().userData.userFoodContractData = new UserFoodContractData(
                                                currentContractData.id, 0, currentContractData.duration,
                                                currentContractData.id);

        userFoodContractData = DataManager.GetInstanse().userData.userFoodContractData;
    }

	/// <summary>
	/// While production runs, each tick removes one unit of time and adds food / duration, so a
	/// contract of 120 food over 60 units accrues 2 per tick and reaches 120 when the countdown
	/// hits 0. The upgrade countdown below runs independently of production.
	/// </summary>
	private void ContractTimerHandler() 
	{
        if (userFoodContractData.foodProduceRemainingTime > 0)
        {
            userFoodContractData.foodProduceRemainingTime--;  
            userFoodContractData.producedFood += (float)currentContractData.food / (float)currentContractData.duration;
        }
        else
        {

            if (canFireEvent)
            {
                EventManager.TriggerEvent(TutorialManager.FINISH_FOOD);
                canFireEvent = false;
            }
            // Once finished, the remaining time is clamped at 0 and the float sum is rounded to
            // absorb accumulated error, e.g. 119.99997 becomes 120.
            userFoodContractData.foodProduceRemainingTime = 0;
            userFoodContractData.producedFood = (float) System.Math.Round(userFoodContractData.producedFood);
        }

        if (userFoodContractData.upgradeRemainingTime > 0)
        {
            userFoodContractData.upgradeRemainingTime--;
            // The upgrade view is refreshed on every tick while the upgrade countdown runs.
            gameScene.InitFoodUpgradeDoneView();
        }
        else
        {
            userFoodContractData.upgradeRemainingTime = 0;
        }
    }

    public void UpgradeFoodDelivery()
    {

        // The target is resolved from contractId + 1; on the last contract this is the current
        // one, which ClaimFoodForUpgrade checks before calling here.
        FoodContractData nextFoodContractData = GetNextContractData();

        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += UpgradeFoodDeliveryHandle;
        // Only ids are sent; all local changes wait for UpgradeFoodDeliveryHandle.
        HttpClientManager.getInstance().UpdateFoodContract(userFoodContractData.id.ToString(), ACTION_TYPE_UPGRADE, nextFoodContractData.id.ToString(), requestObject);
    }

    /// <summary>
    /// Returns true only after deducting the next contract's upgradeCost from the matching balance,
    /// via ActionManager with a negative amount. A short balance shows a toast, and an
    /// upgradeCurrency matching neither value returns false with no toast. The charge happens
    /// before any server request is made.
    /// </summary>
    private bool CheckMoneyForUpgrade()
    {
        FoodContractData nextContractData = GetNextContractData();
        bool isCheckMoney = false;

        if (nextContractData.upgradeCurrency.Equals(CURRENCY_TYPE_COIN))
        {
            if (nextContractData.upgradeCost <= DataManager.GetInstanse().userData.coin)
            {
                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_COIN, -nextContractData.upgradeCost, false);
                isCheckMoney = true;
            }
            else
            {
                Util.ShowToastMassage(StringsConstants.OUT_OF_COINS, Color.white, UtilConstants.TOAST_TIME);
            }
        }
        else if (nextContractData.upgradeCurrency.Equals(CURRENCY_TYPE_DIMOND))
        {
            if (nextContractData.upgradeCost <= DataManager.GetInstanse().userData.feather)
            {
                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_FEATHER, -nextContractData.upgradeCost, false);
                isCheckMoney = true;
            }
            else
            {
                Util.ShowToastMassage(StringsConstants.OUT_OF_DIMONDS, Color.white, UtilConstants.TOAST_TIME);
            }
        }

        return isCheckMoney;
    }

    public int GetUpGradePrice()
    {
        FoodContractData nextContractData = GetNextContractData();
        return nextContractData.upgradeCost;
    }

    /// <summary>
    /// Success handler for the upgrade request, run on the main thread. Any produced food is
    /// credited first and production is stopped, because the oven moves to a new contract.
    /// </summary>
    public void UpgradeFoodDeliveryHandle(System.Object jsonObject)
    {
        this.gameScene.RunOnMainThread(() =>
        {
            ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_FOOD, (int)userFoodContractData.producedFood, false);
            GoalManager.getInstance().ClaimFoodFromOven((int)userFoodContractData.producedFood);

            userFoodContractData.producedFood = 0;
            userFoodContractData.foodProduceRemainingTime = 0;

            // Logged before currentContractData advances, so analytics receives the contract being
            // left.
            AnalyticsManager.instance.LogEventUpgradeOven(currentContractData);

            // Must run before contractId changes, since GetNextContractData looks up contractId +
            // 1.
            currentContractData = GetNextContractData();

            userFoodContractData.contractId = currentContractData.id;
            userFoodContractData.upgradeRemainingTime = currentContractData.upgradeTime;

            // notification
            if (userFoodContractData.upgradeRemainingTime > 0)
            {
                NotificationManager.instance.SendScheduleNotification
                    (userFoodContractData.upgradeRemainingTime, string.Empty,
                    StringsConstants.OVEN_UPGRADE_COMPLETED_NOTIFICCATION, NotificationManager.OVEN_UPGRADE_COMPLETED_NOTIFICCATION);
            }

            // Reports goal 54 with the new contract's level.
            GoalManager.getInstance().HandleGoal(54, 0, currentContractData.level, string.Empty);
        });
    }

    /// <summary>
    /// Places an order only while no upgrade is counting down. The price from GetUpdatePrice is
    /// deducted at once, and userCanOrder stays false until a success handler runs. With no record
    /// a new contract is created from the first config entry; otherwise an update request extends
    /// the current one.
    /// </summary>
    public void AgreeToNewContract()
    {
        if (userFoodContractData != null && userFoodContractData.upgradeRemainingTime > 0)
        {
            return;
        }
        if(GetUpdatePrice() <= DataManager.GetInstanse().userData.coin) 
        {
            userCanOrder = false;
            ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_COIN, -GetUpdatePrice(), false);
            canFireEvent = true;
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            // new
            if (userFoodContractData == null)
            {
                requestObject.onSuccess += AddNewContractHandle;
                HttpClientManager.getInstance().AddFoodContract(DataManager.GetInstanse().userData.configData.foodContracts[0].id.ToString(), requestObject);
            }
                // update
            else if (userFoodContractData.upgradeRemainingTime == 0)
            {
                requestObject.onSuccess += UpdateNewContractHandle;
                HttpClientManager.getInstance().UpdateFoodContract(userFoodContractData.id.ToString(), ACTION_TYPE_UPDATE, string.Empty, requestObject);
            }                                 
        }
        else
        {
            Util.ShowToastMassage(StringsConstants.OUT_OF_COINS, Color.white, UtilConstants.TOAST_TIME);
        }        
    }

    /// <summary>
    /// Creates the local record only after the server accepted the new contract, then calls Init so
    /// the tick timer and the notification start.
    /// </summary>
    public void AddNewContractHandle(System.Object jsonObject)
    {
        this.gameScene.RunOnMainThread(() =>
        {
            InitUserFoodContract();
            userCanOrder = true;

            if (currentContractData != null)
            {
                userFoodContractData.contractId = currentContractData.id;
                userFoodContractData.foodProduceRemainingTime += currentContractData.duration;

                Init();
            }
        });
    }

    private void UpdateNewContractHandle(System.Object jsonObject)
    {
        this.gameScene.RunOnMainThread(() =>
        {
            userCanOrder = true;
            // GetUpdatePrice is read before the duration is added; read afterward, it would look
            // one duration further up the cost list.
            GoalManager.getInstance().SpendCoin(GetUpdatePrice());
            AnalyticsManager.instance.LogEventFoodOrder(userFoodContractData, GetUpdatePrice());
            userFoodContractData.foodProduceRemainingTime += currentContractData.duration;
        });
    }

    /// <summary>
    /// Without a record, the first config contract is the one an order would start, so its data is
    /// returned.
    /// </summary>
    public FoodContractData GetCurrentContract()
    {
        if (userFoodContractData != null)
        {
            return currentContractData;
        }
        else
        {
            return DataManager.GetInstanse().userData.configData.foodContracts[0];
        }

    }

    /// <summary>
    /// Maps queued time to a slot in costs: remaining 5 with duration 10 gives 4 / 10 = 0, raised
    /// to 1; remaining 25 gives 24 / 10 = 2. The modulo wraps the slot once more than costs.Count
    /// durations are queued, and 0 is replaced by 1.
    /// </summary>
    public int GetCostIndex()
    {
        // Abs keeps the division non-negative when remaining time is 0: 0 - 1 = -1, and |-1| /
        // duration is 0.
        int index = System.Math.Abs(userFoodContractData.foodProduceRemainingTime - 1)
            / currentContractData.duration % currentContractData.costs.Count;
        if (index == 0)
        {
            index = 1;
        }

        return index;
    }

    /// <summary>
    /// Price of the next order: costs[0] when nothing is queued, otherwise the slot one past the
    /// number of full durations already queued.
    /// </summary>
    public int GetUpdatePrice()
    {
        if (userFoodContractData != null && userFoodContractData.foodProduceRemainingTime != 0)
        {
            int contractIndex = 0;
            int index = 0;
            List<FoodContractData> foodContracts = DataManager.GetInstanse().userData.configData.foodContracts;

            // Worked example: remaining 25, duration 10 and costs of length 4 give 24 / 10 =
            // 2, so the price read is costs[3]. The price steps up each time another full duration
            // is queued.
            contractIndex = System.Math.Abs(userFoodContractData.foodProduceRemainingTime - 1)
                / currentContractData.duration;

            // Caps the slot at the last entry: remaining 45, duration 10 and costs of length 4
            // give 44 / 10 = 4, and 4 + 1 >= 4, so costs[3] is used.
            if (contractIndex + 1 >= currentContractData.costs.Count)
            {
                index = currentContractData.costs.Count - 1;
            }
            else
            {
                index = contractIndex + 1;
            }

            return currentContractData.costs[index];
        }
        else
        {
            return GetCurrentContract().costs[0];
        }
    }

    public void ClaimFood()
    {
        if (userFoodContractData != null && userFoodContractData.producedFood > 0)
        {
            ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_FOOD, (int)userFoodContractData.producedFood, false);
            GoalManager.getInstance().ClaimFoodFromOven((int)userFoodContractData.producedFood);
            // Only the whole part is credited; the fraction stays and keeps accruing, e.g. 7.6
            // credits 7 and leaves about 0.6.
            userFoodContractData.producedFood -= (int)userFoodContractData.producedFood;

            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += ClaimFoodContractHandle;
            HttpClientManager.getInstance().UpdateFoodContract(userFoodContractData.id.ToString(), ACTION_TYPE_CLAIM, string.Empty, requestObject);

            EventManager.TriggerEvent(TutorialManager.OVEN_CLAIMED);
        }
    }

    /// <summary>
    /// The success handler has no work, because the claim was already applied locally.
    /// </summary>
    private void ClaimFoodContractHandle(System.Object jsonObject)
    {
        this.gameScene.RunOnMainThread(() =>
        {
        });
    }

    /// <summary>
    /// Upgrade entry point, with its checks in order: a next contract must exist, the player's
    /// level must reach its unlockLevel, and the cost must be paid.
    /// </summary>
    public void ClaimFoodForUpgrade()
    {
        FoodContractData nextContractData = GetNextContractData();
        // GetNextContractData returns the current contract when there is no next id, so no
        // upgrade happens on the highest contract.
        if (! nextContractData.Equals(currentContractData))
        {
            if (nextContractData.unlockLevel <= DataManager.GetInstanse().userData.level)
            {
                if (CheckMoneyForUpgrade())
                {
                    // Unclaimed food is credited and the claim is sent first; the upgrade request
                    // follows only from ClaimFoodForUpgradeHandle, so the two requests are sent in
                    // that order.
                    if (userFoodContractData != null && userFoodContractData.producedFood > 0)
                    {
                        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_FOOD, (int)userFoodContractData.producedFood, false);
                        GoalManager.getInstance().ClaimFoodFromOven((int)userFoodContractData.producedFood);

                        userFoodContractData.foodProduceRemainingTime = 0;
                        userFoodContractData.producedFood = 0;

                        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
                        requestObject.onSuccess += ClaimFoodForUpgradeHandle;
                        HttpClientManager.getInstance().UpdateFoodContract(userFoodContractData.id.ToString(), ACTION_TYPE_CLAIM, string.Empty, requestObject);
                    }
                    else
                    {
                        UpgradeFoodDelivery();
                    }
                }
                else
                {
                    Util.ShowToastMassage(StringsConstants.OUT_OF_COINS, Color.white, UtilConstants.TOAST_TIME);
                }
            }
            else
            {
                Util.ShowToastMassage(string.Format(StringsConstants.UNLOCKS_AT_LEVEL, nextContractData.unlockLevel.ToString()), Color.white, UtilConstants.TOAST_TIME);
            }
        }
    }

    private void ClaimFoodForUpgradeHandle(System.Object jsonObject)
    {
        this.gameScene.RunOnMainThread(() =>
        {
            UpgradeFoodDelivery();
        });
    }

    /// <summary>
    /// This getter and the next two return zero values when no contract record exists.
    /// </summary>
    public int GetUpgradeRemainingTime()
    {
        if (userFoodContractData != null)
        {
            return userFoodContractData.upgradeRemainingTime;
        }

        return 0;
    }

    public int GetFoodProduceRemainingTime()
    {
        if (userFoodContractData != null)
        {
            return userFoodContractData.foodProduceRemainingTime;
        }

        return 0;
    }

    /// <summary>
    /// Shows whole units only, the same amount ClaimFood would credit.
    /// </summary>
    public string GetproducedFood()
    {
        if (userFoodContractData != null)
        {
            return  ((int)userFoodContractData.producedFood).ToString();
        }

        return "0";
    }

    /// <summary>
    /// True only when a contract record exists and no production time remains.
    /// </summary>
    public bool CheckUpgradble()
    {
        if (userFoodContractData != null && userFoodContractData.foodProduceRemainingTime == 0)
        {
            return true;
        }

        return false;
    }

}
