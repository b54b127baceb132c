/*
 * Level-up popup that fills its text from string constants and plays the level-up sound when
 * opened. Show waits behind any dialog that is already open: it subscribes to that dialog's
 * onHide, and OnDialogHide unsubscribes and calls Show again, so the popup appears only once
 * nothing else is open. Closing it at user level 5 also opens the rate dialog.
 */
using UnityEngine;
using manager;

public class LevelUpDialog : Dialog
{
    public UILabel title;
    public UILabel description;
    public UILabel level;

    public UILabel okLabel;
    public UIButton okButton;

    private Dialog openDialog;

    public UILabel levelUpText;
    public UILabel levelUpDesc;

    /// <summary>
    /// The getter always returns the level-up sound name, and any value assigned is discarded.
    /// </summary>
    public override string openDialogSoundName
    {
        get
        {
            return manager.SoundManager.LEVEL_UP_SOUND;
        }
        set
        {

        }
    }

    // Use this for initialization
    void Start()
    {
        gameScene = GameScene.instance;

        if (DataManager.GetInstanse().userData.level >= DataManager.GetInstanse().userData.configData.elixirCraftUnlockLevel)
        {
        }
    }

    public override void InitDialogMode()
    {
        dialogModes.Add(MODE_TYPE_QUEUE_LAST); //Set type of dialog queue last or first
    }
    public void setTitle(string text)
    {
        title.text = text;
    }

    public void setDescription(string text)
    {
        description.text = text;
    }

    public void setLevel(string nextLevel)
    {
        level.text = nextLevel;
    }

    public void setOkLabelText(string text)
    {
        okLabel.text = text;
    }

    public override void Hide()
    {
        base.Hide();

        // This check runs after base.Hide. Any level other than exactly 5 skips the rate dialog.
        if (DataManager.GetInstanse().userData.level == 5)
        {
            manager.DialogManager.GetInstance().ShowRateDialog();
        }
    }

    public override void Show()
    {
        // In tutorial mode the method returns before the open-dialog scan, so the popup is neither
        // shown nor deferred.
        if (InputController.instance.isTutorialMode)
        {
            return;
        }

        foreach (Dialog dialog in InputController.GetInstance().dialogList)
        {
            if (dialog.IsOpen)
            {
                openDialog = dialog;
                break;
            }
        }

        // The first open dialog found becomes the one to wait on, and its hide event re-enters
        // Show through OnDialogHide.
        if (openDialog != null)
        {
            openDialog.onHide += OnDialogHide;
        }
        else
        {
            base.Show();
        }

        // These labels are set even when the popup is only deferred, so they are filled in by the
        // time it appears.
        levelUpText.text = StringsConstants.levelUpTitle;
        levelUpDesc.text = StringsConstants.levelUpDesc;
    }
    

    void OnDialogHide()
    {
        if (openDialog != null)
        {
            openDialog.onHide -= OnDialogHide;
        }

        // Cleared before calling Show so the rescan starts fresh. Show then either waits on
        // another open dialog or displays the popup.
        openDialog = null;

        Show();
    }
}
