/*
 * Renames one pet. InitDialog must be called with the pet's GameObject before Show, because Show
 * reads the current name from the DogAI component that InitDialog stores. Rename sends the typed
 * name along with the pet's userBirdId. On success, the name is written into dogData on the main
 * thread, the bird list dialog is told about the change, and the dialog closes. No loading screen
 * is shown on this path.
 */
using UnityEngine;
using util;
using data;
using manager;

public class RenameBird : Dialog {
    public UIInput input;
    string birdname;

    public UILabel title;
    public UILabel renameTxt;
    public UILabel cancelTxt;

    public RenameBird() {
    }

    public DogAI birdAI {
        get;
        set;
    }

    // Use this for initialization
    void Start() {
        gameScene = GameScene.instance;
    }

    public void InitDialog(GameObject birdObject) {
        birdAI = birdObject.GetComponent<DogAI>();
    }

    public override void Show() {
        base.Show();
        // Prefills the input with the existing name, so submitting without edits sends the same
        // name again.
        input.value = birdAI.dogData.name;

        title.text = StringsConstants.CHANGE_PET_NAME;
        renameTxt.text = StringsConstants.RENAME;
        cancelTxt.text = StringsConstants.cancel;
    }

    public override void InitDialogMode() {
        dialogModes.Add(Dialog.MODE_TYPE_FORCE_SHOW);
    }

    public void Rename() {
        if (input.value != string.Empty) {
            birdname = input.value;
            HttpClientManager.RequestObject requestData = new HttpClientManager.RequestObject();
            requestData.onSuccess += HandleSetBirdName;
            HttpClientManager.getInstance().SetBirdName(
               birdAI.dogData.userBirdId, birdname, requestData);
        } else {
            util.Util.ShowToastMassage(StringsConstants.NAME_EMPTY_HINT, Color.white, UtilConstants.TOAST_TIME);
        }
    }

    void HandleSetBirdName(object jsonObject) {
        // The response body is dropped, and GlobalScene.Runnable wraps the parameterless
        // SetBirdNameSuccess directly.
        gameScene.RunOnMainThread(
             new GlobalScene.Runnable(SetBirdNameSuccess)
       );
    }

    public void SetBirdNameSuccess() {
        birdAI.dogData.name = birdname;
        gameScene.birdListDialog.BirdRename(birdAI);
        Hide();
    }

    public void Cancel() {
        Hide();
    }
}
