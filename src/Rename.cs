/*
 * Lets the player change their display name through a server request. On success, the new name is
 * pushed into user data, the profile label and the friends list. Start caches the profile tab's
 * name label from the friends dialog script, so that script must be reachable through GameScene
 * before this dialog starts. RenameUser sends the typed text, and the reply is moved to the main
 * thread and checked in SetUserNameSuccess. That method closes the dialog only when the returned
 * name differs from the current first name.
 */
using UnityEngine;
using System.Collections;
using manager;
using util;

public class Rename : Dialog {
    string curName;
    UILabel userName;
    public UIInput input;
    bool isClicked = false;

    public UILabel title;
    public UILabel renameTxt;
    public UILabel cancelTxt;

    public Rename() { }

    // Use this for initialization
    void Start() {
        gameScene = GameScene.instance;
        userName = gameScene.friendsDialogScript.profileTabScript.userName;
        input.isSelected = false;
    }

    public override void Show() {
        base.Show();
        // Clears the input every time the dialog opens, so text from an earlier attempt never
        // carries over.
        input.value = string.Empty;

        title.text = StringsConstants.CHANGE_USER_NAME.ToUpper();
        renameTxt.text = StringsConstants.RENAME;
        cancelTxt.text = StringsConstants.cancel;
    }

    public override void InitDialogMode() {
        dialogModes.Add(Dialog.MODE_TYPE_QUEUE_LAST);
    }

    public void RenameUser() {
        // Only an exactly empty string is rejected. Whitespace-only input is sent unchanged.
        if (input.value != string.Empty) {
            // curName keeps the value that was sent, because the success handler writes this
            // value, not the name in the response, into user data and labels.
            curName = input.value;
            DialogManager.GetInstance().ShowLoadingScreen();
            HttpClientManager.RequestObject requestData = new HttpClientManager.RequestObject();
            requestData.onSuccess += HandleSetUserName;
            HttpClientManager.getInstance().RenameUser(curName, requestData);
        } else {
            util.Util.ShowToastMassage(StringsConstants.NAME_EMPTY_HINT, Color.white, UtilConstants.TOAST_TIME);
        }
    }

    void HandleSetUserName(object jsonObject) {
        gameScene.RunOnMainThread(
           new GlobalScene.Runnable(
              () => {
                  SetUserNameSuccess(jsonObject);
              })
       );
    }

    public void SetUserNameSuccess(object obj) {
        string newName = Util.OptString((System.Collections.IDictionary)obj, "name", string.Empty);
        // A returned name equal to the stored first name counts as a failed rename: the loading
        // screen goes away, a failure toast shows and the dialog stays open.
        if (newName.Equals(DataManager.GetInstanse().userData.firstName)) {
            DialogManager.GetInstance().HideLoadingScreen();
            Util.ShowToastMassage(StringsConstants.userRenameFailed, Color.white, UtilConstants.TOAST_TIME);
        } else {
            DialogManager.GetInstance().HideLoadingScreen();
            DataManager.GetInstanse().userData.firstName = curName;
            DataManager.GetInstanse().userData.userFriendData.FirstName = curName;
            userName.text = curName;
            gameScene.friendsDialogScript.friendsTabScript.UserRenamed(curName);
            Util.ShowToastMassage(StringsConstants.userRenameSuccess, Color.white, UtilConstants.TOAST_TIME);
            PreferenceManager.getInstance().SetHasName(true);
            // If the friends dialog is not open at this point, it is shown, so the updated name is
            // visible right away.
            if (!gameScene.friendsDialogScript.IsOpen) {
                DialogManager.GetInstance().ShowFriendsDialog(true, string.Empty);
            }
            Hide();
        }
    }

    public override void Hide() {
        base.Hide();
    }

}
