/*
 * Renames whichever cage DataManager reports as current, and Show prefills the input with that
 * cage's name. Rename shows the loading screen and sends the new name with the cage's userCageId.
 * An error only hides the loading screen. Success is moved to the main thread, where it hides the
 * loading screen, writes the name into the cage data and the scene's cage label, and closes the
 * dialog.
 */
using UnityEngine;
using util;
using manager;
using data;

public class RenameCage : Dialog {
    private string cageName;
    public UIInput input;

    public UILabel title;
    public UILabel renameTxt;
    public UILabel cancelTxt;

    public RenameCage() { }

    // Use this for initialization
    void Start() {
        gameScene = GameScene.instance;
    }

    public override void Show() {
        base.Show();
        input.value = DataManager.GetInstanse().GetUserCurCage().name;

        title.text = StringsConstants.CHANGE_ROOM_NAME;
        renameTxt.text = StringsConstants.RENAME;
        cancelTxt.text = StringsConstants.cancel;
    }

    public void Rename() {
        if (input.value != string.Empty) {
            // Captured here so the success handler writes the value that was actually sent, not
            // whatever the input holds later.
            cageName = input.value;
            DialogManager.GetInstance().ShowLoadingScreen();
            HttpClientManager.RequestObject requestData = new HttpClientManager.RequestObject();
            requestData.onSuccess += HandleSetCageName;
            // Without this handler, the loading screen would stay up after a failed request. The
            // dialog itself stays open so the player can try again.
            requestData.onError += (string errorMessage) => {
                DialogManager.GetInstance().HideLoadingScreen();
            };

            HttpClientManager.getInstance()
                .SetCageName(
                   DataManager.GetInstanse().GetUserCurCage().userCageId,
                   cageName,
                   requestData);
        } else {
            util.Util.ShowToastMassage(StringsConstants.NAME_EMPTY_HINT, Color.white, UtilConstants.TOAST_TIME);
        }
    }

    void HandleSetCageName(object jsonObject) {
        gameScene.RunOnMainThread(
            new GlobalScene.Runnable(
                () => {
                    SetCageNameSuccess(jsonObject);
                }
            )
        );
    }

    public override void InitDialogMode() {
        dialogModes.Add(Dialog.MODE_TYPE_FORCE_SHOW);
    }

    /// <summary>
    /// Local data is updated from cageName alone, and the response object is not read.
    /// </summary>
    public void SetCageNameSuccess(object obj) {
        DialogManager.GetInstance().HideLoadingScreen();
        DataManager.GetInstanse().GetUserCurCage().name = cageName;
        gameScene.cageNameLabel.text = cageName;
        Hide();
    }

    public void Cancel() {
        Hide();
    }
}
