/*
 * Runs the elixir crafting dialog. The player picks units of craftable elixirs with the up and
 * down counters of ElixirCraftItem rows, which call back into CountUp and CountDown. Each pick
 * adds its weight to a running total and moves a progress slider, and the slider value sets how
 * the 12-slot result grid is split between the crafted elixir groups. Once at least minWeight is
 * selected, the craft button starts a timer that highlights random grid cells for
 * SELECT_ELIXIR_COUNT ticks, then makes a final pick and closes the dialog. While this runs, every
 * button collider is turned off so the selection cannot change.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using util;
using data;
public class ElixirCraftDialog : Dialog
{
    public GameObject elixirGridView;
    public GameObject dynamicGridView;
    public GameObject elxirPrefab;
    public GameObject craftingElixirPrefab;
    private UIGrid elixirUiGrid;
    public IList<ElixirCraftItem> elixirItemList = new List<ElixirCraftItem>();
    private List<ElixirPriorty> elixirsPriorsList = new List<ElixirPriorty>();
    private IList<ElixirNewPrefab> dynamicElixirItemsList = new List<ElixirNewPrefab>();
    private IList<ElixirData> elixirList = new List<ElixirData>();
    public IList<ElixirData> curCraftElixirDataList = new List<ElixirData>();
    /// <summary>
    /// Maps elixir id to the number of units picked. It is serialized to JSON when crafting ends.
    /// Counts drop to zero on CountDown, but their keys stay until ClearElixirView.
    /// </summary>
    public Dictionary<int, int> selectedElixirs = new Dictionary<int, int>();
    public IList<int> dynamicElixirsIds = new List<int>();
    /// <summary>
    /// Total weight that can be picked: the sum of weight times maxCountPerElixir over all
    /// craftable rows. The slider is scaled by it.
    /// </summary>
    public int limit;
    public int selectedElixirCount;
    public UISlider elixirProgressBar;
    public UILabel curCount;
    public int currentCountSum;
    public UIButton craftButton;
    public UIButton infoBtn;
    public UIButton closeBtn;
    /// <summary>
    /// Number of cells in the result grid. Group probabilities are percentages of this count.
    /// </summary>
    private readonly int gridCount = 12;
    /// <summary>
    /// Least total selected weight that enables the craft button and lets a click start crafting.
    /// </summary>
    public static readonly int minWeight = 3;
    /// <summary>
    /// Upper bound on units of one elixir. ElixirCraftItem enforces it and InitElixirView uses it
    /// for limit.
    /// </summary>
    public static readonly int maxCountPerElixir = 10;
    
    public ElixirPriorityComparator elixirPriorityComparator = new ElixirPriorityComparator();
    private static readonly string sliderFgGreen = "craftSliderFb";
    private static readonly string sliderFgRed = "craftSliderFgRed";
    public UISprite sliderFg;
    private ElixirNewPrefab selectedElixir;
    private Timer elixirSelectorTimer;
    /// <summary>
    /// Number of random highlight ticks before CraftElixir makes its final pick.
    /// </summary>
    private readonly int SELECT_ELIXIR_COUNT = 10;
    private int selectElixirCount;
    public Color disabledCraftColor;
    public Color activeCraftColor;
    private static readonly string craftNormalBtn = "spinBtn";
    private static readonly string craftPressedBtn = "spinBtnPressed";
    private static readonly string inventoryNormal = "btn_green_normal";
    private static readonly string inventoryPressed = "btn_green_normal_pressed";

    void Start()
    {
    }
    public override void Show()
    {
        base.Show();
        // Rebuilds the rows from the config list. This also recomputes limit, which SetProgress
        // and the probability curve depend on.
        InitElixirView(DataManager.GetInstanse().userData.configData.elixirDataList);
        craftButton.defaultColor = Color.gray;
        craftButton.enabled = false;
        // Passing true resets every group's probabilityGroup to probabilityMin before the grid is
        // built.
        InitCraftedExlixirView(true);
        EventDelegate.Add(craftButton.onClick, delegate
        {
            // The click is checked again here because the button's look and enabled flag can lag
            // behind the actual selection.
            if(GetCurElixirWeight() >= minWeight)
                InitElixirByProbability();
            else
                Util.ShowToastMassage(StringsConstants.HAVE_NOT_ENOUGH_WEIGHT, Color.white, UtilConstants.TOAST_TIME);
        });
        EventDelegate.Add(infoBtn.onClick, delegate
        {
        });
        // Shows the red slider until the first pick reaches minWeight.
        sliderFg.spriteName = sliderFgRed;
    }
    /// <summary>
    /// Clears the picked list, the counters and the slider. selectedElixirs is emptied later by
    /// ClearElixirView on the next Show.
    /// </summary>
    public void Reset()
    {
        curCraftElixirDataList.Clear();
        curCount.text = "0";
        currentCountSum = 0;
        selectedElixirCount = 0;
        elixirProgressBar.value = 0;
    }
    /// <summary>
    /// Sums the weights of the picked entries. Each pick adds one entry, so two picks of weight 2
    /// give 4.
    /// </summary>
    public int GetCurElixirWeight()
    {
        int weight = 0;
        for (int i = 0; i < curCraftElixirDataList.Count; i++)
        {
            weight += curCraftElixirDataList[i].weight;
        }
        return weight;
    }
    public void CreateElixirCraftItem(ElixirData data, int index)
    {
        try
        {
            var elixir = NGUITools.AddChildOriginalPosition(elixirGridView, elxirPrefab).GetComponent<ElixirCraftItem>();
            elixir.Init(data, index);
            elixirItemList.Add(elixir);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
            Debug.Log(ex.StackTrace);
            // The exception is logged and then rethrown, so a failing prefab stops the whole view
            // build.
            throw ex;
        }
        elixirUiGrid.Reposition();
    }
    /// <summary>
    /// Clears and rebuilds the rows, then computes limit from the rows actually created. For
    /// example, rows of weight 2, 3 and 5 give (2+3+5)*10 = 100.
    /// </summary>
    public void InitElixirView(IList<ElixirData> listData)
    {
        ClearElixirView();
        gameScene = GameScene.instance;
        elixirUiGrid = elixirGridView.GetComponent<UIGrid>();

        elixirList = listData;
        CreateElixirList();
        limit = 0;
        for (int i = 0; i < elixirItemList.Count; i++)
        {
            limit += elixirItemList[i].elixirData.weight * maxCountPerElixir;
        }
        elixirUiGrid.Reposition();
    }
    /// <summary>
    /// Only entries flagged isCraft get a row. The index passed is the position in the full list,
    /// so indexes can skip numbers.
    /// </summary>
    public void CreateElixirList()
    {
        for (int i = 0; i < elixirList.Count; i++)
        {
            if (elixirList[i].isCraft)
                CreateElixirCraftItem(elixirList[i], i);
        }
    }
    public void ClearElixirView()
    {
        elixirItemList.Clear();
        selectedElixirs.Clear();
        // Destroys children one at a time until none remain, so rows from an earlier Show are
        // removed.
        while (elixirGridView.transform.childCount > 0)
            NGUITools.Destroy(elixirGridView.transform.GetChild(0).gameObject);
    }
    public override void Hide()
    {
        base.Hide();
        // Hiding always resets the selection, including when CraftElixir closes the dialog.
        Reset();
    }
    /// <summary>
    /// Accepts a pick only while the running sum is below limit. It records the data, enables
    /// crafting once minWeight is reached, counts the id and advances the slider. It returns false
    /// when refused, so the row leaves its own counter unchanged.
    /// </summary>
    public bool CountUp(ElixirCraftItem craftItem)
    {
        if (currentCountSum >= 0 && currentCountSum < limit)
        {
            curCraftElixirDataList.Add(craftItem.elixirData);
            if (GetCurElixirWeight() >= minWeight)
            {
                craftButton.defaultColor = Color.white;
                craftButton.enabled = true;
                sliderFg.spriteName = sliderFgGreen;
            }
            if (selectedElixirs.ContainsKey(craftItem.elixirData.id))
            {
                selectedElixirs[craftItem.elixirData.id]++;
            }
            else
            {
                selectedElixirs.Add(craftItem.elixirData.id, 1);
            }
            currentCountSum += craftItem.elixirData.weight;
            SetProgress(true, craftItem.elixirData.weight);
            curCount.text = currentCountSum.ToString();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Undoes one pick. It removes one matching entry from the list, turns crafting off again below
    /// minWeight, and lowers the id count and the slider. It returns false when nothing is picked.
    /// </summary>
    public bool CountDown(ElixirCraftItem craftItem)
    {
        if(currentCountSum > 0 && selectedElixirCount <= limit)
        {
            curCraftElixirDataList.Remove(craftItem.elixirData);
            if (GetCurElixirWeight() < minWeight)
            {
                craftButton.enabled = false;
                craftButton.defaultColor = Color.gray;
                sliderFg.spriteName = sliderFgRed;
            }
            if (selectedElixirs.ContainsKey(craftItem.elixirData.id))
            {
                selectedElixirs[craftItem.elixirData.id]--;
            }
            currentCountSum -= craftItem.elixirData.weight;
            SetProgress(false, craftItem.elixirData.weight);
            curCount.text = currentCountSum.ToString();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Moves the slider by weight/limit, so weight 3 with limit 100 shifts it by 0.03. It then
    /// rebuilds the result grid for the new value.
    /// </summary>
    public void SetProgress(bool isAdd, int weight)
    {
        if(isAdd)
            elixirProgressBar.value += ((float)weight / (float)limit);
        else
            elixirProgressBar.value -= ((float)weight / (float)limit);
        InitCraftedExlixirView(false);
    }
    /// <summary>
    /// Rebuilds the result grid from scratch. For each crafted group it maps the slider value to a
    /// probability and turns that into a cell count out of gridCount. It then fills the 12 cells in
    /// dictionary order.
    /// </summary>
    public void InitCraftedExlixirView(bool firstShow)
    {
        while (dynamicGridView.transform.childCount > 0)
            NGUITools.Destroy(dynamicGridView.transform.GetChild(0).gameObject);
        dynamicElixirItemsList.Clear();
        dynamicElixirsIds.Clear();
        elixirsPriorsList.Clear();
        Dictionary<int, ElixirData> craftedElixirGroupId = DataManager.GetInstanse().userData.configData.craftedElixirGroupId;
        ElixirData elixirData;
        foreach (KeyValuePair<int, ElixirData> item in craftedElixirGroupId)
        {
            elixirData = item.Value;
            if (firstShow)
            {
                // On the first show each group starts at its minimum probability.
                elixirData.probabilityGroup = elixirData.probabilityMin;
            }
            // At slider value 0 the group keeps whatever probabilityGroup it already holds.
            if (elixirProgressBar.value != 0)
            {
				// The split point is (6-1)/(7-1) = 5/6, about 0.833. Above it the probability
				// eases from middle to max on a squared curve. Example: value 0.9 gives t = 0.4,
				// squared 0.16, so middle 30 and max 50 give 33.2, truncated to 33.
				if (elixirProgressBar.value >= (6.0f - 1) / (7.0f - 1))
				{
					var t = (elixirProgressBar.value - (6.0f - 1) / (7.0f - 1)) / (1.0f - (6.0f - 1) / (7.0f - 1));
                    t = Mathf.Pow(t, 2.0f);
					elixirData.probabilityGroup = (int)Mathf.Lerp(elixirData.probabilityMiddle, elixirData.probabilityMax, t);
				}
				else
				{
					// Below the split a square-root curve rises quickly from min toward middle.
					// Example: value 0.5 gives t = 0.6 and sqrt about 0.775, so min 10 and middle
					// 30 give 25.5, truncated to 25.
					var t = elixirProgressBar.value / ((6.0f - 1) / (7.0f - 1));
                    t = Mathf.Sqrt(t);
					elixirData.probabilityGroup = (int)Mathf.Lerp(elixirData.probabilityMin, elixirData.probabilityMiddle, t);
				}
            }
            // Converts the percentage to a share of the grid. A probability of 25 gives 12*25/100
            // = 3.0 cells.
            elixirsPriorsList.Add(new ElixirPriorty((float)(((float)gridCount * (float)elixirData.probabilityGroup) / 100), item.Key));
        }
        if (elixirsPriorsList.Count != 0)
        {
            int count = 0;
            int resultcount;
            // Every entry except the last gets its share. A share between 0 and 1 rounds up to one
            // cell, and any other share is truncated.
            for (int i = 0; i < elixirsPriorsList.Count - 1; i++)
            {
                if (elixirsPriorsList[i].count != 0 && elixirsPriorsList[i].count < 1)
                {
                    resultcount = 1;
                }
                else
                {
                    resultcount = (int)elixirsPriorsList[i].count;
                }

                // Stops before the running total would reach gridCount. This leaves at least one
                // cell for the last entry.
                if (count + resultcount >= gridCount)
                {
                    break;
                }
                count += resultcount;
                for (int j = 0; j < resultcount; j++)
                {
                    dynamicElixirsIds.Add(elixirsPriorsList[i].id);
                }
            }
            // The last enumerated entry fills the remaining cells. For example, shares 3.0, 0.5
            // and 8.5 give 3, 1 and then 12-4 = 8.
            resultcount = gridCount - count;
            for (int i = 0; i < resultcount; i++)
            {
                dynamicElixirsIds.Add(elixirsPriorsList[elixirsPriorsList.Count - 1].id);
            }
            // Creates one prefab per cell id, so dynamicElixirItemsList lines up with
            // dynamicElixirsIds.
            for (int i = 0; i < dynamicElixirsIds.Count; i++)
            {
                ElixirNewPrefab prefab = NGUITools.AddChild(dynamicGridView, craftingElixirPrefab).GetComponent<ElixirNewPrefab>();
                prefab.SetSprite(dynamicElixirsIds[i]);
                dynamicElixirItemsList.Add(prefab);
            }
        }
        dynamicGridView.GetComponent<UIGrid>().Reposition();
    }
    /// <summary>
    /// Fisher–Yates shuffle of the id list in place. Random.Range with ints excludes the upper
    /// bound, so r ranges over i..Count-1. Prefabs already created are not reordered.
    /// </summary>
    public void ShuffleElixirs()
    {
        int r;
        int t;
        for (int i = 0; i < dynamicElixirsIds.Count; i++)
        {
            r = Random.Range(i, dynamicElixirsIds.Count);
            t = dynamicElixirsIds[r];
            dynamicElixirsIds[r] = dynamicElixirsIds[i];
            dynamicElixirsIds[i] = t;
        }
    }
    /// <summary>
    /// Locks all input, then registers a timer with the scene's updateables. Its completion handler
    /// CraftElixir runs the highlight sequence.
    /// </summary>
    public void InitElixirByProbability()
    {
        DisableButtonsClick();
        elixirSelectorTimer = new Timer(0.3f, true, true);
        elixirSelectorTimer.completeTimerHandler += new TimerCompleteHandler(CraftElixir);
        gameScene.AddUpdateable(elixirSelectorTimer);

    }
    /// <summary>
    /// Each timer completion first hides the previous highlight. Then it either highlights a new
    /// random cell or, after SELECT_ELIXIR_COUNT ticks, finishes.
    /// </summary>
    public void CraftElixir()
    {
        if (selectedElixir != null)
            selectedElixir.selector.gameObject.SetActive(false);
        // selectedElixirCount counts ticks here. Hide calls Reset, which sets it back to 0 for the
        // next craft.
        if (selectedElixirCount >= SELECT_ELIXIR_COUNT)
        {
            gameScene.RemoveUpdateable(elixirSelectorTimer);
            foreach (KeyValuePair<int, int> item in selectedElixirs)
            {
            }
            // Removes the timer first so no further ticks run. It then picks the final cell,
            // serializes the per-id counts and closes the dialog.
            selectedElixir = dynamicElixirItemsList[Random.Range(0, dynamicElixirItemsList.Count)];
            string selectedElixirsString = Json.Serialize(selectedElixirs);
            Hide();
            // Restores the colliders that DisableButtonsClick turned off, so the dialog is usable
            // when shown again.
            EnableButtonsClick();
        }
        else
        {
            selectedElixir = dynamicElixirItemsList[Random.Range(0, dynamicElixirItemsList.Count)];
            selectedElixir.selector.gameObject.SetActive(true);
            selectedElixirCount++;
        }
    }
    /// <summary>
    /// Turning off BoxColliders stops NGUI from receiving clicks, and the pressed sprites show the
    /// locked state. The up and down counters of every row are locked too.
    /// </summary>
    public void DisableButtonsClick()
    {
        craftButton.GetComponent<BoxCollider>().enabled = false;
        craftButton.normalSprite = craftPressedBtn;

        infoBtn.normalSprite = inventoryPressed;
        infoBtn.GetComponent<BoxCollider>().enabled = false;

        closeBtn.GetComponent<BoxCollider>().enabled = false;

        for (int i = 0; i < elixirItemList.Count; i++)
        {
            elixirItemList[i].upCounterBtn.GetComponent<BoxCollider>().enabled = false;
            elixirItemList[i].downCounterBtn.GetComponent<BoxCollider>().enabled = false;
        }
    }
    public void EnableButtonsClick()
    {
        craftButton.GetComponent<BoxCollider>().enabled = true;
        craftButton.normalSprite = craftNormalBtn;

        infoBtn.normalSprite = inventoryNormal;
        infoBtn.GetComponent<BoxCollider>().enabled = true;

        closeBtn.GetComponent<BoxCollider>().enabled = true;

        for (int i = 0; i < elixirItemList.Count; i++)
        {
            elixirItemList[i].upCounterBtn.GetComponent<BoxCollider>().enabled = true;
            elixirItemList[i].downCounterBtn.GetComponent<BoxCollider>().enabled = true;
        }
    }
    /// <summary>
    /// Orders priorities by ascending cell share.
    /// </summary>
    public class ElixirPriorityComparator : IComparer<ElixirPriorty>
    {
        public int Compare(ElixirPriorty obj1, ElixirPriorty obj2)
        {
            if (obj1.count < obj2.count)
                return -1;
            if (obj1.count > obj2.count)
                return 1;
            return 0;
        }
    }
    /// <summary>
    /// Pairs a group's cell share out of gridCount with the dictionary key of its crafted group.
    /// </summary>
    public class ElixirPriorty
    {
        public float count;
        public int id;
        public ElixirPriorty(float count, int id)
        {
            this.count = count;
            this.id = id;
        }
    }
}
