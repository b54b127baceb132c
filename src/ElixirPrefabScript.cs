/*
 * Draws one inventory grid entry. Its name, group sprites and color come from the elixir id and
 * group, and its enabled or disabled look comes from the owned count. Clicks go through the
 * attached UIToggle to OnElixirChange, which tracks the selected id, with -1 meaning none. Items
 * with a zero or negative count can never become selected.
 */
using UnityEngine;
using data;
public class ElixirPrefabScript : MonoBehaviour
{
    public ElixirData elixirData { get; set; }
    public ElixirData elixirLockedData { get; set; }
    public UISprite bg;
    public UISprite bgDisabled;
    public UISprite bgChecked;
    public UISprite bgCount;
    public UISprite bgLock;
    public UILabel count;
    private GameScene gameScene;
    private bool isChecked;
    private bool isDisabled;
    public GameObject container;
    public GameObject defaultElixirPosition;
    public GameObject upElixirPosition;
    public UISprite elixirColor;
    public UISprite elixirColorDisabled;
    public UISprite elixirFg;
    public UIButton elixirBtn;
    public UILabel elixirName;

    public UISprite specialElixirImage;
    public UISprite shadow;

    private static readonly string specialElixirName = "specialElixir-";
    private int selectedElixirId = -1;
    private float delay = 0.03f;
    private float speed = 0.5f;
    private int lightningId = 20;
    private int fireId = 10;
    private int frozenId = 9;
    void Start()
    {
        if (gameScene == null)
        {
            gameScene = GameScene.instance;
        }
    }
    void Update()
    {

    }
    public void Init(ElixirData elixirData)
    {
        // Reads the button from this object, replacing any value assigned to the field.
        elixirBtn = this.gameObject.GetComponent<UIButton>();
        bgChecked.gameObject.SetActive(false);
        this.elixirData = elixirData;
        elixirName.text = util.Util.GetElixirNameById(elixirData.id);
        elixirBtn.normalSprite = StringsConstants.elixir_bg_name + elixirData.groupId;
        elixirColor.spriteName = StringsConstants.elixir_color_name + elixirData.groupId;
        shadow.spriteName = StringsConstants.elixir_shadow_name + elixirData.groupId;
        elixirFg.spriteName = StringsConstants.elixir_fg_name + elixirData.groupId;

        var color = util.Util.GetElixirColor(elixirData.id);
        elixirColor.color = color;
        elixirColorDisabled.color = color;
        // Chooses between the disabled look (count of zero or less) and the enabled look. A
        // negative count shows "0" on the label.
        if (GetElixirCount(elixirData.id) < 0)
        {
            isDisabled = true;
            bgDisabled.spriteName = "disabled_elixir" + elixirData.id;
            bgDisabled.gameObject.SetActive(true);
            bg.gameObject.SetActive(false);
            bgLock.gameObject.SetActive(false);
            count.text = "0";
        }
        else if (GetElixirCount(elixirData.id) == 0)
        {
            isDisabled = true;
            bgDisabled.spriteName = "disabled_elixir" + elixirData.id;
            bgDisabled.gameObject.SetActive(true);
            bg.gameObject.SetActive(false);
            bgLock.gameObject.SetActive(false);
            count.text = GetElixirCount(elixirData.id).ToString();
        }
        else
        {
            isDisabled = false;
            count.text = GetElixirCount(elixirData.id).ToString();
            bgDisabled.gameObject.SetActive(false);
            bgLock.gameObject.SetActive(false);
            bg.gameObject.SetActive(true);
            bgCount.gameObject.SetActive(true);
        }
        // Hooks the click to the selection handler. Every call of Init adds one more handler.
        EventDelegate.Add(elixirBtn.onClick, delegate
        {
            OnElixirChange();
        });
    }
    /// <summary>
    /// The three ids in frozenId, fireId and lightningId swap the background for a sprite named
    /// with the prefix plus the id. Any other id restores the normal background.
    /// </summary>
    public void SetSpecialElixirImage(ElixirData elixirData)
    {
        if (elixirData.id == frozenId || elixirData.id == lightningId || elixirData.id == fireId)
        {
            bg.gameObject.SetActive(false);
            specialElixirImage.gameObject.SetActive(true);
            specialElixirImage.spriteName = specialElixirName + elixirData.id.ToString();
        }
        else
        {
            bg.gameObject.SetActive(true);
            specialElixirImage.gameObject.SetActive(false);
        }
    }
    public void OnAnimFinished()
    {
        container.GetComponent<TweenPosition>().PlayReverse();
    }
    public int GetElixirCount(int elixirId)
    {
        int result = 0;
        for (int i = 0; i < DataManager.GetInstanse().userData.elixirDataList.Count; i++)
        {
            if (DataManager.GetInstanse().userData.elixirDataList[i].id == elixirId)
            {
                result = DataManager.GetInstanse().userData.elixirDataList[i].count;
                break;
            }
        }

        return result;
    }
    /// <summary>
    /// For an enabled item, flips isChecked and shows the check mark when it turns on. For a
    /// disabled item, clears the selected id.
    /// </summary>
    public void SelectElixir()
    {
        if (!isDisabled)
        {
            if (!isChecked)
            {
                isChecked = true;
                bgChecked.gameObject.SetActive(true);
            }
            else
            {
                isChecked = false;
            }
        }
        else if (isDisabled)
        {
            selectedElixirId = -1;
        }
    }
    /// <summary>
    /// Reads the toggle state after the click. A checked, enabled item stores its id and shows the
    /// check. Every other case hides the check and stores -1.
    /// </summary>
    public void OnElixirChange()
    {
        if (this.GetComponent<UIToggle>().value)
        {
            if (isDisabled)
            {
                bgChecked.gameObject.SetActive(false);
                selectedElixirId = -1;
            }
            else
            {
                bgChecked.gameObject.SetActive(true);
                selectedElixirId = elixirData.id;
            }
        }
        else
        {
            bgChecked.gameObject.SetActive(false);
            selectedElixirId = -1;
        }
    }
}
