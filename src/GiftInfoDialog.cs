/*
 * A sub-dialog whose Init fills the info label with the gift-left text; Show only defers to the
 * base dialog.
 */
using UnityEngine;
using manager;

public class GiftInfoDialog : Dialog {
    public UILabel infoText;

    void Start () {

    }

    public void Show() {
        base.Show();
    }

    public void Init () {
        infoText.text = StringsConstants.GIFT_LEFT_TEXT;
    }

    public override void InitDialogMode()
    {
        dialogModes.Add(Dialog.MODE_TYPE_SUB_DIALOG);
    }

    void Update () {
	
	}
}
