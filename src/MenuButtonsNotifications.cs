/*
 * Polls every frame for pending gifts or received friend requests. While either exists, it shows
 * the menu's notification badge and punch-scales its exclamation sign. When both are empty, it
 * hides the badge.
 */
using data;
using manager;
using UnityEngine;
using util;

public class MenuButtonsNotifications : MonoBehaviour {
    private UserData userData;
    public UISprite notification;
    public UILabel notificationSign;

    private void Start() {
        userData = DataManager.GetInstanse().userData;
        notificationSign.text = StringsConstants.EXCLAMATION_SIGN;
    }

    private void Update() {
        if (userData.giftsList.Count > 0) {
            notification.gameObject.SetActive(true);
            Util.PunchScaleGO(notificationSign.gameObject);
            return;
        }

        if (FriendsManager.GetInstance().receivedRequestsList.Count > 0) {
            notification.gameObject.SetActive(true);
            Util.PunchScaleGO(notificationSign.gameObject);
            return;
        }

        // This line is reached only when both lists are empty, so the friends dialog's request
        // sign is cleared along with the badge, if that dialog exists.
        notification.gameObject.SetActive(false);
        if (GameScene.instance.friendsDialogScript != null) {
            GameScene.instance.friendsDialogScript.HideRequestNotificationSign();
        }
    }
}
