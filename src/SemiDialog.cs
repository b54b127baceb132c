/*
 * Base for panels that open one at a time. A static field holds the open panel, and Show hides it
 * first unless it was shown as stationary, in which case the new panel does not open. Show scales
 * the panel from near zero to full size over 0.3 seconds and sets IsReady when that tween ends.
 * Hide shrinks the panel, re-enables box colliders in its children and deactivates it. Static
 * events fire on every open and close, and instance events fire on this panel's show and hide.
 */
using UnityEngine;
using manager;

public class SemiDialog : MonoBehaviour
{


    /// <summary>
    /// Shared by every subclass; Hide sets it back to null.
    /// </summary>
    protected static SemiDialog curOpenedDialog;

    public bool stationaryDialog
    {
        get;
        set;
    }

    public bool stayAfterDialog
    {
        get;
        set;
    }

    [HideInInspector]
    public Dialog dialogToShow;

    public delegate void DialogAction();

    public static event DialogAction onDialogOpened;
    public static event DialogAction onDialogClosed;


    public event DialogAction onShow;
    public event DialogAction onHide;
    public AudioSource clickSoundSource;

    public bool IsOpen
    {
        get;
        set;
    }

    public bool IsReady
    {
        get;
        set;
    }

    public static SemiDialog GetCurDialog()
    {
        return curOpenedDialog;
    }

    void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Show(bool isStationary)
    {

        if (curOpenedDialog != null && curOpenedDialog != this)
        {
            if(curOpenedDialog.stationaryDialog)
            {
                return;
            }
            curOpenedDialog.Hide();
        }
        IsReady = false;
        // The panel starts at 0.001 scale with zero depth, so TweenDialog grows it from almost
        // nothing.
        gameObject.transform.localScale = new Vector3(0.001f, 0.001f, 0);
        // A panel shown again while already open is hidden first, which also fires its close
        // events, and then reopens.
        if (IsOpen)
        {
            Hide();
        }
        if (onDialogOpened != null)
        {
            onDialogOpened();
        }
        IsOpen = true;
        curOpenedDialog = this;
        stationaryDialog = isStationary;
        gameObject.SetActive(IsOpen);
        if (onShow != null)
        {
            onShow();
        }

        if (GameScene.instance != null && IsOpen)
        {
            if (GameScene.instance.isExpPopupOpened)
            {
                GameScene.instance.CloseExpPopup();
            }
        }
        TweenDialog();
        // The analytics name is taken from the parent's name, so the panel needs a parent
        // transform.
        AnalyticsManager.instance.LogEventForDialog(transform.parent.name, "open");
    }

    public virtual void TweenDialog()
    {
        // When the scale tween ends, iTween calls OnTweenComplete by name on this GameObject.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.3f, "oncomplete", "OnTweenComplete"));   
    }

    public virtual void OnTweenComplete()
    {
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        IsReady = true;
    }

    /// <summary>
    /// By default the touch is reported as not handled; subclasses can override this.
    /// </summary>
    public virtual bool CheckTouch(Vector2 touchPosition, RaycastHit[] worldHits, RaycastHit[] uiHits)
    {
        return false;
    }

    public virtual void Hide()
    {
        if (IsOpen)
        {
            curOpenedDialog = null;
            gameObject.transform.localScale = new Vector3(0.001f, 0.001f, 0);
            // Colliders are re-enabled while the object is still active, because
            // GetComponentsInChildren with no argument skips inactive children.
            EnableColliders();
            IsOpen = false;
            stationaryDialog = false;
            AnalyticsManager.instance.LogEventForDialog(transform.parent.name, "hide");
            if (onDialogClosed != null)
            {
                // onDialogClosed fires while the panel is still active; onHide fires after it has
                // been deactivated.
                onDialogClosed();
            }
            gameObject.SetActive(IsOpen);
            if (onHide != null)
            {
                onHide();
            }
        }
    }

    void EnableColliders()
    {
        BoxCollider2D[] cls = gameObject.GetComponentsInChildren<BoxCollider2D>();

        for (int i = 0; i < cls.Length; i++)
        {
            cls[i].enabled = true;
        }

        BoxCollider[] cls2 = gameObject.GetComponentsInChildren<BoxCollider>();

        for (int i = 0; i < cls2.Length; i++)
        {
            cls2[i].enabled = true;
        }
    }
}
