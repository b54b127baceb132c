/*
 * Runs the oven (food delivery) popup by reading and driving the `FoodDelivery` singleton. `Show`
 * wires the close button, sets the captions and colours the upgrade button. `Init` caches the
 * singleton, binds the upgrade, order and claim buttons, and does a first refresh. After that,
 * `Update` redraws labels, the timer, button looks and the claim pulse every frame, but only once
 * `Init` has set `foodDelivery`. All sounds share the dialog's `clickSoundSource`, which falls
 * back to the main camera's AudioSource, and `Hide` stops it.
 */
using manager;
using UnityEngine;
using util;

public class FoodDeliveryDialog : Dialog
{
    /// <summary>
    /// Assigned only in `Init`; until then `InitUpdateableLabeles` skips all work because of its
    /// null check.
    /// </summary>
    private FoodDelivery foodDelivery;

    public UIButton closeBtn;
    public UIButton upgradeBtn;
    public UISprite upgradeBtnSprite;
    public UIButton orderBtn;
    public UIButton tapToClaimBtn;

    public UILabel foodDuration;
    public UILabel title;
    public UILabel tapToClaimLabel;
    public UILabel orderLabel;
    public UISprite orderCoinSprite;
    public UILabel orderValueLabel;
    public UILabel levelLabel;
    public UILabel timeLabel;
    public UILabel foodLabel;
    public UILabel upgradePrice;
    public UISprite upgradePriceCoin;
    public UISprite upgradeBtnIcon;
    public UILabel upgradingLabel;

    public GameObject upgradePriceContainer;
    public GameObject timerBottomGO;
    public GameObject timerTopGO;

    private float currontTime;
    private int textIndex;

    private readonly float MIN_TIME = 2f;
    private readonly float MAX_TIME = 8f;

    /// <summary>
    /// `dotLabel` gains one dot every `DOT_ANIM_TIME` seconds until it holds `DOT_LABEL_LIMIT`
    /// characters, then empties and starts again.
    /// </summary>
    public UILabel dotLabel;
    private float dotCurrTime;
    private readonly int DOT_LABEL_LIMIT = 3;
    private readonly float DOT_ANIM_TIME = 0.5f;

    private void Start()
    {
        currontTime = 0;
        textIndex = 0;
    }

    public override void InitDialogMode()
    {
        // Force-show mode for this dialog.
        dialogModes.Add(MODE_TYPE_FORCE_SHOW);
    }

    public override void Show()
    {
        base.Show();
        gameScene = GameScene.instance;
        EventDelegate.Add(closeBtn.onClick, delegate
        {
            Hide();
        });

        title.text = StringsConstants.FOOD;
        orderLabel.text = StringsConstants.ORDER;
        upgradingLabel.text = StringsConstants.UPGRADING;
        tapToClaimLabel.text = StringsConstants.TAP_TO_CLAIM;
        // The oven-done indicator in the scene is hidden while this dialog is open.
        gameScene.HideOvenDoneView();
        InitUpgradeButtonState();
    }

    public void EnableTapToClaimLabelAnimation()
    {
        tapToClaimLabel.GetComponent<TweenScale>().enabled = true;
    }

    public void DisableTapToClaimLabelAnimation()
    {
        tapToClaimLabel.GetComponent<TweenScale>().enabled = false;
    }

    void Update()
    {
        // Runs the base Dialog's per-frame logic before this dialog's own animation and refresh.
        base.Update();
        DotAnimation();
        InitUpdateableLabeles();
    }

    public void DotAnimation()
    {
        // With 0.5 s and a limit of 3 the text steps "", ".", "..", "...", "" at half-second
        // steps, so one full cycle takes 2 s.
        if (dotCurrTime >= DOT_ANIM_TIME && dotLabel.text.Length < DOT_LABEL_LIMIT)
        {
            dotCurrTime = 0;
            dotLabel.text += ".";
        }
        else if (dotCurrTime >= DOT_ANIM_TIME && dotLabel.text.Length == DOT_LABEL_LIMIT)
        {
            dotCurrTime = 0;
            dotLabel.text = string.Empty;
        }
        // Time is added after the checks, so a change shows on the first frame after the timer has
        // reached 0.5 s.
        dotCurrTime += Time.deltaTime;
    }


