/*
 * Runs the settings panel: music, sound and notification toggles, tutorial and help buttons, and
 * Facebook and Google sign-in controls. Start sets the sign-in labels and the login hint once.
 * Show wires the buttons and refreshes every toggle from PreferenceManager. Each toggle handler
 * flips the stored preference and then rewrites its label and toggle state. The login hint appears
 * only while Facebook is logged out: red with LOGIN_PROGRESS beside the sign-in button, or green
 * with GAME_SAVED beside the sign-out button.
 */
using manager;
using UnityEngine;

public class SettingsDialog : Dialog
{
    public UIToggle musicToggle;
    public UIToggle soundToggle;
    public UIButton tutorialBtn;
    public UIButton helpBtn;
    public UIButton closeBtn;

    public UILabel musicLabel;
    public UILabel soundLabel;
    public UILabel qualityLabel;
    public UILabel title;
    public UILabel okLabel;
    public UILabel helpLabel;
    public UILabel tutorialLabel;

    public UIToggle notificationToggle;
    public UIToggle qualityToggle;

    public UILabel notificationLbl;

    public UIButton qualityBtn;

    public GameObject gplusSignInBtn;
    public GameObject gplusSignOutBtn;

    public UILabel facebookBtnLabel;
    public UILabel facebookSignOutBtnLabel;

    public UILabel googleBtnLabel;
    public UILabel googleBtnSignOutLabel;
    public UILabel loginTxt;

    /// <summary>
    /// Hint colors: ChangeToSignInBtn uses redColor and ChangeToSignOutBtn uses greenColor.
    /// </summary>
    public Color redColor;
    public Color greenColor;
    void Start()
    {
        gameScene = GameScene.instance;


        // The Google sign-in button is hidden when the config version equals the Amazon one.
        if (util.UtilConstants.CONFIG_VERSION.Equals(util.UtilConstants.AMAZON_CONFIG_VERSION))
        {
            gplusSignInBtn.SetActive(false);
        }

        // The login hint shows only when Facebook is logged out and the Google connect dialog has
        // not been viewed; unlike ChangeToSignInBtn, this leaves the hint's color as set in the
        // scene.
        if (!Facebook.Unity.FB.IsLoggedIn && !PreferenceManager.getInstance().IsGooglePlusConnectDialogViewed())
        {
            loginTxt.gameObject.SetActive(true);
            loginTxt.text = StringsConstants.LOGIN_PROGRESS;
        }
        else
        {
            loginTxt.gameObject.SetActive(false);
        }

        facebookSignOutBtnLabel.text = StringsConstants.SIGN_OUT;
        facebookBtnLabel.text = StringsConstants.FACEBOOK_SIGN_IN;
        googleBtnLabel.text = StringsConstants.GOOGLE_SIGN_IN;
        googleBtnSignOutLabel.text = StringsConstants.GOOGLE_SIGN_OUT;
    }

