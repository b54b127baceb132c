/*
 * Shows a short floating reward toast: a sprite and a signed number that appear at a source
 * object, grow, drift upward and fade, then destroy themselves. Init must run right after
 * instantiation. It picks the duration, anchors the toast, sets the label and sprite through
 * SetType, refreshes the scene's resource counters through SetValues, and starts an iTween move
 * whose completion calls OnCoinComplete. Each frame Update re-anchors to the source and derives
 * position, scale and panel alpha from the time since Awake, all shaped by the same ease-out
 * curve.
 */
using System;
using UnityEngine;

public class CoinPrefab : MonoBehaviour
{
    /// <summary>
    /// Each value selects one of the static sprite names below in SetType: Coin uses coin, Diamond
    /// uses feather, Food uses food and Silver uses silver.
    /// </summary>
    public enum Type { Coin, Diamond, Food, Silver };
    public  static readonly string coin = "coin";
    public static readonly string feather = "feather";
    public static readonly string food = "hungerIcon";
    public static readonly string silver = "bone";
	
	public UISprite sprite;
	public UILabel text;
	public UIPanel panel;

	
	private GameScene gameScene;
	private Transform fromObject;
	private float startDelay;
    private float startTime;
    private float tweenTime;
	private bool fromUI;
    private Camera mainCamera;
    private Camera uiCamera;
    private Vector2 oldPos;
    private Vector2 newPos;
    /// <summary>
    /// Fraction of tweenTime spent growing from zero to full scale.
    /// </summary>
    private float scaleTime = 0.2f;
    /// <summary>
    /// Fraction of tweenTime after which fading begins; the fade takes the remaining fraction.
    /// </summary>
    public float fadeTime = 0.7f;

    void Awake()
    {
        mainCamera = Camera.main;
		uiCamera = InputController.GetInstance().uiCamera;
		gameScene = mainCamera.GetComponent<GameScene>();
        panel = GetComponent<UIPanel>();
        // Shared clock for all three curves in Update.
        startTime = Time.time;
    }

    // Use this for initialization
    void Start()
    {
        // Starts at zero scale so nothing shows until Update grows it.
        transform.localScale = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        // While a source exists the toast tracks it every frame. A world object is projected to
        // the screen through the main camera and back into UI space through the UI camera, while a
        // UI object is used as is. Without a source, newPos keeps the point Init set.
        if (fromObject != null)
        {
            if (!fromUI)
            {
                newPos = uiCamera.ScreenToWorldPoint(mainCamera.WorldToScreenPoint(fromObject.position));
            }
            else
            {
                newPos = fromObject.position;
            }
        }
        // Example with tweenTime 2: the rise of 0.2 units spans 2 s, full size is reached at 0.4 s
        // (2 × 0.2), and the fade runs from 1.4 s (2 × 0.7) to 2 s.
        float v = Mathf.Clamp((Time.time - startTime) / tweenTime, 0, 1);
        v = CalculateCoef(v);
        transform.position = Vector2.Lerp(newPos, newPos + Vector2.up * 0.2f, v);
        v = Mathf.Clamp((Time.time - startTime) / (tweenTime * scaleTime), 0, 1);
        v = CalculateCoef(v);
        transform.localScale = Vector3.one * v;
        v = Mathf.Clamp((Time.time - (startTime + tweenTime * fadeTime)) / ((1 - fadeTime) * tweenTime), 0, 1);
        v = CalculateCoef(v);
        panel.alpha = 1 - v;
        oldPos = newPos;
    }

    public float CalculateCoef(float normalizedLinearCoef)
    {
        // Quadratic ease-out: 0 gives 0, 0.5 gives 0.75 and 1 gives 1.
        return 1 - Mathf.Pow((normalizedLinearCoef - 1), 2f);
    }

	public void Init(int count, bool slow, Transform fromObj, bool isFromUI, float delay, Type type, int panelDepth)
    {
		fromObject = fromObj;
		startDelay = delay;
		fromUI = isFromUI;
		// The slow flag picks the longer toast duration.
		tweenTime = slow ? util.UtilConstants.TOAST_TIME_LONG : util.UtilConstants.TOAST_TIME;
		panel.depth = panelDepth;
		Vector2 dest;
		if (fromObject == null) {
			dest = Vector2.zero;
		} else if (!fromUI) {
			dest = uiCamera.ScreenToWorldPoint(mainCamera.WorldToScreenPoint(fromObject.position));
		} else {
			Debug.Log (fromObject.position);
			dest = fromObject.position; 
		}
        transform.position = oldPos = newPos = dest;
		// Positive counts get a plus sign. Zero gets no sign, and negatives keep the minus from
		// ToString.
		string text = count.ToString();
		if (count > 0) {
			text = "+" + text;
		}
		this.text.text = text;
		SetType (type);
		SetValues ();
        // iTween calls OnCoinComplete by name on this object after startDelay plus tweenTime.
        iTween.MoveBy(gameObject, iTween.Hash(
            "y", 0.5f,
            "easetype", iTween.EaseType.easeOutSine,
            "oncomplete", "OnCoinComplete",
            "time", tweenTime,
            "delay", startDelay
            ));
    }

    public void SetType(Type type)
    {
		NGUITools.SetActive (text.gameObject, true);
		NGUITools.SetActive (sprite.gameObject, true);
        if (type.Equals(Type.Coin))
        {
            sprite.spriteName = coin;
        }
        else if (type.Equals(Type.Diamond))
        {
            sprite.spriteName = feather;
        }
        else if (type.Equals(Type.Food)) {
			sprite.spriteName = food;
		}
		 else if (type.Equals (Type.Silver)) {
			sprite.spriteName = silver;
			}
    }

	public void SetValues(){
		// Needs userData.level of at least 1, and a leveling entry at that level, so that both
		// bounds of the current level can be read.
		data.UserData userData = DataManager.GetInstanse().userData;
		int level = userData.level;
		int curentLevelFinish = userData.configData.leveling[userData.level];
		int currentLevelStart = userData.configData.leveling[userData.level - 1];
		this.gameScene.SetCoins(userData.coin);
		this.gameScene.setExp(userData.experience, curentLevelFinish, currentLevelStart, level);
		this.gameScene.SetFeathers(userData.feather);
		this.gameScene.SetFood(userData.food);
		this.gameScene.SetBone(userData.bone);
	}

    public void OnCoinComplete()
    {
        // Clears ActionManager's animating flag and tween delay before the toast removes itself.
        ActionManager.getInstanse().isAnimating = false;
        ActionManager.getInstanse().tweenDelay = 0;
        NGUITools.Destroy(this.gameObject);
    }
}