    public void Init()
    {
        foodDelivery = FoodDelivery.instance;

        // Clears earlier handlers so that repeated `Init` calls do not stack duplicate actions on
        // these three buttons.
        upgradeBtn.onClick.Clear();
        orderBtn.onClick.Clear();
        tapToClaimBtn.onClick.Clear();

        // If food is already being produced when the dialog opens, the kitchen sound starts, with
        // the last argument set to true.
        if (foodDelivery.GetFoodProduceRemainingTime() > 0) {
            SoundManager.getInstance().playSound(SoundManager.KITCHEN, clickSoundSource, true);
        }

        // Upgrade click: tells the tutorial, hands the work to `ClaimFoodForUpgrade`, plays the
        // power sound, moves the timer to the top slot and shows the "upgrading" caption.
        EventDelegate.Add(upgradeBtn.onClick, delegate
        {
            EventManager.TriggerEvent(TutorialManager.OVEN_UPGRADED);
            foodDelivery.ClaimFoodForUpgrade();
            UpgradeSound();
            timeLabel.gameObject.transform.position = timerTopGO.transform.position;
            upgradingLabel.gameObject.SetActive(true);
            InitUpgradeButtonState();
        });

        // In tutorial mode, at level 5 or higher, with enough coins and a level-1 contract, the
        // tutorial event fires and `Init` stops here. The order and claim buttons keep no
        // handlers, since they were cleared above, and the first label refresh is skipped.
        if (InputController.instance.isTutorialMode && DataManager.GetInstanse().userData.level >= 5 && DataManager.GetInstanse().userData.coin >= FoodDelivery.instance.GetUpGradePrice() && FoodDelivery.instance.currentContractData.level == 1)
        {
            EventManager.TriggerEvent(TutorialManager.USER_LEVEL_FOR_OVEN);
            return;
        }
        EventDelegate.Add(orderBtn.onClick, delegate
        {
            if (foodDelivery.userCanOrder)
            {
                // Ordering is allowed while cost index × remaining produce time ≤ (number of costs
                // − 1) × duration. Example: 3 costs and duration 60 give 120; index 2 with 61 s
                // left gives 122, so the toast appears. Index 0 always passes.
                if (foodDelivery.GetCostIndex() * foodDelivery.userFoodContractData.foodProduceRemainingTime <= (foodDelivery.currentContractData.costs.Count - 1) * foodDelivery.currentContractData.duration)
                {
                    OrderSound();
                    foodDelivery.AgreeToNewContract();
                    EventManager.TriggerEvent(TutorialManager.FOOD_ORDERED);
                }
                else
                {
                    Util.ShowToastMassage(StringsConstants.OVEN_LAST_CONTRACT, Color.white, UtilConstants.TOAST_TIME);
                }
            }
        });
        // Claim click: collects the food, plays the kitchen-off sound, may burst particles, and
        // stops the label pulse.
        EventDelegate.Add(tapToClaimBtn.onClick, delegate
        {
            foodDelivery.ClaimFood();
            ClaimSound();
            // `foodLabel` is filled from `GetproducedFood` in `InitUpdateableLabeles`. Particles
            // appear only when it reads above zero; `int.Parse` needs a numeric label.
            if (int.Parse(foodLabel.text) > 0)
            {
                ParticlesManager.GetInstance().Create(ParticlesManager.FOOD_PARTICLES_2D, gameScene.foodDeliveryDialog.tapToClaimBtn.transform.position, false, true, 0);
            }
            DisableTapToClaimLabelAnimation();
        });
        // The first refresh here makes labels correct before the first `Update`.
        InitUpdateableLabeles();
        InitOrderButtonState();
        InitUpgradeButtonState();
    }

    public void InitOrderButtonState()
    {
        // Same rule as the order handler, but only for looks: green at full opacity when ordering
        // is allowed, a disabled sprite at half opacity otherwise.
        if (foodDelivery.GetCostIndex() * foodDelivery.userFoodContractData.foodProduceRemainingTime <= (foodDelivery.currentContractData.costs.Count - 1) * foodDelivery.currentContractData.duration)
        {
            orderBtn.normalSprite = "btn_green";
            orderBtn.pressedSprite = "btn_green";
            orderLabel.alpha = 1;
            orderValueLabel.alpha = 1;
            orderCoinSprite.alpha = 1;
        }
        else
        {
            orderBtn.normalSprite = "btn_disabled";
            orderBtn.pressedSprite = "btn_disabled";
            orderLabel.alpha = 0.5f;
            orderValueLabel.alpha = 0.5f;
            orderCoinSprite.alpha = 0.5f;
        }
    }

    public void InitUpgradeButtonState()
    {
        // Only sprites and alpha change here; the upgrade `onClick` handler stays bound either
        // way. The button looks active when the next contract's `unlockLevel` is at most the
        // user's level.
        FoodContractData nextContract = FoodDelivery.instance.GetNextContractData();
        if (nextContract.unlockLevel <= DataManager.GetInstanse().userData.level)
        {
            upgradeBtn.normalSprite = "btn_passive";
            upgradeBtn.pressedSprite = "btn_passive";
            upgradePriceCoin.alpha = 1;
            upgradeBtnIcon.alpha = 1;
            upgradePrice.alpha = 1;
        }
        else
        {
            upgradeBtn.normalSprite = "btn_disabled";
            upgradeBtn.pressedSprite = "btn_disabled";
            upgradePriceCoin.alpha = 0.5f;
            upgradeBtnIcon.alpha = 0.5f;
            upgradePrice.alpha = 0.5f;
        }
    }

