/*
 * Base class for pop-up dialogs. Opening scales the object up from nearly zero with iTween, and
 * closing collapses and deactivates it. Show and Hide raise static events shared by every dialog
 * plus per-instance onShow and onHide events, and log analytics under the parent's name. When a
 * scene exists they also coordinate with it: opening releases birds from the fish house, records
 * this as the last dialog and closes a semi-dialog or the experience popup, while closing lets
 * DialogQueueManager unblock the next dialog. IsReady becomes true only when the open tween
 * finishes, and a modal dialog ignores repeated Show calls.
 */
using System.Collections.Generic;
using manager;
using UnityEngine;

public class Dialog : MonoBehaviour
{
    public delegate void DialogAction();

    /// <summary>
    /// Static, so subscribers hear every dialog open and close; the instance events below cover
    /// just this dialog.
    /// </summary>
    public static event DialogAction onDialogOpened;
    public static event DialogAction onDialogClosed;

    public event DialogAction onShow;
    public event DialogAction onHide;

    public GameScene gameScene;
    [HideInInspector]public Dialog dialogToShow;
    public AudioSource clickSoundSource;
    public UISprite darkBg;
    public bool modalDialog { get; set; }
    public bool IsOpen { get; set; }
    public bool IsReady { get; set; }

    /// <summary>
    /// Sound that ClickSound plays on open. The setter discards values, so subclasses change the
    /// sound only by overriding the getter.
    /// </summary>
    public virtual string openDialogSoundName { get { return "Click"; } set { } }

    public List<RewardData> rewardDataList;
    public bool instantlyGiveReward = true;
    public bool dontCloseInBack = false;
    /// <summary>
    /// Filled by InitDialogMode overrides with the MODE_TYPE strings below; GetDialogModes hands
    /// out this same list.
    /// </summary>
    protected List<string> dialogModes = new List<string>();

    public static string MODE_TYPE_FORCE_SHOW = "force_show";
    public static string MODE_TYPE_QUEUE_LAST = "add_queue_last";
    public static string MODE_TYPE_QUEUE_FIRST = "add_queue_first";
    public static string MODE_TYPE_SUB_DIALOG = "sub_dialog";

    public virtual void InitDialogMode()
    {
    }

    public List<string> GetDialogModes()
    {
        return dialogModes;
    }

    void Start()
    {
        gameScene = GameScene.instance;
    }

    public virtual void Update()
    {
    }

    public virtual void Show()
    {
        if (gameScene == null)
        {
            gameScene = GameScene.instance;
        }
        if (gameScene != null)
        {
            gameScene.ReleaseBirdsFromFishHouse();
        }
        AssetManager.GetInstance().ClearDownloadDataList();
        ClickSound();
        // Showing an already open dialog: a modal one is left as it is and the call ends, while
        // any other is hidden and reopened, which replays the animation.
        if (IsOpen)
        {
            if (modalDialog)
            {
                return;
            }
            Hide();
        }
        IsReady = false;
        // Collapsed so that TweenDialog can scale it to 1 over 0.2 s.
        gameObject.transform.localScale = new Vector3(0.001f, 0.001f, 0f);
        if (onDialogOpened != null)
        {
            onDialogOpened();
        }
        IsOpen = true;
        gameObject.SetActive(IsOpen);
        if (onShow != null)
        {
            onShow();
        }
        if (gameScene != null)
        {
            gameScene.lastDialog = this;
            SemiDialog curSemiDialog = SemiDialog.GetCurDialog();
            // An open semi-dialog closes when a dialog opens, unless it is flagged to stay.
            if (curSemiDialog != null && curSemiDialog.IsOpen && !curSemiDialog.stayAfterDialog)
            {
                curSemiDialog.Hide();
            }
            if (gameScene.isExpPopupOpened && IsOpen)
            {
                gameScene.CloseExpPopup();
            }
        }
        TweenDialog();
        EnableBgTween();
        // Needs a parent transform, whose name labels the analytics event.
        AnalyticsManager.instance.LogEventForDialog(transform.parent.name, "open");
    }

    public void EnableBgTween()
    {
        if (darkBg != null && darkBg.GetComponent<TweenAlpha>() != null)
        {
            darkBg.GetComponent<TweenAlpha>().enabled = true;
        }
    }

    public virtual void DisableBgTween()
    {
        if (darkBg != null && darkBg.GetComponent<TweenAlpha>() != null)
        {
            darkBg.GetComponent<TweenAlpha>().enabled = false;
            darkBg.GetComponent<TweenAlpha>().ResetToBeginning();
        }
    }

    public void ClickSound()
    {
        if (clickSoundSource == null)
        {
            clickSoundSource = Camera.main.GetComponent<AudioSource>();
        }
        SoundManager.getInstance().playSound(openDialogSoundName, clickSoundSource, false);
    }

    public virtual void TweenDialog()
    {
        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", new Vector3(1f, 1f, 1f),
            "time", 0.2f,
            "oncomplete", "OnTweenComplete",
            "transition", "linear"
            ));
    }

    /// <summary>
    /// iTween calls this by name when the scale tween ends; IsReady turns true only here.
    /// </summary>
    public virtual void OnTweenComplete()
    {
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        IsReady = true;
    }

    public virtual void Hide()
    {
        ScaleDialog();
        // Must run before SetActive(false) below, because GetComponentsInChildren without
        // includeInactive finds nothing on an inactive object.
        EnableColliders();
        IsOpen = false;
        modalDialog = false;
        if (onDialogClosed != null)
        {
            onDialogClosed();
        }
        gameObject.SetActive(IsOpen);
        AnalyticsManager.instance.LogEventForDialog(transform.parent.name, "hide");
        if (onHide != null)
        {
            onHide();
        }
        if (gameScene != null)
        {
            DialogQueueManager.instance.unblockNextDialog(this);
        }
        // Turns off the background fade and rewinds it, so the next Show plays it from the
        // beginning.
        DisableBgTween();
    }

    protected virtual void ScaleDialog()
    {
        gameObject.transform.localScale = new Vector3(0.001f, 0.001f, 0f);
    }

    public virtual void InitRewardView(List<RewardData> listData)
    {
        rewardDataList = listData;
    }

    private void EnableColliders()
    {
        BoxCollider2D[] colliders2D = gameObject.GetComponentsInChildren<BoxCollider2D>();
        for (int i = 0; i < colliders2D.Length; i++)
        {
            colliders2D[i].enabled = true;
        }
        BoxCollider[] colliders = gameObject.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = true;
        }
    }
}