    public void ChangeToSignInBtn()
    {
        // Shows the sign-in button; the hint turns red with LOGIN_PROGRESS only while Facebook is
        // logged out, and is otherwise left untouched.
        gplusSignOutBtn.SetActive(false);
        gplusSignInBtn.SetActive(true);
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            loginTxt.gameObject.SetActive(true);
            loginTxt.text = StringsConstants.LOGIN_PROGRESS;
            loginTxt.color = redColor;
        }
    }

    public void ChangeToSignOutBtn()
    {
        // Shows the sign-out button; while Facebook is logged out, the hint turns green with
        // GAME_SAVED.
        gplusSignInBtn.SetActive(false);
        gplusSignOutBtn.SetActive(true);
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            loginTxt.gameObject.SetActive(true);
            loginTxt.text = StringsConstants.GAME_SAVED;
            loginTxt.color = greenColor;
        }
    }

    public void FBLogIn()
    {
        FacebookManager.GetInstance().FacebookLogin();
    }

    public void FBLogOut()
    {
        FacebookManager.GetInstance().LogOut();
    }

    public void GPlusSignIn()
    {
        gameScene.GoogleAuthenticate();
    }

    public void GPlusSignOut()
    {
        gameScene.GooglePlusSignOut();
    }

    public override void Show()
    {
        base.Show();
        // Set here as well as in Start, so the handlers below have a scene reference whichever of
        // the two runs first.
        gameScene = GameScene.instance;

        // Handlers are added on every Show; EventDelegate.Add skips one already listed, so one
        // click runs each once.
        EventDelegate.Add(tutorialBtn.onClick,
                          () =>
                          {
                              ShowTutorialDialog();
                          }
                         );

        EventDelegate.Add(helpBtn.onClick,
                          () =>
                          {
                              ShowHelpDialog();
                          }
                         );

        EventDelegate.Add(musicToggle.GetComponent<UIButton>().onClick,
                          () =>
                          {
                              ToggleMusic();
                          }
                         );

        EventDelegate.Add(soundToggle.GetComponent<UIButton>().onClick,
                          () =>
                          {
                              ToggleSound();
                          }
                         );

        EventDelegate.Add(notificationToggle.GetComponent<UIButton>().onClick,
                          () =>
                          {
                              ToggleNotification();
                          }
                         );

        EventDelegate.Add(closeBtn.onClick,
                          () =>
                          {
                              Hide();
                          }
                         );

        // Labels and toggles are read from PreferenceManager on every open, so a change made
        // elsewhere shows the next time the panel opens.
        SetMusicToggleText();
        SetSoundToggleText();
        SetNotificationToggleText();

        title.text = StringsConstants.SETTINGS;
        tutorialLabel.text = StringsConstants.TUTORIAL;
        helpLabel.text = StringsConstants.HELP;
        okLabel.text = StringsConstants.ok;
    }

    public void ShowTutorialDialog()
    {
        // The settings panel hides before the tutorial dialog is shown, with false passed to its
        // Show.
        Hide();
        gameScene.tutorialDialogScript.Show(false);
    }

    public void ShowHelpDialog()
    {
        // The cache is cleared before the panel hides and the help dialog opens.
        util.Util.CleanCache();
        Hide();
        DialogManager.GetInstance().ShowHelpDialog();
    }

    public void ToggleMusic()
    {
        // PreferenceManager is given the scene's music source and the current dialog music; the
        // label is then refreshed from the stored value.
        PreferenceManager.getInstance().ToggleMusic(gameScene.musicSource, SoundManager.getInstance().currentDialogMusic);
        SetMusicToggleText();
    }

    public void ToggleSound()
    {
        PreferenceManager.getInstance().ToggleSound();
        SetSoundToggleText();
    }

    public void ToggleNotification()
    {
        // Inverts the stored flag: enabled becomes disabled, and disabled becomes enabled.
        if (PreferenceManager.getInstance().IsNotificationsEnabled())
        {
            PreferenceManager.getInstance().SetNotificationsEnabled(false);
        }
        else
        {
            PreferenceManager.getInstance().SetNotificationsEnabled(true);
        }
        SetNotificationToggleText();
    }


    public void SetMusicToggleText()
    {
        // The toggle runs opposite to the setting: a stored music value of 0 shows OFF with the
        // toggle checked, and any other value shows ON with it unchecked.
        if (PreferenceManager.getInstance().GetMusic() == 0)
        {
            musicLabel.text = StringsConstants.OFF;
            musicToggle.value = true;
        }
        else
        {
            musicLabel.text = StringsConstants.ON;
            musicToggle.value = false;
        }
    }

    public void SetSoundToggleText()
    {
        // Same mapping for sound: a stored 0 gives OFF with the toggle checked.
        if (PreferenceManager.getInstance().GetSound() == 0)
        {
            soundLabel.text = StringsConstants.OFF;
            soundToggle.value = true;
        }
        else
        {
            soundLabel.text = StringsConstants.ON;
            soundToggle.value = false;
        }
    }

    public void SetNotificationToggleText()
    {
        // Disabled notifications give OFF with the toggle checked; enabled gives ON with it
        // unchecked.
        if (!PreferenceManager.getInstance().IsNotificationsEnabled())
        {
            notificationLbl.text = StringsConstants.OFF;
            notificationToggle.value = true;
        }
        else
        {
            notificationLbl.text = StringsConstants.ON;
            notificationToggle.value = false;
        }
    }

    public override void InitDialogMode()
    {
        // Adds MODE_TYPE_FORCE_SHOW to this dialog's modes; the inherited Dialog code acts on that
        // list.
        dialogModes.Add(MODE_TYPE_FORCE_SHOW);
    }
}
