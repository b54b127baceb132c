/*
 * Loading overlay: Init sets its label text, and onLoadingHide fires the onHide listeners once.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    public bool isOpen;
    private bool isInputsDisabled = true;

    public event Dialog.DialogAction onHide;

    public UILabel loadingLabel { get; set; }

    /// <summary>
    /// dismiss
    /// </summary>
    public void onLoadingHide()
    {
        if (onHide != null)
        {
            onHide();
            // Clearing drops every subscriber, so repeated calls stay silent until new listeners
            // are added.
            onHide = null;
        }
    }

    public void Init()
    {
        loadingLabel.text = StringsConstants.LOADING;
    }

    /// <summary>
    /// On tap screen ans button
    /// </summary>
    private void OnTouchDown()
    {
    }
}
