/*
 * A sub-dialog that shows one fixed info text: `Init` writes it into `infoText`, and `Show` only
 * calls the base `Show`.
 */
using UnityEngine;

public class FriendInfoDialog : Dialog
{
    void Start()
    {

    }

    public void Show()
    {
        base.Show();
    }

    public UILabel infoText;


    public void Init(){
        infoText.text = StringsConstants.FRIENDINFO_TEXT;
    }

    public override void InitDialogMode()
    {
        dialogModes.Add(Dialog.MODE_TYPE_SUB_DIALOG);
    }

    void Update()
    {

    }
}
