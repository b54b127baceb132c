/*
 * Drives one row of the crafting dialog. It shows an owned elixir with group-based sprites and a
 * hue tint, and lets the player raise or lower how many units are picked. Each change is first
 * offered to the dialog's CountUp or CountDown, and only when the dialog accepts does the row
 * update its counter, its buttons and the remaining-count label.
 */
using MiniJSON;
using UnityEngine;
using util;
using data;

public class ElixirCraftItem : MonoBehaviour
{
    public ElixirData elixirData { get; set; }
    public UISprite bg;
    public UISprite bgMiddle;
    public UISprite bgOverlay;
    public UILabel count;
    public UIButton upCounterBtn;
    public UIButton downCounterBtn;
    private GameScene gameScene;
    private ElixirCraftDialog elixirCraftDialog;
    public int selectedElixirCount;
    private int index;
    void Start()
    {
        gameScene = GameScene.instance;
        // Nothing is picked at first, so the down button starts disabled.
        DisableDownCounterBtn();
    }
    /// <summary>
    /// Overwrites the data's count with the amount the player owns, so count means owned units from
    /// here on.
    /// </summary>
    public void Init(ElixirData elixirData, int index)
    {
        this.index = index;
        this.elixirData = elixirData;
        // GetElixirCount returns 0 for ids the player does not own, so such rows start at zero.
        this.elixirData.count = GetElixirCount(this.elixirData.id);
        count.text = this.elixirData.count.ToString();
        ShowElixirLogImage(elixirData);
    }
    public void ShowElixirLogImage(ElixirData elixirData)
    {
        bg.gameObject.SetActive(true);
        bg.spriteName = StringsConstants.elixir_bg_name + elixirData.groupId;
        bgMiddle.spriteName = StringsConstants.elixir_color_name + elixirData.groupId;
        bgOverlay.spriteName = StringsConstants.elixir_fg_name + elixirData.groupId; 
        // HSBColor takes hue in 0..1, so the configured degrees are divided by 360. For example,
        // 180 becomes 0.5.
        var hsv = new HSBColor(GetElixirHue(elixirData.id) / 360.0f, 1, 1, 1);
        bgMiddle.color = hsv.ToColor();

    }
    public int GetElixirHue(int elixirId)
    {
        for (int i = 0; i < DataManager.GetInstanse().userData.configData.elixirDataList.Count; i++)
        {
            if (DataManager.GetInstanse().userData.configData.elixirDataList[i].id == elixirId)
            {
                return DataManager.GetInstanse().userData.configData.elixirDataList[i].hue;
            }
        }
        // Returns -1 when the id is not in the config list.
        return -1;
    }
    public int GetElixirCount(int elixirId)
    {
        int result = 0;
        for (int i = 0; i < DataManager.GetInstanse().userData.elixirDataList.Count; i++)
        {
            if(DataManager.GetInstanse().userData.elixirDataList[i].id == elixirId)
            {
                result = DataManager.GetInstanse().userData.elixirDataList[i].count;
                break;
            }
        }

        return result;
    }
    /// <summary>
    /// A pick needs three things: units still owned, fewer than maxCountPerElixir picked, and the
    /// dialog accepting the weight. The label shows owned minus picked, so 5 owned with 2 picked
    /// shows 3.
    /// </summary>
    public void CountUp()
    {
        if (selectedElixirCount < elixirData.count &&
            selectedElixirCount < ElixirCraftDialog.maxCountPerElixir &&
            elixirCraftDialog.CountUp(this))
        {
            EnableDownCounterBtn();
            selectedElixirCount++;
            if (selectedElixirCount == ElixirCraftDialog.maxCountPerElixir)
                DisableUpCounterBtn();
            count.text = (elixirData.count - selectedElixirCount).ToString();
        }
    }
    /// <summary>
    /// The local count changes only when the dialog also agrees to undo the pick.
    /// </summary>
    public void CountDown()
    {
        if (selectedElixirCount > 0 &&
            elixirCraftDialog.CountDown(this))
        {
            EnableUpCounterBtn();
            selectedElixirCount--;
            if(selectedElixirCount == 0)
                DisableDownCounterBtn();
            count.text = (elixirData.count - selectedElixirCount).ToString();
        }
    }
    public void DisableDownCounterBtn()
    {
        downCounterBtn.enabled = false;
        downCounterBtn.defaultColor = Color.gray;
    }
    public void EnableDownCounterBtn()
    {
        downCounterBtn.defaultColor = Color.white;
        downCounterBtn.enabled = true;
    }
    public void DisableUpCounterBtn()
    {
        upCounterBtn.enabled = false;
        upCounterBtn.defaultColor = Color.gray;
    }
    public void EnableUpCounterBtn()
    {
        upCounterBtn.defaultColor = Color.white;
        upCounterBtn.enabled = true;
    }
    void Update()
    {

    }
}
