/*
 * Keeps track of the dirt objects spawned in a dirty cage and handles the reward flow once enough
 * of them are cleaned. Init spawns DIRT_COUNT random trash prefabs when the saved cage data is
 * marked dirty. Each RemoveDirt call destroys one object, and when at most 40 percent are left the
 * cage counts as clean: the flag is cleared, the server and the goal system are notified, and
 * rewards are given. The rewards differ for the player's own cage and a friend's cage, where
 * CountHelpedFriend records the help.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace manager
{
    public class CleanManager
    {
        /// <summary>
        /// Lazily created singleton; ClearInstance drops it so the next GetInstance builds a fresh
        /// one.
        /// </summary>
        private static CleanManager instance;
        /// <summary>
        /// Taken from GameScene.instance at construction, so the manager has to be created after
        /// the scene instance exists.
        /// </summary>
        private GameScene gameScene;

        /// <summary>
        /// Fraction of DIRT_COUNT at or below which the cage counts as clean: 0.4 × 5 = 2 remaining
        /// objects.
        /// </summary>
        private readonly float CLEANING_PROCRNT = 0.4f;

        private int DIRT_COUNT = 5;

        private CleanManager()
        {
            gameScene = GameScene.instance;
            dirts = new List<GameObject>();
        }

        public IList<GameObject> dirts { get; set; }

        public static CleanManager GetInstance()
        {
            if (CleanManager.instance == null)
            {
                CleanManager.instance = new CleanManager();
            }
            return CleanManager.instance;
        }

        public static void ClearInstance()
        {
            instance = null;
        }

        public void Init()
        {
            if (DataManager.GetInstanse().userData.cageData.isDirty)
            {
                AddDirts();
            }
        }

        public void AddDirts()
        {
            GameObject dirtObject;
            DirtItem dirtItem;

            List<UnityEngine.Object> dirtGameObjects = AssetBundleManager.GetInstance().loadedObjectTrahes["trashtrash"];
            for (int i = 0; i < DIRT_COUNT; i++)
            {
                // The integer Range excludes its upper bound, so the index runs from 1 to Count -
                // 1.
                int j = UnityEngine.Random.Range(1, dirtGameObjects.Count);

                dirtObject = (GameObject)MonoBehaviour.Instantiate(dirtGameObjects[j]);

                dirtItem = dirtObject.AddComponent<DirtItem>();
                dirtItem.gameObject.name = "Dirt" + j;
                dirtItem.transform.position = util.Util.GetRandomPosition();

                dirtItem.Init();

                dirts.Add(dirtObject);
            }
        }

        public void RemoveDirt(GameObject dirt)
        {
            dirts.Remove(dirt);

            data.UserData user = DataManager.GetInstanse().userData;
            GameObject.DestroyImmediate(dirt);
            // The isDirty check means this block runs once per dirty cage; later removals only
            // destroy their object.
            if (dirts.Count <= CLEANING_PROCRNT * DIRT_COUNT && user.cageData.isDirty)
            {
                // Clear only empties the tracking list; the remaining objects are not destroyed
                // here.
                dirts.Clear();

                user.cageData.isDirty = false;
                GoalManager.getInstance().HandleGoal(16);

                HttpClientManager.RequestObject ro = new HttpClientManager.RequestObject();
                HttpClientManager.getInstance().cleanCage(DataManager.GetInstanse().GetUserCurCage().userCageId, ro);

                List<RewardData> rewards;
                if (util.Global.currentViewMode == util.Global.ViewMode.viewModeFriend)
                {
                    rewards = RewardManager.GetInstance().RecalculateFriendCageCleanRewards(DataManager.GetInstanse().userData.configData.cleanCageFriendReward);

                    // The friend reward is given only while the helped-friends list is within the
                    // configured limit and no help cooldown is left.
                    if (user.userHelpedFriendIds.Count <= user.configData.cleanCageFriendRewardLimit && user.remainigTimeForHelp == 0)
                    {
                        // CountHelpedFriend updates the list and cooldown only when the server
                        // answers, so the reward here is given before those values change.
                        CountHelpedFriend();
                        DialogManager.GetInstance().ShowAllCleanDialog();
                        RewardManager.GetInstance().GiveTrueReward(rewards, "");
                    }
                }
                else
                {
                    rewards = RewardManager.GetInstance().RecalculateCageCleanRewards(DataManager.GetInstanse().userData.configData.cleanCageReward);

                    DialogManager.GetInstance().ShowAllCleanDialog();
                    RewardManager.GetInstance().GiveTrueReward(rewards, "");
                }
            }
        }

        /// <summary>
        /// Records help only in friend view and never for the user's own id. The server response is
        /// handled on the main thread, where it sets the remaining cooldown if one is present and
        /// adds the friend's id.
        /// </summary>
        public void CountHelpedFriend()
        {
            data.UserData user = DataManager.GetInstanse().userData;
            if (util.Global.currentViewMode == util.Global.ViewMode.viewModeFriend)
            {
                string friendId = HttpClientManager.getInstance().cageOwnerId;
                if (friendId != user.id)
                {

                    HttpClientManager.RequestObject ro = new HttpClientManager.RequestObject();
                    ro.onSuccess += delegate (object response)
                    {
                        gameScene.RunOnMainThread(delegate ()
                        {
                            IDictionary fCages = (IDictionary)response;
                            if (fCages.Contains("remaining_time"))
                            {
                                user.remainigTimeForHelp = util.Util.OptInt(fCages, "remaining_time");
                            }
                            user.userHelpedFriendIds.Add(friendId);
                        });
                    };
                    HttpClientManager.getInstance().AddHelpedFriend(friendId, ro);
                }
            }
        }

        /// <summary>
        /// Destroys every tracked dirt object and empties the list.
        /// </summary>
        public void ClearDirts()
        {
            for (int i = 0; i < dirts.Count; i++)
            {
                MonoBehaviour.Destroy(dirts[i]);
            }
            dirts.Clear();
        }

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
