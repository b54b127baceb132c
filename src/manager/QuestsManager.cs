/*
 * Keeps the player's story and daily quest lists in memory, loads them from the server, and drives
 * starting, timing and claiming each quest. GetUserQuests asks for the lists and Init fills them
 * on the main thread, setting the current chapter, the quest indices, the picked dogs and the
 * point caps. Init then starts a repeating timer. Each tick, CalculateRemainingTime counts the
 * current quests down and marks them completed. The start and claim methods send requests to the
 * server and change local state in their success callbacks. The success percentage from
 * CalculateSuccessProcent is what GiveStoryReward and GiveDailyReward roll against when a quest is
 * claimed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using data;

namespace manager
{
    public class QuestsManager
    {
        /// <summary>
        /// Reward status values: GiveStoryReward and GiveDailyReward store one of them, the claim
        /// methods send it to the server, and the claim callbacks compare against SUCCESS to decide
        /// whether the quest index moves on.
        /// </summary>
        public static string SUCCESS = "success";
        public static string FAILURE = "failure";

        /// <summary>
        /// After Init this is the very list object stored in userAllChapterStoryQuests for
        /// currentChapter, not a copy, so writes through it also change that chapter's dictionary
        /// entry.
        /// </summary>
        public IList<QuestData> userStoryQuests = null;
        public IList<QuestData> userDailyQuests = null;

        /// <summary>
        /// Counted down by one on each timer tick; when a tick brings it from 1 to 0 and no daily
        /// quest is running, the whole quest set is fetched again.
        /// </summary>
        public long dailyQuestRemainingTime;

        public int currentStoryQuestIndex
        {
            get;
            set;
        }

        /// <summary>
        /// -1 means no daily quest is current; Init sets it to -1 before parsing, and
        /// GetDailyQuestData returns null while it stays there.
        /// </summary>
        public int currentDailyQuestIndex
        {
            get;
            set;
        }

        public int currentChapter
        {
            get;
            set;
        }

        /// <summary>
        /// Written by GiveStoryReward just before the claim request is sent, and read in the claim
        /// callback, so it always reflects the last roll.
        /// </summary>
        public string storyRewardStatus
        {
            get;
            set;
        }

        public string dailyRewardStatus
        {
            get;
            set;
        }

        /// <summary>
        /// Story quests keyed by the chapter number parsed from the server's keys; Init rebuilds it
        /// completely on every load.
        /// </summary>
        public Dictionary<int, IList<QuestData>> userAllChapterStoryQuests = new Dictionary<int, IList<QuestData>>();

        public Dictionary<int, int> storyQuestCurrIndex = new Dictionary<int, int>();

        /// <summary>
        /// Lazily created singleton; ClearInstance drops it so the next GetInstance builds a fresh
        /// manager with empty lists.
        /// </summary>
        private static QuestsManager instance;

        public GameScene gameScene
        {
            get;
            set;
        }

        public int storyQuestSuccessProcent
        {
            get;
            set;
        }

        public int dailySuccessProcent
        {
            get;
            set;
        }

        /// <summary>
        /// Dogs picked for the current story quest; Init and the quest dialog fill it, and
        /// DisableDogsForQuest and ResetAllData use it.
        /// </summary>
        public List<BirdData> storySelectedDogs = new List<BirdData>();

        public List<BirdData> dailySelectedDogs = new List<BirdData>();

        /// <summary>
        /// Per-dog cap used by CalculateSuccessProcent when a quest has more than one requirement;
        /// it is questPoint times the config's questDogPointMaxProcent divided by 100 in integer
        /// math.
        /// </summary>
        public int storyQuestDogMaxPoint
        {
            get;
            set;
        }

        public int dailyQuestDogMaxPoint
        {
            get;
            set;
        }

        private QuestsManager()
        {
            // The scene is read only here, so a manager kept across scene changes goes on using
            // the old scene until ClearInstance is called.
            gameScene = GameScene.instance;
            userStoryQuests = new List<QuestData>();
            userDailyQuests = new List<QuestData>();
        }

        public static QuestsManager GetInstance()
        {
            if (instance == null)
            {
                instance = new QuestsManager();
            }

            return instance;
        }

        public static void ClearInstance()
        {
            instance = null;
        }

        private util.Timer questTimer;

        /// <summary>
        /// Each call makes a new request whose success handler is Init, so the lists are rebuilt
        /// from scratch every time.
        /// </summary>
        public void GetUserQuests()
        {
            HttpClientManager.RequestObject requestObj = new HttpClientManager.RequestObject();
            requestObj.onSuccess += Init;
            HttpClientManager.getInstance().getQuests(requestObj);
        }

        public bool IsInitialized;

        /// <summary>
        /// The body runs through RunOnMainThread because it touches scene objects and dialogs. The
        /// order matters: the lists are cleared first, then the daily quests are parsed, then the
        /// story chapters, then userStoryQuests is picked, and the timer is started last.
        /// </summary>
        private void Init(object questsJson)
        {
            gameScene.RunOnMainThread(() =>
            {
                // Clearing userStoryQuests also empties whatever chapter list it pointed at, since
                // it is the same object as that dictionary entry; the dictionary is cleared right
                // after anyway.
                userStoryQuests.Clear();
                userDailyQuests.Clear();
                userAllChapterStoryQuests.Clear();

                currentDailyQuestIndex = -1;

                IDictionary questJsonObj = (IDictionary)questsJson;

                // A missing key yields 0, which skips the notification below and leaves the global
                // daily countdown idle.
                dailyQuestRemainingTime = util.Util.OptLong(questJsonObj, "remaining_time", 0);

                if (dailyQuestRemainingTime > 0)
                {
                    NotificationManager.instance.SendScheduleNotification((int)dailyQuestRemainingTime, string.Empty, StringsConstants.DAILY_QUEST_REMAINING_TIME_COMPLETED_NOTIFICCATION, NotificationManager.DAILY_QUEST_REMAINING_TIME_COMPLETED_NOTIFICCATION);
                }

                // The cast expects "daily" to be a JSON array; another shape throws here and the
                // rest of Init does not run.
                IList<object> dailyQuests = (List<object>)((IDictionary)questJsonObj["user_quests"])["daily"];

                for (int i = 0; i < dailyQuests.Count; i++)
                {
                    QuestData questDt = new QuestData((IDictionary)dailyQuests[i]);
                    this.userDailyQuests.Add(questDt);
                    // If several entries are marked current, the last one wins for the index and
                    // the percentage, but the dogs of every marked entry are added to
                    // dailySelectedDogs.
                    if (questDt.isCurrentQuest == true)
                    {
                        currentDailyQuestIndex = this.userDailyQuests.Count - 1;
                        dailySuccessProcent = questDt.successProcent;
                        for (int j = 0; j < questDt.questDog.Count; j++)
                        {
                            dailySelectedDogs.Add(DataManager.GetInstanse().GetDogDataByUserBirdIdFromAllList(questDt.questDog[j].userBirdId.ToString()));
                        }

                        // GetDailyQuestData reads the index just set. Example: questPoint 155 and
                        // a config value of 33 give 155*33 = 5115, then 5115/100 = 51 after
                        // integer division.
                        dailyQuestDogMaxPoint = GetDailyQuestData().questPoint * DataManager.GetInstanse().userData.configData.questDogPointMaxProcent / 100;
                    }
                }

                IDictionary userStory = (IDictionary)((IDictionary)questJsonObj["user_quests"])["story"];
                IList<object> userQuests = null;
                IList<QuestData> myQuests = null;

                // Each entry is one chapter: its key is parsed as an int and its value is the
                // array of that chapter's quests.
                foreach (DictionaryEntry entry in userStory)
                {
                    userQuests = (List<object>)entry.Value;
                    myQuests = new List<QuestData>();

                    for (int i = 0; i < userQuests.Count; i++)
                    {
                        QuestData questDt = new QuestData((IDictionary)userQuests[i]);
                        questDt.chapterId = int.Parse(entry.Key.ToString());
                        myQuests.Add(questDt);
                        if (questDt.isCurrentQuest == true)
                        {
                            // The index is the quest's position inside its own chapter list, and
                            // that list becomes userStoryQuests below.
                            currentStoryQuestIndex = myQuests.Count - 1;
                            currentChapter = int.Parse(entry.Key.ToString());

                            if (questDt.TimeRemaining > 0)
                            {
                                NotificationManager.instance.SendScheduleNotification((int)questDt.TimeRemaining, string.Empty, string.Format(StringsConstants.STORY_QUEST_COMPLETED_NOTIFICCATION, questDt.Title), NotificationManager.STORY_QUEST_COMPLETED_NOTIFICCATION);
                            }

                            for (int j = 0; j < questDt.questDog.Count; j++)
                            {
                                storySelectedDogs.Add(DataManager.GetInstanse().GetDogDataByUserBirdIdFromAllList(questDt.questDog[j].userBirdId.ToString()));
                            }

                            storyQuestSuccessProcent = questDt.successProcent;
                            storyQuestDogMaxPoint = questDt.questPoint * DataManager.GetInstanse().userData.configData.questDogPointMaxProcent / 100;
                        }
                    }

                    // Add throws if two keys parse to the same chapter number.
                    userAllChapterStoryQuests.Add(int.Parse(entry.Key.ToString()), myQuests);
                }

                // If no chapter holds a current quest, currentChapter keeps its earlier value; if
                // that chapter is missing, userStoryQuests stays the emptied list.
                if (userAllChapterStoryQuests.ContainsKey(currentChapter) == true)
                {
                    userStoryQuests = userAllChapterStoryQuests[currentChapter];
                }

                IsInitialized = true;
                // AddTimer creates the timer only once, so reloading the quests does not stack up
                // extra timers.
                AddTimer();
            });
        }

        /// <summary>
        /// The timer is built once and registered with the scene as an updateable. Its completion
        /// handler is CalculateRemainingTime, so all countdowns in this class advance by one each
        /// time that handler runs.
        /// </summary>
        public void AddTimer()
        {
            if (questTimer == null)
            {
                questTimer = new util.Timer(1.0f, true, true);

                questTimer.completeTimerHandler += CalculateRemainingTime;

                gameScene.AddUpdateable(questTimer);
            }
        }

        /// <summary>
        /// Only quests flagged isCurrentQuest are counted down. A story quest whose time reaches 0
        /// while started is marked completed once and raises QUEST_COMPLETE. A daily quest is only
        /// marked completed and raises no event. The guard isQuestCompleted == false keeps the
        /// event from firing on later ticks.
        /// </summary>
        private void CalculateRemainingTime()
        {
            for (int i = 0; i < userStoryQuests.Count; i++)
            {
                if (userStoryQuests[i].isCurrentQuest == true)
                {
                    if (userStoryQuests[i].TimeRemaining > 0)
                    {
                        userStoryQuests[i].TimeRemaining--;

                        // The labels are refreshed only while the dialog is open; the counters
                        // themselves keep running either way.
                        if (gameScene.questStoryDialog.IsOpen == true)
                        {
                            gameScene.questStoryDialog.SetTimerLabel(userStoryQuests[i].TimeRemaining);
                        }
                    }
                    else
                    {
                        if (userStoryQuests[i].isQuestStarted == true && userStoryQuests[i].isQuestCompleted == false)
                        {
                            userStoryQuests[i].isQuestCompleted = true;
                            EventManager.TriggerEvent(TutorialManager.QUEST_COMPLETE);
                        }
                    }
                }
            }

            for (int i = 0; i < userDailyQuests.Count; i++)
            {
                if (userDailyQuests[i].isCurrentQuest == true)
                {
                    if (userDailyQuests[i].TimeRemaining > 0)
                    {
                        userDailyQuests[i].TimeRemaining--;

                        if (gameScene.questStoryDialog.IsOpen == true)
                        {
                            gameScene.questStoryDialog.SetDailyTimerLabel(userDailyQuests[i].TimeRemaining);
                        }
                    }
                    else
                    {
                        if (userDailyQuests[i].isQuestStarted == true && userDailyQuests[i].isQuestCompleted == false)
                        {
                            userDailyQuests[i].isQuestCompleted = true;
                        }
                    }
                }
            }

            if (dailyQuestRemainingTime > 0)
            {
                dailyQuestRemainingTime--;
                // Unlike the per-quest labels, this refresh is not guarded by the dialog's IsOpen.
                gameScene.questStoryDialog.SetDailyQuestRemaningTimer();

                if (dailyQuestRemainingTime == 0)
                {
                    QuestData dailyData = GetDailyQuestData();

                    // The quests are fetched again only if no daily quest is current, or the
                    // current one has not been started or finished, so a running daily quest is
                    // never swapped out mid-run.
                    if (dailyData == null || (dailyData.isQuestStarted == false && dailyData.isQuestCompleted == false))
                    {
                        GetUserQuests();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the next quest in the current chapter, or else the first quest of the next
        /// chapter, or null. Example: with 5 quests and index 4, 5 is not less than 5, so it falls
        /// back to entry [0] of currentChapter + 1.
        /// </summary>
        public QuestData GetNextStoryQuestData()
        {
            QuestData storyQuestData = null;

            if (currentStoryQuestIndex + 1 < userStoryQuests.Count)
            {
                storyQuestData = userStoryQuests[currentStoryQuestIndex + 1];
            }
            else
            {
                if (userAllChapterStoryQuests.ContainsKey(currentChapter + 1) == true)
                {
                    storyQuestData = userAllChapterStoryQuests[currentChapter + 1][0];
                }
            }

            return storyQuestData;
        }

        /// <summary>
        /// The reward is rolled locally before the request, and that roll's status is what gets
        /// sent. Analytics and the request both read userStoryQuests[currentStoryQuestIndex] while
        /// it is still the quest being claimed, because the callback only moves the index after the
        /// reply.
        /// </summary>
        public void ClaimStoryQuest()
        {
            DialogManager.GetInstance().ShowLoadingScreen();

            List<RewardData> rewards = GiveStoryReward(userStoryQuests[currentStoryQuestIndex]);

            HttpClientManager.RequestObject requestObj = new HttpClientManager.RequestObject();
            requestObj.onSuccess += (jsonObject) =>
            {
                gameScene.RunOnMainThread(() =>
                {
                    IDictionary responseObj = (IDictionary)jsonObject;

                    QuestData currentData = GetStoryQuestData();

                    GameObject dog = null;

                    // Each dog on the quest is released: if its scene object exists it is
                    // reactivated, otherwise its data is fetched from DataManager's full list.
                    // Either way inQuest is cleared and hunger reset to 0.
                    for (int i = 0; i < currentData.questDog.Count; i++)
                    {
                        dog = gameScene.getBirdById(currentData.questDog[i].userBirdId.ToString());

                        if (dog != null)
                        {
                            dog.SetActive(true);
                            dog.GetComponent<DogAI>().dogData.inQuest = false;
                            dog.GetComponent<DogAI>().dogData.hunger = 0;

                            if (InputController.instance.isTutorialMode == true)
                            {
                                TutorialManager.instance.Invoke("DogRetrunedFromQuestEvent", 2.3f);
                            }
                        }
                        else
                        {
                            data.BirdData tmpDogData = DataManager.GetInstanse().GetDogDataByUserBirdIdFromAllList(currentData.questDog[i].userBirdId.ToString());
                            tmpDogData.inQuest = false;
                            tmpDogData.hunger = 0;
                        }
                    }

                    GoalManager.getInstance().HandleGoal(GoalType.GOAL_COMPLETE_X_QUEST, 0, int.Parse(currentData.QuestRairityID));

                    currentData.isCurrentQuest = false;
                    currentData.isQuestStarted = false;

                    string questCompletedType = string.Empty;

                    // Only a success moves the index forward. After a failure the same slot is
                    // replaced by the server's new_story entry below, so the chapter position
                    // stays put.
                    if (storyRewardStatus.Equals(SUCCESS) == true)
                    {
                        currentStoryQuestIndex++;
                        questCompletedType = StringsConstants.SUCCESS;
                    }
                    else
                    {
                        questCompletedType = StringsConstants.FAILED;
                    }

                    DialogManager.GetInstance().ShowQuestCompleteDialog(currentData, false);
                    RewardManager.GetInstance().GiveTrueReward(rewards, questCompletedType, null);

                    QuestData questData = null;

                    // Example: in a 5-quest chapter, a success at index 2 makes it 3, which is at
                    // most 4, so slot 3 is replaced. A success at index 4 makes it 5, which takes
                    // the chapter-completion branch.
                    if (currentStoryQuestIndex <= userStoryQuests.Count - 1)
                    {
                        questData = new QuestData((IDictionary)responseObj["new_story"]);
                        questData.successProcent = 0;
                        userStoryQuests[currentStoryQuestIndex] = questData;
                    }
                    else
                    {
                        // The chapter goals are reported with the finished chapter number before
                        // currentChapter is increased; the loading chapter is then updated so
                        // ProcessPrologue picks the new chapter's prologue entry.
                        GoalManager.getInstance().HandleGoal(GoalType.GOAL_COMPLETE_CHAPTERS);
                        GoalManager.getInstance().HandleGoal(GoalType.GOAL_COMPLETE_EXACT_CHAPTER, currentChapter);
                        PreferenceManager.getInstance().SetPrologDialogPassed(false);
                        currentChapter++;
                        DataManager.GetInstanse().userData.currentQuestChapterOnLoading = currentChapter;
                        ProcessPrologue(AssetBundleManager.GetInstance().prologueList);

                        // If there is no next chapter, questData stays null and the index stays
                        // one past the end, so GetStoryQuestData returns null from here on.
                        if (userAllChapterStoryQuests.ContainsKey(currentChapter) == true)
                        {
                            userStoryQuests = userAllChapterStoryQuests[currentChapter];
                            currentStoryQuestIndex = 0;
                            questData = new QuestData((IDictionary)responseObj["new_story"]);
                            questData.successProcent = 0;
                            userStoryQuests[currentStoryQuestIndex] = questData;
                        }
                    }

                    if (questData != null)
                    {
                        // The cap is recomputed only when a new story quest was stored; otherwise
                        // the previous cap stays.
                        storyQuestDogMaxPoint = questData.questPoint * DataManager.GetInstanse().userData.configData.questDogPointMaxProcent / 100;
                    }

                    // Must run after the index and list are updated, since ResetAllData checks the
                    // new current quest when deciding whether to clear the picked dogs.
                    ResetAllData();
                    DialogManager.GetInstance().HideLoadingScreen();
                });
            };

            AnalyticsManager.instance.LogStoryQuestCompleteEvent(userStoryQuests[currentStoryQuestIndex], currentStoryQuestIndex, rewards, storyRewardStatus, storyQuestSuccessProcent);

            HttpClientManager.getInstance().CompleteQuest(userStoryQuests[currentStoryQuestIndex].Id, QuestData.STORY, storyRewardStatus, requestObj);
        }

        /// <summary>
        /// Coins are taken off locally as soon as this is called, before the server replies. The
        /// percentage sent is storyQuestSuccessProcent and the dog choice is the requirement map
        /// serialized to JSON. The dogs that get hidden are those in storySelectedDogs, not the
        /// map.
        /// </summary>
        public void StartStoryQuest(QuestData curData, Dictionary<int, string> selectedDogsByRequarment)
        {
            DialogManager.GetInstance().ShowLoadingScreen();

            ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_COIN, -curData.questPrice, false);

            HttpClientManager.RequestObject requestObj = new HttpClientManager.RequestObject();
            requestObj.onSuccess += (jsonObject) =>
            {
                gameScene.RunOnMainThread(() =>
                {
                    GoalManager.getInstance().SpendCoin(curData.questPrice);

                    IDictionary responseObj = (IDictionary)jsonObject;

                    // The running time comes from the server's reply; if the key is missing it
                    // becomes 0, and the next tick then marks the quest completed.
                    curData.TimeRemaining = util.Util.OptLong(responseObj, "remaining_time", 0);
                    curData.isQuestStarted = true;
                    curData.isQuestCompleted = false;

                    DisableDogsForQuest();

                    GoalManager.getInstance().HandleGoal(GoalType.GOAL_STARTED_X_QUEST, 0, int.Parse(curData.QuestRairityID));

                    DialogManager.GetInstance().HideLoadingScreen();
                });
            };

            AnalyticsManager.instance.LogStoryQuestStartEvent(curData, currentStoryQuestIndex, storyQuestSuccessProcent);

            HttpClientManager.getInstance().StartQuest(curData.Id, storyQuestSuccessProcent, MiniJSON.Json.Serialize(selectedDogsByRequarment), QuestData.STORY, requestObj);
        }

        public void QuestIsStarted()
        {

        }

        /// <summary>
        /// Works like StartStoryQuest but sends dailySuccessProcent and the daily type. In the
        /// callback the local quest is found by reference, and its timer is set to the quest's
        /// Duration rather than to a value from the response.
        /// </summary>
        public void StartDailyQuest(QuestData curData, Dictionary<int, string> selectedDogsByRequarment)
        {
            DialogManager.GetInstance().ShowLoadingScreen();

            ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_COIN, -curData.questPrice, false);

            HttpClientManager.RequestObject requestObj = new HttpClientManager.RequestObject();
            requestObj.onSuccess += (jsonObject) =>
            {
                gameScene.RunOnMainThread(() =>
                {
                    GoalManager.getInstance().SpendCoin(curData.questPrice);

                    IDictionary responseObj = (IDictionary)jsonObject;

                    for (int i = 0; i < userDailyQuests.Count; i++)
                    {
                        if (userDailyQuests[i] == curData)
                        {
                            userDailyQuests[i].TimeRemaining = userDailyQuests[i].Duration;
                            userDailyQuests[i].isQuestStarted = true;
                            userDailyQuests[i].isQuestCompleted = false;

                            GoalManager.getInstance().HandleGoal(GoalType.GOAL_STARTED_X_QUEST, 0, int.Parse(curData.QuestRairityID));
                        }
                    }

                    DialogManager.GetInstance().HideLoadingScreen();
                });
            };

            AnalyticsManager.instance.LogDailyQuestStartEvent(curData, currentDailyQuestIndex, dailySuccessProcent);

            HttpClientManager.getInstance().StartQuest(curData.Id, dailySuccessProcent, MiniJSON.Json.Serialize(selectedDogsByRequarment), QuestData.DAILY, requestObj);
        }

        /// <summary>
        /// The roll happens first so that dailyRewardStatus is set before the request is built.
        /// successProcent is reset to 0 before sending, so CalculateSuccessProcent works the value
        /// out again from the dogs instead of reusing a stored one.
        /// </summary>
        public void ClaimDailyQuest()
        {
            QuestData currentData = GetDailyQuestData();

            List<RewardData> rewards = GiveDailyReward(currentData);

            DialogManager.GetInstance().ShowLoadingScreen();

            HttpClientManager.RequestObject requestObj = new HttpClientManager.RequestObject();
            requestObj.onSuccess += (jsonObject) =>
            {
                gameScene.RunOnMainThread(() =>
                {
                    IDictionary responseObj = (IDictionary)jsonObject;

                    DialogManager.GetInstance().HideLoadingScreen();

                    // Every dog on the quest is looked up in DataManager's full list, then its
                    // inDailyQuest flag is cleared and its hunger reset to 0.
                    for (int i = 0; i < currentData.questDog.Count; i++)
                    {
                        data.BirdData userDogData = DataManager.GetInstanse().GetDogDataByUserBirdIdFromAllList(currentData.questDog[i].userBirdId.ToString());
                        userDogData.inDailyQuest = false;
                        userDogData.hunger = 0;
                    }

                    GoalManager.getInstance().HandleGoal(GoalType.GOAL_COMPLETE_X_QUEST, 0, int.Parse(currentData.QuestRairityID));

                    currentData.isQuestCompleted = false;
                    currentData.isQuestStarted = false;
                    currentData.isCurrentQuest = false;

                    string questCompletedType = string.Empty;

                    // Only a success moves to the next daily quest; after a failure the index
                    // stays on the same quest, whose flags were just cleared.
                    if (dailyRewardStatus.Equals(SUCCESS) == true)
                    {
                        currentDailyQuestIndex++;
                        questCompletedType = StringsConstants.SUCCESS;
                    }
                    else
                    {
                        questCompletedType = StringsConstants.FAILED;
                    }

                    DialogManager.GetInstance().ShowQuestCompleteDialog(currentData, true);
                    RewardManager.GetInstance().GiveTrueReward(rewards, questCompletedType, null);

                    // GetDailyQuestData also flags the quest it returns as current, so after a
                    // success this call makes the next daily quest the one the timer ticks.
                    if (GetDailyQuestData() != null)
                    {
                        dailyQuestDogMaxPoint = GetDailyQuestData().questPoint * DataManager.GetInstanse().userData.configData.questDogPointMaxProcent / 100;
                    }

                    // Example: with 3 daily quests, a success at index 2 makes it 3, which is at
                    // least 3, so the all-completed goal fires.
                    if (currentDailyQuestIndex >= userDailyQuests.Count)
                    {
                        GoalManager.getInstance().HandleGoal(GoalType.GOAL_ALL_DAILY_QUESTS_COMPLETED);
                    }

                    DialogManager.GetInstance().HideLoadingScreen();
                });
            };

            currentData.successProcent = 0;

            AnalyticsManager.instance.LogDailyQuestCompleteEvent(currentData, currentDailyQuestIndex, rewards, dailyRewardStatus, dailySuccessProcent);

            HttpClientManager.getInstance().CompleteQuest(currentData.Id, QuestData.DAILY, dailyRewardStatus, requestObj);
        }

        /// <summary>
        /// Removes the dog from both the picked list and the dialog's requirement map, then has the
        /// dialog recompute the percentage, so the two stay in step.
        /// </summary>
        public void ClearCurrentSlot(BirdData dogData, int indexRequirment)
        {
            GetInstance().storySelectedDogs.Remove(dogData);

            GameScene.instance.questStoryDialog.selectedDogsByRequarment.Remove(indexRequirment);

            GameScene.instance.questStoryDialog.SetSuccessProcent();
        }

        public void ClearCurrentDailyQuestSlot(BirdData dogData, int indexRequirment)
        {
            GetInstance().dailySelectedDogs.Remove(dogData);

            GameScene.instance.questStoryDialog.selectedDailyDogsByRequarment.Remove(indexRequirment);

            GameScene.instance.questStoryDialog.SetDailySuccessProcent();
        }

        /// <summary>
        /// Quests are fetched only when the level equals one of the unlock levels exactly, not when
        /// it is above them.
        /// </summary>
        public void CheckQuestLevel()
        {
            if (DataManager.GetInstanse().userData.level == DataManager.GetInstanse().userData.configData.questUnlockLevel || DataManager.GetInstanse().userData.level == DataManager.GetInstanse().userData.configData.dailyQuestsUnlockLevel)
            {
                GetUserQuests();
            }
        }

        /// <summary>
        /// Starts from failure and switches to success when the roll is at or below the percentage.
        /// Random.Range with int arguments returns 0 to 99, so a percentage of 100 always succeeds.
        /// </summary>
        public List<RewardData> GiveStoryReward(QuestData data)
        {
            List<RewardData> questReward = data.failureRewards;

            storyRewardStatus = FAILURE;

            int rand = UnityEngine.Random.Range(0, 100);

            if (rand <= storyQuestSuccessProcent)
            {
                questReward = data.successRewards;
                storyRewardStatus = SUCCESS;
            }

            return questReward;
        }

        public List<RewardData> GiveDailyReward(QuestData data)
        {
            List<RewardData> questReward = data.failureRewards;

            GetInstance().dailyRewardStatus = FAILURE;

            int rand = UnityEngine.Random.Range(0, 100);

            if (rand <= GetInstance().dailySuccessProcent)
            {
                questReward = data.successRewards;
                GetInstance().dailyRewardStatus = SUCCESS;
            }

            return questReward;
        }

        /// <summary>
        /// A percentage already stored on the quest wins. Otherwise each selected dog's points are
        /// summed against the requirement slot it occupies, and the slot indicators in the dialog
        /// are coloured as a side effect. Example: questPoint 200 and a cap of 100 over two slots.
        /// A matching-gene dog with 60 points and a higher rarity gives 120, capped to 100. A
        /// wrong-gene dog with 30 points gives about 9.9. The sum of about 109.9 gives ceil(54.95)
        /// = 55.
        /// </summary>
        public int CalculateSuccessProcent(List<BirdData> sDogs, QuestData questData, bool isStoryQuest)
        {
            int successProcent = 0;

            if (questData.successProcent > 0)
            {
                successProcent = questData.successProcent;
            }
            else
            {
                float pointSum = 0;
                float dogPoint;
                QuestData.QuestInputReqData questReqData;

                QuestStorySelectedItem selItem = null;

                for (int i = 0; i < sDogs.Count; i++)
                {
                    if (isStoryQuest == true)
                    {
                        selItem = GameScene.instance.questStoryDialog.GetStorySelectedItemByDogData(sDogs[i]);
                    }
                    else
                    {
                        selItem = GameScene.instance.questStoryDialog.GetDailySelectedItemByDogData(sDogs[i]);
                    }

                    if (selItem != null)
                    {
                        // The dog's slot index picks the requirement it is measured against, so
                        // the lookup throws if the index is outside questInputRequirments.
                        questReqData = questData.questInputRequirments[selItem.indexRequirment];

                        if (selItem != null && selItem.isSelected == true)
                        {
                            if (selItem.dogData.geneId == questReqData.geneId)
                            {
                                dogPoint = selItem.dogData.trainPoint;
                                selItem.ShowRequirementDogGreen();
                            }
                            else
                            {
                                // A wrong gene keeps a third of the dog's points. A low level or a
                                // low rarity below each multiplies the running value by 0.33
                                // again, so all three misses leave about 3.6 percent.
                                dogPoint = selItem.dogData.trainPoint * 0.33f;
                                selItem.ShowRequirementDogRed();
                            }

                            if (int.Parse(selItem.dogData.level) < questReqData.level)
                            {
                                dogPoint *= 0.33f;
                                selItem.ShowRequirementLevelRed();
                            }
                            else
                            {
                                selItem.ShowRequirementLevelGreen();
                            }

                            if (selItem.dogData.rarityID < questReqData.rarityId)
                            {
                                dogPoint *= 0.33f;
                                selItem.ShowRequirementStarRed();
                            }
                            else if (selItem.dogData.rarityID > questReqData.rarityId)
                            {
                                dogPoint *= 2;
                                selItem.ShowRequirementStarGreen();
                            }
                            else
                            {
                                selItem.ShowRequirementStarGreen();
                            }

                            // The per-dog cap applies only to quests with several requirements; a
                            // single-requirement quest can reach 100 from one dog.
                            if (questData.questInputRequirments.Count > 1)
                            {
                                if (isStoryQuest == true)
                                {
                                    if (dogPoint > storyQuestDogMaxPoint)
                                    {
                                        // When the requirement's own point value is above the cap,
                                        // a dog over the cap is set to that point value instead,
                                        // so it can still fill its slot.
                                        if (questReqData.requirmentPoint > storyQuestDogMaxPoint)
                                        {
                                            dogPoint = questReqData.requirmentPoint;
                                        }
                                        else
                                        {
                                            dogPoint = storyQuestDogMaxPoint;
                                        }
                                    }
                                }
                                else
                                {
                                    if (dogPoint > dailyQuestDogMaxPoint)
                                    {
                                        if (questReqData.requirmentPoint > dailyQuestDogMaxPoint)
                                        {
                                            dogPoint = questReqData.requirmentPoint;
                                        }
                                        else
                                        {
                                            dogPoint = dailyQuestDogMaxPoint;
                                        }
                                    }
                                }
                            }

                            pointSum = pointSum + dogPoint;
                        }
                    }
                }

                // Ceiling rounds any fraction up, and the result is capped at 100 since rarity
                // doubling can push the sum above questPoint.
                successProcent = (int)System.Math.Ceiling((100 * pointSum / questData.questPoint));
               
                if (successProcent > 100)
                {
                    successProcent = 100;
                }
            }

            return successProcent;
        }

        /// <summary>
        /// The picked story dogs are kept while the current quest has time left, has started or is
        /// completed. They are cleared only when no story quest is current or the current one is
        /// idle.
        /// </summary>
        public void ResetAllData()
        {
            QuestData currentData = QuestsManager.GetInstance().GetStoryQuestData();

            if (currentData == null || (currentData.TimeRemaining == 0 && currentData.isQuestStarted == false && currentData.isQuestCompleted == false))
            {
                GetInstance().storySelectedDogs.Clear();
            }
        }


        /// <summary>
        /// Flags each picked story dog as on a quest and hides its scene object if one exists; dogs
        /// with no scene object only get the flag.
        /// </summary>
        public void DisableDogsForQuest()
        {
            for (int i = 0; i < storySelectedDogs.Count; i++)
            {
                storySelectedDogs[i].inQuest = true;

                if (gameScene.getBirdById(storySelectedDogs[i].userBirdId) != null)
                {
                    gameScene.getBirdById(storySelectedDogs[i].userBirdId).SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows a 1-based position, e.g. index 2 of 5 quests gives "3 / 5"; the daily version
        /// shows "0 / n" while its index is -1.
        /// </summary>
        public string GetCurrentStateInChapter()
        {
            return (currentStoryQuestIndex + 1).ToString() + " / " + userStoryQuests.Count;
        }

        public string GetCurrentDailyStateInChapter()
        {
            return (currentDailyQuestIndex + 1).ToString() + " / " + userDailyQuests.Count;
        }

        public string GetCurrentChapter()
        {
            return StringsConstants.CHAPTER + " " + currentChapter + " : " + GetStoryQuestData().chapterName;
        }

        /// <summary>
        /// Only the upper bound is checked, so an index equal to Count returns null rather than
        /// throwing.
        /// </summary>
        public QuestData GetStoryQuestData()
        {
            QuestData questData = null;

            if (currentStoryQuestIndex < userStoryQuests.Count)
            {
                questData = userStoryQuests[currentStoryQuestIndex];
            }

            return questData;
        }

        /// <summary>
        /// Besides reading, this sets isCurrentQuest on the quest it returns, which is how the
        /// timer starts ticking a newly reached daily quest.
        /// </summary>
        public QuestData GetDailyQuestData()
        {
            QuestData questData = null;

            if (currentDailyQuestIndex != -1)
            {
                if (currentDailyQuestIndex < userDailyQuests.Count)
                {
                    questData = userDailyQuests[currentDailyQuestIndex];
                    questData.isCurrentQuest = true;
                }
            }

            return questData;
        }

        /// <summary>
        /// The prologue list is indexed by the chapter number stored on the user data, which
        /// ClaimStoryQuest updates just before calling this; if the number is past the end of the
        /// list, nothing is downloaded.
        /// </summary>
        private void ProcessPrologue(List<object> prologueList)
        {
            if (DataManager.GetInstanse().userData.currentQuestChapterOnLoading < prologueList.Count)
            {
                IDictionary info = (IDictionary)prologueList[DataManager.GetInstanse().userData.currentQuestChapterOnLoading];
                string bundleName = util.Util.OptString(info, "bundle_name", null);
                int bundleVersion = util.Util.OptInt(info, "bundle_version", 0);
                string bundleType = util.Util.OptString(info, "bundle_type", null);
                AssetBundleManager.GetInstance().Download(bundleName, bundleVersion, bundleType, null, null);
            }
        }
    }
}
