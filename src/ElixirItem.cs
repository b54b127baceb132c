/*
 * Shows one elixir button whose look follows how many of that elixir the player owns. A count of
 * zero or below switches to the disabled sprite and hides the normal one, while a positive count
 * shows the normal sprite with a count badge.
 */
using UnityEngine;
using data;
public class ElixirItem : MonoBehaviour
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

    private int selectedElixirId = -1;
    private float delay = 0.03f;
    private float speed = 0.5f;
    private int index;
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
    public void Init(ElixirData elixirData, int index)
    {
        this.index = index;
        bgChecked.gameObject.SetActive(false);
        this.elixirData = elixirData;
        bg.spriteName = "elixir" + elixirData.id;
        this.GetComponent<UIButton>().normalSprite = "elixir" + elixirData.id;
        // Negative counts show "0" instead of the raw value.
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
    }
    public void OnAnimFinished()
    {
        // Plays the container tween backwards to return it from the raised position.
        container.GetComponent<TweenPosition>().PlayReverse();
    }
    /// <summary>
    /// Scans the user list for the first matching id. Ids not found give 0, which Init treats as
    /// disabled.
    /// </summary>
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
}
