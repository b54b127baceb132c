/*
 * MonoBehaviour singleton that lets the player send one random gift per friend, up to a limit per
 * gifting phase. The limits are read from config in Awake. A successful send adds the receiver to
 * giftBlockedFriends and refreshes the count shown in the friends tab. A one-second Timer counts
 * remainingTime down, and when it runs out the blocked list is cleared and a new phase starts from
 * limitTimer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using util;

namespace manager
{
    public class GiftGameObject : MonoBehaviour
    {
        /// <summary>
        /// Set to the first awakened component; later ones are destroyed in Awake.
        /// </summary>
        public static GiftGameObject instance;

        /// <summary>
        /// Created once in InitGiftTimer and reused afterwards.
        /// </summary>
        public Timer giftTimer { get; set; }
        /// <summary>
        /// Seconds left in the current gifting phase.
        /// </summary>
        public int remainingTime { get; set; }
        /// <summary>
        /// Maximum number of friends that can be gifted in one phase.
        /// </summary>
        public int limitCount { get; set; }
        /// <summary>
        /// Length of a new phase, written to userData when a phase ends.
        /// </summary>
        public int limitTimer { get; set; }

        // Update is called once per frame
        void Update()
        {

        }

        private void Awake()
        {
            // Read on waking, before the scene's Start asks for the limits (InitGiftLimits).
            limitCount = DataManager.GetInstanse().userData.configData.sentGiftsLimit;
            limitTimer = DataManager.GetInstanse().userData.configData.sentGiftsTimer;
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // Destroy(this) removes only this component, not its GameObject.
                Destroy(this);
            }
        }

        public static void ClearInstance()
        {
            instance = null;
        }

        public void SetGiftDialog()
        {
            DialogManager.GetInstance().ShowGiftDialog(DataManager.GetInstanse().userData.giftsList);
        }

        /// <summary>
        /// Refused when gifts are disabled, the limit is reached or this friend was already gifted
        /// in this phase; the toast shows remainingTime converted to text.
        /// </summary>
        public void SendGiftToFriend(int friendId)
        {
            if (DataManager.GetInstanse().userData.configData.enableGifts && this.CheckGiftLimit(friendId))
            {
                List<RewardData> rewardData = GetRandomGiftType();
                DialogManager.GetInstance().ShowLoadingScreen();
                HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
                requestObject.onSuccess += this.OnSuccess;
                HttpClientManager.getInstance().AddGiftForFriend(friendId.ToString(), rewardData, requestObject);
            }
            else
            {
                util.Util.ShowToastMassage(StringsConstants.cantPutGift + Util.convertTimeInSecondsToString(remainingTime), Color.white, UtilConstants.TOAST_TIME);
            }
        }

        public void OnSuccess(object jsonObject)
        {
            GameScene.instance.RunOnMainThread(() =>
            {
                this.AddGiftForFriendSuccess(jsonObject);
            });
        }

        public void AddGiftForFriendSuccess(object jsonObject)
        {
            System.Collections.IDictionary dict = jsonObject as System.Collections.IDictionary;
            GoalManager.getInstance().HandleGoal(28);
            DialogManager.GetInstance().HideLoadingScreen();
            // Blocks the receiver id from the reply, with 0 as the fallback when it is missing.
            DataManager.GetInstanse().userData.giftBlockedFriends.Add(Util.OptInt(dict, "receiver_id", 0));
            this.InitGiftLimits();
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so the index runs from 0 to Count-1. An
        /// empty reward list makes the indexing throw.
        /// </summary>
        public List<RewardData> GetRandomGiftType()
        {
            List<RewardData> types = DataManager.GetInstanse().userData.configData.giftsRewardList;
            int randomInt = Random.Range(0, types.Count);
            return new List<RewardData>() { types[randomInt] };
        }

        public bool CheckGiftLimit(int friendId)
        {
            // Compares with limitCount by equality, e.g. a limit of 5 with 5 blocked friends
            // returns false.
            if (DataManager.GetInstanse().userData.giftBlockedFriends.Count == limitCount || DataManager.GetInstanse().userData.giftBlockedFriends.Contains(friendId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// remainingTime is reloaded from userData when no timer exists yet or the time has run
        /// out, and the timer starts only if the result is positive.
        /// </summary>
        public void InitGiftLimits()
        {
            GameScene.instance.friendsDialogScript.friendsTabScript.InitGiftLimitCount(limitCount - DataManager.GetInstanse().userData.giftBlockedFriends.Count, limitCount);
            if (giftTimer == null || remainingTime <= 0)
            {
                remainingTime = DataManager.GetInstanse().userData.remainingTimeForGiftingPhase;
            }
            if (remainingTime > 0)
            {
                this.InitGiftTimer();
            }
        }

        public void InitGiftTimer()
        {
            if (giftTimer == null)
            {
                // The handler is subscribed only here, on the single creation, so it is attached
                // once; the timer is handed to the scene through AddUpdateable.
                giftTimer = new Timer(1, true, false);
                giftTimer.completeTimerHandler += GiftTimerCompleteHandler;
                GameScene.instance.AddUpdateable(giftTimer);
            }
            giftTimer.start();
        }

        /// <summary>
        /// Each completion takes one second off while time remains, and shows the countdown only
        /// while every gift is used. Once time reaches 0, the next completion starts a new phase:
        /// limitTimer (e.g. 3600) is stored in userData, the blocked list is cleared, and
        /// InitGiftLimits reloads remainingTime as 3600.
        /// </summary>
        public void GiftTimerCompleteHandler()
        {
            if (remainingTime > 0)
            {
                remainingTime--;
                if (DataManager.GetInstanse().userData.giftBlockedFriends.Count == limitCount)
                {
                    GameScene.instance.friendsDialogScript.friendsTabScript.InitGiftTimerLimit(remainingTime);
                }
                else
                {
                    GameScene.instance.friendsDialogScript.friendsTabScript.ClearGiftTimerLimit();
                }
            }
            else
            {
                DataManager.GetInstanse().userData.remainingTimeForGiftingPhase = limitTimer;

                GameScene.instance.friendsDialogScript.friendsTabScript.ClearGiftTimerLimit();
                DataManager.GetInstanse().userData.giftBlockedFriends.Clear();
                GameScene.instance.friendsDialogScript.friendsTabScript.InitGiftLimitCount(limitCount - DataManager.GetInstanse().userData.giftBlockedFriends.Count, limitCount);
                this.InitGiftLimits();
            }
        }
    }
}
