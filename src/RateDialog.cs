/*
 * Shows a rating prompt with three choices and reports the player's choice to the server before
 * acting on it. Start fills the labels and wires the buttons: Rate and Don't-ask-again both hide
 * the dialog, show the loading screen and send CheckReviewState with a state value, while Not-now
 * only hides the dialog. The success callbacks run on the main thread through gameScene, clear the
 * loading screen and store the chosen state in userData.appRateState. The rate path then also
 * opens a store page and logs an analytics event. A failed request in either path only removes the
 * loading screen and leaves appRateState unchanged.
 */
using UnityEngine;
using System;
using data;

public class RateDialog : Dialog {
    public UILabel title;
    public UILabel description;
    public UILabel okLabel;
    public UILabel cancelLabel;
    public UILabel neverLabel;

    public UIButton okButton;
    public UIButton cancelButton;
    public UIButton neverButton;

    public RateDialog() { }

    public override void InitDialogMode() {
        dialogModes.Add(Dialog.MODE_TYPE_QUEUE_LAST);
    }

    void Start() {
        // gameScene has to be set here, before any button can fire, because every network callback
        // returns to the main thread through it.
        gameScene = GameScene.instance;
        title.text = "";
        description.text = StringsConstants.RATING_NOTE;
        okLabel.text = StringsConstants.RATE;
        cancelLabel.text = StringsConstants.NOT_NOW;
        neverLabel.text = StringsConstants.DONT_ASK_AGAIN;

        EventDelegate.Add(okButton.onClick, RateApp);
        EventDelegate.Add(cancelButton.onClick, Hide);
        EventDelegate.Add(neverButton.onClick, NeverAsk);
    }

    /// <summary>
    /// The dialog hides before the request starts; onError hides the loading screen if the
    /// request fails.
    /// </summary>
    public void RateApp() {
        Hide();
        manager.DialogManager.GetInstance().ShowLoadingScreen();
        manager.HttpClientManager.RequestObject obj = new manager.HttpClientManager.RequestObject();
        obj.onSuccess += RateComplete;
        obj.onError += error => HideLoadingOnMainThread();
        manager.HttpClientManager.getInstance().CheckReviewState(util.UtilConstants.APP_RATED, obj);
    }

    /// <summary>
    /// The HTTP layer passes in the parsed response, which is ignored. All work is deferred to the
    /// main thread because it touches Unity objects and Application.OpenURL.
    /// </summary>
    public void RateComplete(object jsonObject) {
        gameScene.RunOnMainThread(
            new GlobalScene.Runnable(
                () => {
                    manager.DialogManager.GetInstance().HideLoadingScreen();
                    DataManager.GetInstanse().userData.appRateState = util.UtilConstants.APP_RATED;

                    // Picks the store from the build configuration: when CONFIG_VERSION equals the
                    // Google value, the Play page opens; otherwise the Amazon page opens. The
                    // analytics parameter is the matching config version constant parsed with
                    // Int32.Parse, so that constant must be numeric text.
                    if (util.UtilConstants.CONFIG_VERSION.Equals(util.UtilConstants.GOOGLE_CONFIG_VERSION)) {
                        Application.OpenURL(util.UtilConstants.GOOGLE_PLAY_MARKET_URL);
						AnalyticsManager.instance.LogEventWithOneParameters(
							AnalyticsManager.EVENT_RATE_BUTTON_CLICK, Int32.Parse(util.UtilConstants.GOOGLE_CONFIG_VERSION));
                    } else {
						AnalyticsManager.instance.LogEventWithOneParameters(
							AnalyticsManager.EVENT_RATE_BUTTON_CLICK, Int32.Parse(util.UtilConstants.AMAZON_CONFIG_VERSION));
                        Application.OpenURL(util.UtilConstants.AMAZON_APP_STORE_URL);
                    }
                }
                )
        );
    }

    public void NeverAsk() {
        Hide();
        manager.DialogManager.GetInstance().ShowLoadingScreen();
        manager.HttpClientManager.RequestObject obj = new manager.HttpClientManager.RequestObject();
        obj.onSuccess += NeverAskComplete;
        obj.onError += error => HideLoadingOnMainThread();
        manager.HttpClientManager.getInstance().CheckReviewState(util.UtilConstants.NEVER_SHOW_RATE, obj);
    }

    /// <summary>
    /// This is the error path for both requests. It only hides the loading screen, so appRateState
    /// keeps its previous value.
    /// </summary>
    private void HideLoadingOnMainThread() {
        gameScene.RunOnMainThread(new GlobalScene.Runnable(
            () => {
                manager.DialogManager.GetInstance().HideLoadingScreen();
            })
        );
    }

    /// <summary>
    /// Stores NEVER_SHOW_RATE in userData once the server call succeeds. No store page opens on
    /// this path.
    /// </summary>
    public void NeverAskComplete(object jsonObject) {
        gameScene.RunOnMainThread(new GlobalScene.Runnable(
            () => {
                manager.DialogManager.GetInstance().HideLoadingScreen();
                DataManager.GetInstanse().userData.appRateState = util.UtilConstants.NEVER_SHOW_RATE;
            })
        );
    }
}
