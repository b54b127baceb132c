/*
 * Fills a fixed help screen with localized strings when shown: the main title and five
 * title/description pairs, titles upper-cased, plus a close button that hides it.
 */
using UnityEngine;
using System;
using manager;

public class HelpDialog : Dialog {

    public UIButton closeBtn;
    public UILabel helpTitle;
    public UILabel helpDesc;

    public UILabel helpTitle1;
    public UILabel helpDesc1;

    public UILabel helpTitle2;
    public UILabel helpDesc2;

    public UILabel helpTitle3;
    public UILabel helpDesc3;

    public UILabel helpTitle4;
    public UILabel helpDesc4;

    public UILabel helpTitle5;
    public UILabel helpDesc5;


    public override void Show()
    {
        base.Show();

        // Adds a new handler on every Show.
        EventDelegate.Add(closeBtn.onClick, () => {
            Hide();
        });

        helpTitle.text = StringsConstants.HELP.ToUpper();

        helpTitle1.text = StringsConstants.HELP_TITLE1.ToUpper();
        helpDesc1.text = StringsConstants.HELP_DESC1;

        helpTitle2.text = StringsConstants.HELP_TITLE2.ToUpper();
        helpDesc2.text = StringsConstants.HELP_DESC2;

        helpTitle3.text = StringsConstants.HELP_TITLE3.ToUpper();
        helpDesc3.text = StringsConstants.HELP_DESC3;

        helpTitle4.text = StringsConstants.HELP_TITLE4.ToUpper();
        helpDesc4.text = StringsConstants.HELP_DESC4;

        helpTitle5.text = StringsConstants.HELP_TITLE5.ToUpper();
        helpDesc5.text = StringsConstants.HELP_DESC5;


    }

    /// <summary>
    /// Uses force-show mode, unlike the queued and sub-dialog modes of the other dialogs.
    /// </summary>
    public override void InitDialogMode()
    {
        dialogModes.Add(MODE_TYPE_FORCE_SHOW);
    }

}