    /// <summary>
    /// The three sound helpers fetch the main camera's AudioSource if none is set yet, then play
    /// their clip on that shared source.
    /// </summary>
    public void UpgradeSound()
    {
        if (clickSoundSource == null)
        {
            clickSoundSource = Camera.main.GetComponent<AudioSource>();
        }
        SoundManager.getInstance().playSound(SoundManager.POWER, clickSoundSource, false);
    }

    public void OrderSound()
    {
        if (clickSoundSource == null)
        {
            clickSoundSource = Camera.main.GetComponent<AudioSource>();
        }
        SoundManager.getInstance().playSound(SoundManager.KITCHEN_ON, clickSoundSource, false);
        // `PlayKitchenSound` runs two seconds after the order sound.
        Invoke("PlayKitchenSound", 2);
    }

    void PlayKitchenSound()
    {
        // The clip already on the shared source is replayed only if the user's coins cover
        // `GetUpdatePrice`, the value shown in `orderValueLabel`.
        if (foodDelivery.GetUpdatePrice() <= DataManager.GetInstanse().userData.coin)
        {
            clickSoundSource.Play();
        }
    }

    public void ClaimSound()
    {
        if (clickSoundSource == null)
        {
            clickSoundSource = Camera.main.GetComponent<AudioSource>();
        }
        SoundManager.getInstance().playSound(SoundManager.KITCHEN_OFF, clickSoundSource, false);
    }

    /// <summary>
    /// Chooses between two layouts. While an upgrade is running, order and upgrade are hidden and
    /// the timer sits at the top; otherwise they are shown, the timer sits at the bottom and the
    /// upgrade price is visible.
    /// </summary>
    private void InitUpdateableLabeles()
    {
        if (foodDelivery != null && foodDelivery.userFoodContractData != null)
        {
            if (foodDelivery.userFoodContractData.upgradeRemainingTime > 0)
            {
                orderBtn.gameObject.SetActive(false);
                upgradeBtn.gameObject.SetActive(false);
                timeLabel.gameObject.transform.position = timerTopGO.transform.position;
                upgradingLabel.gameObject.SetActive(true);
                upgradePriceContainer.gameObject.SetActive(false);
                // During an upgrade the shown level is one below the current contract's level; for
                // example, contract level 3 displays "LV 2".
                levelLabel.text = StringsConstants.LV + " " + (foodDelivery.GetCurrentContract().level - 1);
            }
            else
            {
                orderBtn.gameObject.SetActive(true);
                timeLabel.gameObject.transform.position = timerBottomGO.transform.position;
                upgradingLabel.gameObject.SetActive(false);
                upgradeBtn.gameObject.SetActive(true);
                upgradePriceContainer.gameObject.SetActive(true);
                upgradePrice.text = foodDelivery.GetUpGradePrice().ToString();
                levelLabel.text = StringsConstants.LV + " " + foodDelivery.GetCurrentContract().level;
            }

            orderValueLabel.text = foodDelivery.GetUpdatePrice().ToString();
            foodDuration.text = foodDelivery.GetCurrentContract().food + "/" + Util.convertTimeInSecondsToString(foodDelivery.GetCurrentContract().duration);


            // The timer shows the remaining production time, and falls back to the remaining
            // upgrade time when production is at 0.
            int time = foodDelivery.GetFoodProduceRemainingTime();
            if (time == 0)
            {
                time = foodDelivery.GetUpgradeRemainingTime();
            }
            timeLabel.text = Util.convertTimeInSecondsToString(time);

            foodLabel.text = foodDelivery.GetproducedFood();

            // Every frame with no upgrade running, any clip still playing on the shared source is
            // stopped.
            if (foodDelivery.GetUpgradeRemainingTime() <= 0 && clickSoundSource != null && clickSoundSource.isPlaying)
            {
                clickSoundSource.Stop();
            }

            InitOrderButtonState();

            // The claim caption pulses only when the timer value is 0 and the produced food parses
            // to more than zero.
            if(time == 0 && FoodDelivery.instance != null && int.Parse(FoodDelivery.instance.GetproducedFood()) > 0)
            {
                EnableTapToClaimLabelAnimation();
            }
            else
            {
                DisableTapToClaimLabelAnimation();
            }
        }
    }

    override public void Hide()
    {
        // Stopping the shared source keeps sounds from playing on after the dialog closes.
        base.Hide();
        if(clickSoundSource != null)
        {
            clickSoundSource.Stop();
        }
    }
}
