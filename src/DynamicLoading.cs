/*
 * Holds a loading indicator's open flag, spinner sprite and label, and a one-shot hide event that
 * onLoadingHide fires and then clears.
 */
using DG.Tweening;
using UnityEngine;


public class DynamicLoading : MonoBehaviour {

    public bool isOpen;
    public UISprite animatedCircle;
    public event Dialog.DialogAction onHide;

    private bool isInputsDisabled = true;

    public void onLoadingHide()
    {
        if (onHide != null)
        {
            onHide();
            onHide = null;
        }
    }

    public void Init()
    {
    }

    public UILabel loadingLabel
    {
        get;
        set;
    }

    void OnTouchDown()
    {
    }
}
