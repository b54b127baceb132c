/*
 * Keeps the game's goal list. A lazily built singleton loads goal definitions from the local
 * DbAdapter store, or from the server when the saved goal version differs from the config version.
 * It merges them with stored progress and the user's claimed ids, then rebuilds curGoals from the
 * user's level and each goal's prerequisite ids. Game events arrive through HandleGoal and
 * UpdateGoal, which run pooled runnables synchronously, or through direct counters such as
 * SpendCoin and BuyCard. All of these feed UpdateCountableGoal, which caps, completes, claims,
 * rewards and persists a goal. Nothing counts until Init has set isInitialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using data;
using logger;
using util;

namespace manager
{
    public class GoalManager
    {
        public static readonly int SHOW_REWARD_DEF_DELAY_SECONDS = 2;
        public static readonly int SHOW_REWARD_BREED_DELAY_SECONDS = 10;
        private const int SIZE = 26;

        /// <summary>
        /// The single manager handed out by getInstance; ClearInstance sets it back to null so the
        /// next call constructs a fresh one and repeats the version check.
        /// </summary>
        private static GoalManager instance;

        /// <summary>
        /// Static flag set only by the parameterless Init. HandleGoal, UpdateGoal,
        /// UpdateCurrentGoals, UpdateCurrentCageGoals, UpdateGoalsFromDb and ClearCache return at
        /// once while it is false, so events raised before goals load are dropped, not queued.
        /// </summary>
        public static bool isInitialized = false;

        /// <summary>
        /// Raised from Init after isInitialized becomes true. On the stored-goals path that happens
        /// inside the constructor, before getInstance has returned, so only the server-response
        /// path can reach listeners attached to the returned instance; a late subscriber can check
        /// isInitialized instead.
        /// </summary>
        public event GoalLoadCompleteListener goalLoadCompleteListener;

        public delegate void GoalLoadCompleteListener();

        /// <summary>
        /// Starts as the inverse of the config's showGoals flag, but GetIsDisabled overwrites it
        /// from whether curGoals is empty, and UpdateCurrentCageGoals sets it when there are no
        /// current goals and no GameScene. While true, the update and handle methods return early.
        /// </summary>
        public bool isDisabled;
        /// <summary>
        /// Pool from which current goals are chosen. After a server load it holds unclaimed goals
        /// only, because claimed ones go to claimedGoals; after the stored-goals path it is the
        /// store's full list, and UpdateCurrentGoals moves its claimed entries into claimedGoals on
        /// each rebuild.
        /// </summary>
        private IList<GoalData> allGoals;
        /// <summary>
        /// Delay timer created on the first InitTimer call and reused afterwards; its data field
        /// carries the goal it was last started for.
        /// </summary>
        private util.Timer completeDialogDelayTime;
        /// <summary>
        /// Goals passed to CompleteDialog that were not yet claimed; OnDismiss looks at the first
        /// entry and InitTimer removes a goal when it will not be timed.
        /// </summary>
        private IList<GoalData> completeGoals = new List<GoalData>();

        /// <summary>
        /// Goals currently shown to the player, rebuilt in place by UpdateCurrentGoals.
        /// GetCurrentGoals returns this same list object, so callers holding it see later rebuilds.
        /// </summary>
        private IList<GoalData> curGoals = new List<GoalData>();
        /// <summary>
        /// Claimed goals used to satisfy prerequisite ids. UpdateCountableGoal also appends goals
        /// the moment they complete; the next rebuild prunes any entry whose status is not claimed.
        /// </summary>
        private IList<GoalData> claimedGoals = new List<GoalData>();
        /// <summary>
        /// Guards only the Obtain and Free calls on both runnable pools; the runnables' Run bodies
        /// execute outside it.
        /// </summary>
        private object lockObject = new object();
        public bool isMissionsDialogOpened;
        /// <summary>
        /// Snapshot of curGoals taken by CreateToOldList when a goal is claimed; MarkNewGoals and
        /// the notification check compare the next rebuild against it.
        /// </summary>
        private List<GoalData> oldCurGoals = new List<GoalData>();
        /// <summary>
        /// Pools that HandleGoal and UpdateGoal take runnables from, and that each Run returns
        /// itself to when it finishes.
        /// </summary>
        private Pool<GoalHandleRunnable> goalHandleRunnablePool = new Pool<GoalHandleRunnable>();
        private Pool<GoalUpdateRunnable> goalUpdateRunnablePool = new Pool<GoalUpdateRunnable>();

        private Thread goalsThread;

        /// <summary>
        /// Captured from preferences once at construction; the server-data Init reads this copy and
        /// then clears the stored preference, so the flag affects only the first server load after
        /// a connect.
        /// </summary>
        private bool isJustConnected;

        public GoalData curentGoal = null;

        private GoalManager()
        {
            isJustConnected = PreferenceManager.getInstance().IsJustConnected();
            isDisabled = !DataManager.GetInstanse().userData.configData.showGoals;

            if (!isDisabled)
            {
                var savedGoalVersion = PreferenceManager.getInstance().GetGoalVersion();
                var allGoalsVersion = DataManager.GetInstanse().userData.configData.goalVersion;

                claimedGoals.Clear();

                DbAdapter.GetInstance();
                allGoals = DbAdapter.GetInstance().getAllGoals();

                // Fetches definitions from the server when the saved version differs from the
                // config version, or when the local store is empty. Otherwise the stored goals are
                // used directly. The saved version is written only after a successful response, so
                // a failed request is retried at the next start.
                if (savedGoalVersion != allGoalsVersion || allGoals == null || allGoals.Count == 0)
                {
                    var requestObject = new HttpClientManager.RequestObject();
                    // Only a success handler is attached; until it runs, isInitialized stays false
                    // and every goal event is ignored.
                    requestObject.onSuccess += GoalAPIOnSuccess;
                    HttpClientManager.getInstance().getGoals(requestObject);
                    Logger.GetInstance().DebugLog("my log !!!!   " + requestObject.requestString);
                }
                else
                    Init();
            }
            else
                isInitialized = false;
        }

        /// <summary>
        /// Builds the manager on first call; that construction either runs Init at once or sends
        /// the goal request, so the first caller triggers loading as a side effect.
        /// </summary>
        public static GoalManager getInstance()
        {
            // A manager is built once and kept, also while its goal request is pending.
            if (instance == null)
            {
                instance = new GoalManager();
            }

            return instance;
        }

        /// <summary>
        /// Recomputes and stores isDisabled from curGoals alone, overriding the config-based value.
        /// Because the update methods check the same flag, calling this while curGoals is empty
        /// also keeps UpdateCurrentGoals from refilling the list until the flag is cleared here
        /// again.
        /// </summary>
        public bool GetIsDisabled()
        {
            if (curGoals == null || curGoals.Count == 0)
                isDisabled = true;
            else
                isDisabled = false;
            return isDisabled;
        }

        /// <summary>
        /// Drops the singleton and resets the static flag together, so the next getInstance call
        /// starts loading again from the version check.
        /// </summary>
        public static void ClearInstance()
        {
            instance = null;
            isInitialized = false;
        }

        /// <summary>
        /// Toggles the scene's goal notification object; this and the hide method below expect
        /// GameScene.instance to be set.
        /// </summary>
        public void ShowNewGoalNotification()
        {
            GameScene.instance.goalNotification.gameObject.SetActive(true);
        }

        public void HideNewGoalNotification()
        {
            GameScene.instance.goalNotification.gameObject.SetActive(false);
        }

        /// <summary>
        /// Rebuilds only when the list is empty or isUpdate is true; otherwise returns the cached
        /// list. A rebuild is itself skipped while disabled or uninitialized, so the result can
        /// still be empty.
        /// </summary>
        public IList<GoalData> GetCurrentGoals(bool isUpdate)
        {
            if (curGoals.Count == 0 || isUpdate)
                UpdateCurrentGoals();
            return curGoals;
        }

        /// <summary>
        /// Rebuilds curGoals in place: sorts allGoals into claimed and current by the level window,
        /// drops goals whose prerequisites are not all claimed, flags goals new since the last
        /// snapshot, then recounts cage-based progress. The cageData argument selects which cage is
        /// recounted.
        /// </summary>
        public void UpdateCurrentGoals(CageData cageData)
        {
            if (isDisabled || !isInitialized)
            {
                return;
            }

            var userLevel = DataManager.GetInstanse().userData.level;

            // Read before claimedGoals is pruned and rebuilt, so the comparison above measures
            // goals claimed since the last refresh.
            var claimedGoalsCount = claimedGoals.Count;

            curGoals.Clear();
            // Keeps claimed goals that Init holds outside allGoals; the rest are rebuilt below.
            for (var i = claimedGoals.Count - 1; i >= 0; i--)
            {
                if (claimedGoals[i].Status != GoalData.STATUS_CLAIMED || allGoals != null && allGoals.Contains(claimedGoals[i]))
                    claimedGoals.RemoveAt(i);
            }

            if (allGoals != null && allGoals.Count > 0)
            {
                for (var i = 0; i < allGoals.Count; i++)
                {
                    GoalData goal = allGoals[i];
                    var minUserLevel = goal.MinLevel;
                    var maxUserLevel = goal.MaxLevel;

                    // Claimed goals skip the level test and go straight to claimedGoals, so they
                    // still count as prerequisites after the player outlevels them.
                    if (goal.Status != GoalData.STATUS_CLAIMED)
                    {
                        // The level window includes MinLevel and excludes MaxLevel: with MinLevel
                        // 3 and MaxLevel 10, levels 3 to 9 qualify and level 10 does not.
                        if (userLevel >= minUserLevel && userLevel < maxUserLevel)
                        {
                            // Only undetermined goals are promoted to current; a completed goal
                            // inside the window keeps its status and is listed as is. newGoal is
                            // reset here and set again by MarkNewGoals.
                            if (goal.Status == GoalData.STATUS_UNDETERMINED)
                                goal.Status = GoalData.STATUS_CURRENT;
                            goal.newGoal = false;
                            curGoals.Add(goal);
                        }
                    }
                    else
                    {
                        claimedGoals.Add(goal);
                    }
                }
            }

            // Keeps a goal only when every id in dependingGoalIds matches a claimed goal, or the
            // list is empty. With ids "5" and "7" and only goal 5 claimed, count ends at 1, not 2,
            // and the goal is removed. Ids go through int.Parse on each comparison, so they must
            // be numeric strings.
            for (var i = 0; i < curGoals.Count; i++)
            {
                var count = 0;
                for (var j = 0; j < curGoals[i].dependingGoalIds.Count; j++)
                {
                    for (var k = 0; k < claimedGoals.Count; k++)
                    {
                        if (int.Parse(curGoals[i].dependingGoalIds[j]) == claimedGoals[k].Id)
                        {
                            count++;
                            break;
                        }
                    }
                }

                if (count != curGoals[i].dependingGoalIds.Count && curGoals[i].dependingGoalIds.Count != 0)
                {
                    curGoals.RemoveAt(i);
                    // Steps back after RemoveAt so the goal that shifted into this index is
                    // checked too.
                    i--;
                }
            }

            MarkNewGoals();

            // Chooses which cage to recount: the argument, else the user's current cage, else
            // null, which limits UpdateCurrentCageGoals to the user-wide branch.
            if (cageData != null)
                UpdateCurrentCageGoals(cageData);
            else if (DataManager.GetInstanse() != null && DataManager.GetInstanse().GetUserCurCage() != null)
                UpdateCurrentCageGoals(DataManager.GetInstanse().GetUserCurCage());
            else
                UpdateCurrentCageGoals(null);
            // Shows the notification only when an earlier snapshot exists, the list did not shrink
            // and at least one goal was claimed since the last refresh. Example: a snapshot of 3
            // goals, one claimed and its follow-up unlocked, so curGoals still has 3 while
            // claimedGoals grew.
            if (curGoals.Count >= oldCurGoals.Count && claimedGoals.Count > claimedGoalsCount && oldCurGoals.Count > 0)
                ShowNewGoalNotification();
        }

        /// <summary>
        /// Marks a current goal as new when its Id is absent from oldCurGoals, by a nested scan.
        /// With an empty snapshot it changes nothing, leaving the false values UpdateCurrentGoals
        /// set.
        /// </summary>
        public void MarkNewGoals()
        {
            if (oldCurGoals.Count > 0)
            {
                bool ok;
                for (var i = 0; i < curGoals.Count; i++)
                {
                    ok = true;
                    for (var j = 0; j < oldCurGoals.Count; j++)
                    {
                        if (curGoals[i].Id == oldCurGoals[j].Id)
                        {
                            ok = false;
                            break;
                        }
                    }

                    curGoals[i].newGoal = ok;
                }
            }
        }

        /// <summary>
        /// Shorthand for a rebuild that recounts the user's current cage.
        /// </summary>
        public void UpdateCurrentGoals()
        {
            UpdateCurrentGoals(null);
        }

        /// <summary>
        /// Syncs the goal button with curGoals and then refreshes progress. Each goal takes at most
        /// one branch: goals bound to the given cage, plus the two colour-count types for any cage,
        /// are recounted from cageData; goals with Cage 0, or all goals when cageData is null, are
        /// updated from user-wide data. Goals bound to another cage are left untouched.
        /// </summary>
        public void UpdateCurrentCageGoals(CageData cageData)
        {
            if (isDisabled || !isInitialized)
            {
                return;
            }

            if (curGoals == null || curGoals.Count == 0)
            {
                // With no current goals the button is hidden; when no scene exists yet the manager
                // disables itself instead, which stops later updates.
                if (GameScene.instance != null)
                {
                    GameScene.instance.HideGoalBtn();
                }
                else
                    isDisabled = true;
            }
            else if (GameScene.instance != null && GameScene.instance.goalButton.GetComponent<GoalBtnScript>() == null)
            {
                // ShowGoalBtn runs only while the button object has no GoalBtnScript component
                // attached.
                GameScene.instance.ShowGoalBtn();
            }

            for (var i = 0; i < curGoals.Count; i++)
            {
                var needToShowSlider = false;

                GoalData cur = curGoals[i];
                var type = cur.Type;
                // && binds tighter than ||, so this reads: a cage is given and either the goal's
                // 1-based Cage equals the cage index plus one, or the goal is one of the two
                // colour-count types. Cage 1 therefore matches the cage with index 0.
                if (cageData != null && (cur.Cage != 0 && cur.Cage == cageData.index + 1 ||
                    cur.Type == Global.GOAL_TYPE_COLOR_COUNT_BIRD || cur.Type == Global.GOAL_TYPE_COLORS_BASENAMES_COUNT))
                {
                    // Recount cases pass an absolute count from the cage rather than adding to
                    // CurCount, so repeated refreshes settle on the same value; results in this
                    // branch never show the progress slider.
                    switch (type)
                    {
                        case Global.GOAL_TYPE_HATCHED:
                            var specieId = cur.Value;
                            var count = cageData.getBirdCount(specieId);
                            UpdateCountableGoal(cur, count);
                            break;
                        case Global.GOAL_TYPE_BIRD_CATCHED:
                            var birdId = cur.Value;
                            count = cageData.getBirdCountById(birdId.ToString());
                            UpdateCountableGoal(cur, count);
                            break;
                        
                        case Global.GOAL_TYPE_CUBS_BY_GENE_COUNT:
                            birdId = cur.Value;
                            count = cageData.getBirdCountByGeneId(birdId);
                            UpdateCountableGoal(cur, count);
                            break;

                        case Global.GOAL_TYPE_CONQUER_LOCATION:
                            // Adds one per refresh while the chapter condition holds, until
                            // UpdateCountableGoal caps CurCount at Count and completes the goal.
                            if (cur.Value <= QuestsManager.GetInstance().currentChapter)
                            {
                                UpdateCountableGoal(cur, cur.CurCount + 1);
                            }
                            break;
                        
                        case Global.GOAL_TYPE_HATCHED_ADULT_BY_SPECIE:
                            specieId = cur.Value;
                            count = cageData.getAdultBirdCountBySpecie(specieId);
                            UpdateCountableGoal(cur, count);
                            break;
                        case Global.GOAL_TYPE_BRED_BY_SPECIE:
                            if (cur.goalParams != null)
                            {
                                specieId = cur.Value;
                                count = cageData.GetBirdsToBreedBySpecie(specieId.ToString());
                                UpdateCountableGoal(cur, count);
                            }

                            break;
                        case Global.GOAL_TYPE_COLOR_COUNT_BIRD:
                            if (cur.goalParams != null)
                            {
                                birdId = cur.Value;
                                count = cageData.GetBirdCountByColorCntAndSpecie(birdId.ToString(), cur.goalParams.coloursCount);
                                UpdateCountableGoal(cur, count);
                            }

                            break;
                        case Global.GOAL_TYPE_COLORS_BASENAMES_COUNT:
                            // Skipped while Global.currentViewMode is viewModeFriend, so only the
                            // player's own view recounts this goal.
                            if (cur.goalParams != null && cur.goalParams.baseColoursNames != null &&
                                Global.currentViewMode != Global.ViewMode.viewModeFriend)
                            {
                                birdId = cur.Value;
                                count = cageData.GetBirdWithExactColorCnt(birdId.ToString(), cur.goalParams.baseColoursNames);
                                UpdateCountableGoal(cur, count);
                            }

                            break;

                        case Global.GOAL_TYPE_TOY_PLACE:
                            // Passes zero, so an open toy goal whose CurCount is above zero is set
                            // back to zero on each recount of its cage.
                            UpdateCountableGoal(cur, 0);
                            break;
                        case Global.GOAL_TYPE_ITEM_SHOP_PLACE:
                            birdId = cur.Value;
                            count = cageData.getItemCount(birdId);
                            UpdateCountableGoal(cur, count);
                            break;
                        case Global.GOAL_TYPE_ITEM_SHOP_PLACE2:
                            // Calls the parameterless getItemCount, counting items without
                            // filtering by the goal's Value.
                            count = cageData.getItemCount();
                            UpdateCountableGoal(cur, count);
                            break;
                    }
                }
                else if (cageData == null || cur.Cage == 0)
                {
                    switch (type)
                    {
                        case Global.GOAL_TYPE_CAGE_WITH_SPECIE_ID:
                            // Progress is the user's total cage count, with no per-species
                            // filtering.
                            var cageCount = DataManager.GetInstanse().userData.cages.Count;
                            UpdateCountableGoal(cur, cageCount);
                            break;
                        
                        case Global.GOAL_TYPE_CLAN_JOIN_CHAT:
                            if (DataManager.GetInstanse().userData.clanData != null)
                            {
                                // Completes the goal as soon as the user has clan data;
                                // HandleJoinChat ignores goals already completed or claimed.
                                instance.HandleJoinChat(cur);
                            }

                            break;
                        case Global.GOAL_TYPE_CAGES_COUNT_BY_LEVEL:
                            UpdateCountableGoal(cur, DataManager.GetInstanse().GetCagesCountByCurrentLevel(cur.Value));
                            break;
                        case Global.GOAL_TYPE_FRIENDS_COUNT:
                            var friendsCount = DataManager.GetInstanse().userData.friendsDataList.Count;
                            UpdateCountableGoal(cur, friendsCount);
                            break;
                        
                        case Global.GOAL_TYPE_DOG_BY_RARITY:
                            UpdateCountableGoal(cur, DataManager.GetInstanse().GetDogsCountByRarity(cur.Value));
                            break;
                        case Global.GOAL_TYPE_DOG_BY_LEVEL_AND_GENE:
                            // param4 holds a number parsed with int.Parse and passed as the second
                            // argument to GetDogsCountByLevelAndGeneId; unlike the cage branch,
                            // this result can show the slider.
                            if (cur.goalParams != null && cur.goalParams.param4 != string.Empty)
                            {
                                needToShowSlider = instance.UpdateCountableGoal(cur, 
                                    DataManager.GetInstanse().GetDogsCountByLevelAndGeneId(cur.Value, int.Parse(cur.goalParams.param4)));
                            }
                            break;
                        case Global.GOAL_TYPE_INCREASE_CONTRACT_LEVEL:
                            // FoodDelivery.instance is checked for null first; each refresh then
                            // adds one while Value is at or below the current contract level.
                            if (FoodDelivery.instance != null && cur.Value <= FoodDelivery.instance.GetCurrentContract().level)
                            {
                                needToShowSlider = instance.UpdateCountableGoal(cur, cur.CurCount +1);
                            }
                            break;
                        case Global.GOAL_TYPE_CONQUER_LOCATION:
                            // Needs Value strictly below the current chapter, whereas the cage
                            // branch accepts equality.
                            if (cur.Value < QuestsManager.GetInstance().currentChapter)
                            {
                                needToShowSlider = instance.UpdateCountableGoal(cur, cur.CurCount +1);
                            }
                            break;
                        
                        case Global.GOAL_TYPE_OPEN_PET_PROPERTY:
                            if (DataManager.GetInstanse().userData.clanData != null)
                            {
                                instance.HandleOpenPetProperty(cur);
                            }
                            break;
                    }
                }

                if (needToShowSlider)
                {
                    GameScene.instance.ShowGoalProgress();
                }
            }
        }

        /// <summary>
        /// Marks loading finished and notifies listeners; it does not touch the goal lists, so
        /// callers that need curGoals must rebuild afterwards.
        /// </summary>
        private void Init()
        {
            isInitialized = true;
            OnGoalLoadCompleteListener();
        }

        public void OnGoalLoadCompleteListener()
        {
            if (goalLoadCompleteListener != null)
                goalLoadCompleteListener.Invoke();
        }

        /// <summary>
        /// Merges a server response, a list of goal dictionaries, with the stored goals and
        /// rebuilds allGoals from scratch. A stored goal with the same Id is updated from the
        /// server entry, saved, and kept as the object used from then on; a server goal with no
        /// stored match is saved and added only if its MaxLevel is above the user's level.
        /// Server-side claimed ids are applied afterwards.
        /// </summary>
        private void Init(object goalDataJson)
        {
            allGoals = new List<GoalData>();
            IList<object> goalsArray = (List<object>) goalDataJson;

            var userLevel = DataManager.GetInstanse().userData.level;
            IList<GoalData> tempGoals = DbAdapter.GetInstance().GetAllGoals();

            for (var i = 0; i < goalsArray.Count; i++)
            {
                var goal = new GoalData((IDictionary) goalsArray[i]);

                var isExist = false;
                if (tempGoals != null && tempGoals.Count > 0)
                {
                    for (var j = 0; j < tempGoals.Count; j++)
                    {
                        GoalData tempGoal = tempGoals[j];
                        if (tempGoal.Id == goal.Id)
                        {
                            tempGoal.Update(goal);
                            DbAdapter.GetInstance().CreateOrUpdateGoal(tempGoal);
                            // A stored unclaimed goal enters allGoals when the just-connected
                            // preference is off, or when the flag captured at construction is on;
                            // claimed stored goals go to claimedGoals instead and never reach
                            // allGoals.
                            if (tempGoal.Status != GoalData.STATUS_CLAIMED && !PreferenceManager.getInstance().IsJustConnected())
                                allGoals.Add(tempGoal);
                            else if (isJustConnected && tempGoal.Status != GoalData.STATUS_CLAIMED)
                                allGoals.Add(tempGoal);
                            if (tempGoal.Status == GoalData.STATUS_CLAIMED)
                            {
                                claimedGoals.Add(tempGoal);
                            }

                            isExist = true;
                            break;
                        }
                    }
                }

                // MaxLevel is exclusive, so with MaxLevel 5 a level 5 user never gets this new
                // goal; goals whose MinLevel is still above the user's level are kept for later.
                if (goal.MaxLevel > userLevel && !isExist)
                {
                    DbAdapter.GetInstance().CreateOrUpdateGoal(goal);
                    allGoals.Add(goal);
                }
            }

            // Applies the user's claimed ids from the server: each matching goal in allGoals is
            // marked claimed, saved, moved to claimedGoals and removed. The break right after
            // Remove keeps the inner loop from reading a shifted list; ids with no match in
            // allGoals are ignored.
            long[] claimedGoalsIds = DataManager.GetInstanse().userData.claimedGoalsIds;
            Logger.GetInstance().DebugLog("is just connected: ");
            if (claimedGoalsIds != null && claimedGoalsIds.Length > 0)
            {
                for (var i = 0; i < claimedGoalsIds.Length; i++)
                {
                    for (var j = 0; j < allGoals.Count; j++)
                    {
                        GoalData curGoal = allGoals[j];
                        if (curGoal.Id == claimedGoalsIds[i])
                        {
                            curGoal.Status = GoalData.STATUS_CLAIMED;
                            DbAdapter.GetInstance().CreateOrUpdateGoal(curGoal);
                            claimedGoals.Add(curGoal);
                            allGoals.Remove(curGoal);
                            break;
                        }
                    }
                }
            }

            // Cleared only after the merge, so the preference is consulted for every goal above;
            // the next launch takes the normal path.
            if (isJustConnected)
                PreferenceManager.getInstance().SetJustConnected(false);

            // Init must run first because UpdateCurrentGoals returns early while isInitialized is
            // false. Listeners fired by Init may see an empty curGoals, but GetCurrentGoals
            // rebuilds an empty list on request.
            Init();
            UpdateCurrentGoals();
        }

        /// <summary>
        /// Queues a completed goal and claims it at once through ClaimGoal, which shows the dialog
        /// and gives the reward. Goals already claimed are skipped, so no reward is paid twice
        /// through this path.
        /// </summary>
        private void CompleteDialog(GoalData goal)
        {
            UnityEngine.Debug.Log(goal.Status + "======goalCompleted " + goal.Type);

                if (goal.Status != GoalData.STATUS_CLAIMED)
                {
                    completeGoals.Add(goal);
                    ClaimGoal(goal);
                }
        }

        /// <summary>
        /// Arms the shared delay timer for a goal when it is not claimed and the goals dialog is
        /// closed: the first call creates the timer, subscribes TimerCompleteHandler and registers
        /// it with the scene; later calls reset and restart it. The goal is stored in the timer's
        /// data. Otherwise the goal is dropped from completeGoals.
        /// </summary>
        private void InitTimer(GoalData goal)
        {
            if (goal.Status != GoalData.STATUS_CLAIMED && !GameScene.instance.goalsDialogScript.IsOpen)
            {
                if (completeDialogDelayTime == null)
                {
                    completeDialogDelayTime = new util.Timer(1, false, true);
                    completeDialogDelayTime.completeTimerHandler += TimerCompleteHandler;
                    GameScene.instance.AddUpdateable(completeDialogDelayTime);
                }
                else
                {
                    completeDialogDelayTime.reset();
                    completeDialogDelayTime.start();
                }

                completeDialogDelayTime.data = goal;
            }
            else
            {
                completeGoals.Remove(goal);
            }
        }

        private void TimerCompleteHandler()
        {
        }

        private void ShowGoalCompleteDialog(GoalData goal)
        {
        }

        /// <summary>
        /// Continues with the first queued goal if it is still unclaimed, else pauses and resets
        /// the timer. It dereferences completeDialogDelayTime directly, so InitTimer must have
        /// created it first.
        /// </summary>
        private void OnDismiss()
        {
            if (completeGoals.Count > 0)
            {
                var one = completeGoals[0];
                if (one.Status != GoalData.STATUS_CLAIMED)
                {
                    completeDialogDelayTime.reset();
                    InitTimer(one);
                }
            }
            else
            {
                completeDialogDelayTime.pause();
                completeDialogDelayTime.reset();
            }
        }

        /// <summary>
        /// Claims a goal: the status is set first so CompleteDialog and UpdateCountableGoal skip it
        /// from then on; analytics, the dialog and the reward follow. CreateToOldList snapshots
        /// curGoals before any rebuild, so the rebuild for the open goals dialog can mark goals
        /// this claim unlocked as new. Without that dialog, curGoals is not rebuilt here.
        /// </summary>
        public void ClaimGoal(GoalData goalData)
        {
            goalData.Status = GoalData.STATUS_CLAIMED;
            AnalyticsManager.instance.LogGoalEvent(goalData);
            DialogManager.GetInstance().ShowGoalCompleteDialog(goalData);
            RewardManager.GetInstance().GiveTrueReward(goalData.GoalReward, goalData.Title, null);
            CreateToOldList();
            DbAdapter.GetInstance().CreateOrUpdateGoal(goalData);
            if (GameScene.instance.goalsDialogScript != null)
                GameScene.instance.goalsDialogScript.UpdateGoalView(getInstance().GetCurrentGoals(true));
        }

        public int GetCurrentGoalsCount()
        {
            return curGoals.Count;
        }

        /// <summary>
        /// Joins current goal ids with commas and trims the trailing comma: ids 4 and 9 give "4,9";
        /// an empty list gives an empty string.
        /// </summary>
        public string GetCurrentGoalsAsString()
        {
            var curGoalsString = string.Empty;
            for (var i = 0; i < curGoals.Count; i++)
            {
                curGoalsString += curGoals[i].Id + ",";
            }

            if (curGoalsString.Length > 0)
                curGoalsString = curGoalsString.Substring(0, curGoalsString.Length - 1);

            return curGoalsString;
        }

        public void CreateToOldList()
        {
            oldCurGoals.Clear();
            oldCurGoals.AddRange(curGoals);
        }

        /// <summary>
        /// One-shot completion: a goal already completed or claimed returns at once. CompleteDialog
        /// claims it, and the save below then stores the status it ended with;
        /// HandleOpenPetProperty follows the same steps.
        /// </summary>
        private void HandleJoinChat(GoalData cur)
        {
            if (cur.Status == GoalData.STATUS_CLAIMED || cur.Status == GoalData.STATUS_COMPLETED)
            {
                return;
            }

            cur.Status = GoalData.STATUS_COMPLETED;
            CompleteDialog(cur);
            DbAdapter.GetInstance().CreateOrUpdateGoal(cur);
        }

        private void HandleOpenPetProperty(GoalData cur)
        {
            if (cur.Status == GoalData.STATUS_CLAIMED || cur.Status == GoalData.STATUS_COMPLETED)
            {
                return;
            }

            cur.Status = GoalData.STATUS_COMPLETED;
            CompleteDialog(cur);
            DbAdapter.GetInstance().CreateOrUpdateGoal(cur);
        }
        
        /// <summary>
        /// Completes only on an exact match of the user's level with Value, so with Value 10 the
        /// goal completes when this runs at level 10 and not at level 11.
        /// </summary>
        private void HandleLevelUp(GoalData cur)
        {
            if (cur.Status == GoalData.STATUS_CLAIMED || cur.Status == GoalData.STATUS_COMPLETED)
            {
                return;
            }

            var userLevel = DataManager.GetInstanse().userData.level;

            if (userLevel == cur.Value)
            {
                cur.Status = GoalData.STATUS_COMPLETED;
                CompleteDialog(cur);
                DbAdapter.GetInstance().CreateOrUpdateGoal(cur);
            }
        }

        /// <summary>
        /// Entry point for event-driven progress: if loaded and enabled, it takes a runnable from
        /// the pool under lockObject, fills it and runs it synchronously on the caller's thread;
        /// Run returns it to the pool. A null from the pool ends the call with no effect. The
        /// overloads below fill the missing values with 0 and an empty param4.
        /// </summary>
        public void HandleGoal(int goalType, int coin, int someValue, string param4 = "")
        {
            logger.Logger.GetInstance().DebugLog("handleGoal cur type : " + goalType + " isInitialized: " + isInitialized 
                                                 + " iddesabled: " + isDisabled);
            if (!isInitialized || isDisabled)
            {
                return;
            }

            GoalHandleRunnable goalHandleRunnable;
            lock (lockObject)
            {
                goalHandleRunnable = goalHandleRunnablePool.Obtain();
            }

            if (goalHandleRunnable == null)
            {
                return;
            }

            goalHandleRunnable.coin = coin;
            goalHandleRunnable.goalType = goalType;
            goalHandleRunnable.someValue = someValue;
            goalHandleRunnable.param4 = param4;
            goalHandleRunnable.Run();
        }

        public void HandleGoal(int type, string param4)
        {
            HandleGoal(type, 0, 0, param4);
        }

        public void HandleGoal(int type)
        {
            HandleGoal(type, 0, 0, string.Empty);
        }

        public void HandleGoal(int type, int coin)
        {
            HandleGoal(type, coin, 0, string.Empty);
        }

        /// <summary>
        /// Hands the response to the main thread, where Init merges it. The saved version is
        /// written after Init returns, so an exception during the merge leaves the old version and
        /// the next start fetches again.
        /// </summary>
        public void GoalAPIOnSuccess(object response)
        {
            GlobalScene.instance.RunOnMainThread(() =>
            {
                Init(response);
                PreferenceManager.getInstance()
                    .SetGoalVersion(DataManager.GetInstanse().userData.configData.goalVersion);
            });
        }

        /// <summary>
        /// Works on a copy of curGoals because a completing goal is claimed inside
        /// UpdateCountableGoal, and ClaimGoal may rebuild curGoals. Both the plain and gene-matched
        /// types add cardCount: CurCount 3 plus 2 cards gives 5. show_slider keeps the result of
        /// the last matching goal.
        /// </summary>
        public void NurtureCard(int cardCount, int geneId = 0)
        {
            var goalDatas = new List<GoalData>();
            goalDatas.AddRange(instance.curGoals);
            var show_slider = false;
            for (var i = 0; i < goalDatas.Count; i++)
            {
                GoalData cur = goalDatas[i];
                if (cur.Type == Global.GOAL_TYPE_NURTURE_CARD)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + cardCount);
                }

                if (cur.Type == Global.GOAL_TYPE_NURTURE_CARD_WITH_GENE && cur.Value == geneId)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + cardCount);
                }
            }

            if (show_slider)
            {
                GameScene.instance.ShowGoalProgress();
            }
        }

        /// <summary>
        /// Same pattern as NurtureCard for bought cards; the gene variant matches when Value equals
        /// geneId, which defaults to 0.
        /// </summary>
        public void BuyCard(int cardCount, int geneId = 0)
        {
            var goalDatas = new List<GoalData>();
            goalDatas.AddRange(instance.curGoals);
            var show_slider = false;
            for (var i = 0; i < goalDatas.Count; i++)
            {
                GoalData cur = goalDatas[i];
                if (cur.Type == Global.GOAL_TYPE_BUY_CARD)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + cardCount);
                }

                if (cur.Type == Global.GOAL_TYPE_BUY_CARD_WITH_GENE && cur.Value == geneId)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + cardCount);
                }
            }

            if (show_slider)
            {
                GameScene.instance.ShowGoalProgress();
            }
        }

        /// <summary>
        /// Same pattern again for cards spent on upgrades.
        /// </summary>
        public void UseCardsForUpgrade(int cardCount, int geneId = 0)
        {
            var goalDatas = new List<GoalData>();
            goalDatas.AddRange(instance.curGoals);
            var show_slider = false;
            for (var i = 0; i < goalDatas.Count; i++)
            {
                GoalData cur = goalDatas[i];
                if (cur.Type == Global.GOAL_TYPE_USE_CARD)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + cardCount);
                }

                if (cur.Type == Global.GOAL_TYPE_USE_CARD_WITH_GENE && cur.Value == geneId)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + cardCount);
                }
            }

            if (show_slider)
            {
                GameScene.instance.ShowGoalProgress();
            }
        }

        /// <summary>
        /// Adds the magnitude of bone, so a delta of -50 and one of 50 both add 50. Unlike the card
        /// methods, it indexes curGoals directly rather than a copy.
        /// </summary>
        public void SpendBone(int bone)
        {
            var show_slider = false;
            for (var i = 0; i < instance.curGoals.Count; i++)
            {
                GoalData cur = instance.curGoals[i];
                if (cur.Type == Global.GOAL_TYPE_SPEND_BONES)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + Math.Abs(bone));
                }
            }

            if (show_slider)
            {
                GameScene.instance.ShowGoalProgress();
            }
        }
        
        /// <summary>
        /// Same magnitude rule as SpendBone, applied to spent food.
        /// </summary>
        public void SpendFood(int food)
        {
            var show_slider = false;
            for (var i = 0; i < instance.curGoals.Count; i++)
            {
                GoalData cur = instance.curGoals[i];
                if (cur.Type == Global.GOAL_TYPE_SPEND_FOOD)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + Math.Abs(food));
                }
            }

            if (show_slider)
            {
                GameScene.instance.ShowGoalProgress();
            }
        }
        
        /// <summary>
        /// Same magnitude rule, applied to food claimed from the oven.
        /// </summary>
        public void ClaimFoodFromOven(int food)
        {
            var show_slider = false;
            for (var i = 0; i < instance.curGoals.Count; i++)
            {
                GoalData cur = instance.curGoals[i];
                if (cur.Type == Global.GOAL_TYPE_CLAIM_FOOD_FROM_OVEN)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + Math.Abs(food));
                }
            }

            if (show_slider)
            {
                GameScene.instance.ShowGoalProgress();
            }
        }
        
        /// <summary>
        /// Same magnitude rule, applied to claimed food.
        /// </summary>
        public void ClaimFood(int food)
        {
            var show_slider = false;
            for (var i = 0; i < instance.curGoals.Count; i++)
            {
                GoalData cur = instance.curGoals[i];
                if (cur.Type == Global.GOAL_TYPE_CLAIM_FOOD)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + Math.Abs(food));
                }
            }

            if (show_slider)
            {
                GameScene.instance.ShowGoalProgress();
            }
        }

        /// <summary>
        /// The character-specific type matches Value against geneId, and its result never shows the
        /// slider; only the plain coin type does. coin is added as given, without Math.Abs.
        /// </summary>
        public void ClaimCoin(int coin, int geneId)
        {
            var show_slider = false;
            for (var i = 0; i < instance.curGoals.Count; i++)
            {
                GoalData cur = instance.curGoals[i];
                if (cur.Type == Global.GOAL_TYPE_CLAIM_COIN_FROM_CHAR && cur.Value == geneId)
                {
                    instance.UpdateCountableGoal(cur, cur.CurCount + coin);
                }
                if (cur.Type == Global.GOAL_TYPE_CLAIM_COIN)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + coin);
                }
            }

            if (show_slider)
            {
                GameScene.instance.ShowGoalProgress();
            }
        }

        /// <summary>
        /// Counts only goals bound to the user's current cage, comparing the 1-based Cage with
        /// index plus one; GetUserCurCage is read for every goal of this type.
        /// </summary>
        public void SpendCoinFromDecor(int coin)
        {
            var show_slider = false;
            for (var i = 0; i < instance.curGoals.Count; i++)
            {
                GoalData cur = instance.curGoals[i];
                if (cur.Type == Global.GOAL_TYPE_SPEND_DECOR_WITH_CAGE
                    && cur.Cage == DataManager.GetInstanse().GetUserCurCage().index + 1)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + Math.Abs(coin));
                }
            }

            if (show_slider)
            {
                GameScene.instance.ShowGoalProgress();
            }
        }
        
        /// <summary>
        /// Same magnitude rule, applied to general coin spending.
        /// </summary>
        public void SpendCoin(int coin)
        {
            var show_slider = false;
            for (var i = 0; i < instance.curGoals.Count; i++)
            {
                GoalData cur = instance.curGoals[i];
                if (cur.Type == Global.GOAL_TYPE_SPEND_COINS)
                {
                    show_slider = instance.UpdateCountableGoal(cur, cur.CurCount + Math.Abs(coin));
                }
            }

            if (show_slider)
            {
                GameScene.instance.ShowGoalProgress();
            }
        }

        /// <summary>
        /// Core progress step. Returns false without effect when the count is unchanged or the goal
        /// is already completed or claimed; otherwise returns true. The achievement service gets
        /// the old and new counts before CurCount changes. Counts above Count are capped: Count 10
        /// and newCount 12 store 10 and complete the goal. A lower newCount is stored as is.
        /// </summary>
        private bool UpdateCountableGoal(GoalData goalData, int newCount)
        {
            var show_slider = false;

            if (newCount == goalData.CurCount
                || goalData.Status == GoalData.STATUS_CLAIMED
                || goalData.Status == GoalData.STATUS_COMPLETED)
            {
                return show_slider;
            }

            GoogleAchievementsManager.instance.HandleAchievement(goalData.AchievementId, goalData.CurCount, newCount,
                goalData.Count, (success =>
                {
                    UnityEngine.Debug.Log("Handle Incremetable Achievement " + success);
                }));
            goalData.CurCount = newCount;
            if (goalData.CurCount > goalData.Count)
                goalData.CurCount = goalData.Count;

            // On completion the goal is claimed through CompleteDialog right away when shop data
            // is loaded, or from a handler added to onShopDataLoadComplete otherwise. It is also
            // appended to claimedGoals so it satisfies prerequisites before the next rebuild.
            if (goalData.CurCount >= goalData.Count)
            {
                goalData.Status = GoalData.STATUS_COMPLETED;
                if (ShopDataManager.IsInitialized)
                {
                    CompleteDialog(goalData);
                }
                else
                {
                    ShopDataManager.GetInstance().onShopDataLoadComplete += (() =>
                    {
                        CompleteDialog(goalData);
                    });
                }
                claimedGoals.Add(goalData);
            }

            // Saved on every change, including partial progress, so the stored CurCount is what
            // the next load picks up.
            DbAdapter.GetInstance().CreateOrUpdateGoal(goalData);
            show_slider = true;
            return show_slider;
        }


        /// <summary>
        /// Counterpart of HandleGoal for updates carrying explicit values: the same gates and pool
        /// handling, but GoalUpdateRunnable mostly writes arg1 as the new count instead of adding
        /// to it.
        /// </summary>
        public void UpdateGoal(int type, int arg1, int arg2, int arg3, object arg4)
        {
            if (isDisabled || !isInitialized)
            {
                return;
            }

            GoalUpdateRunnable goalUpdateRunnable;
            lock (lockObject)
            {
                goalUpdateRunnable = goalUpdateRunnablePool.Obtain();
            }

            if (goalUpdateRunnable == null)
            {
                return;
            }

            goalUpdateRunnable.goalType = type;
            goalUpdateRunnable.arg1 = arg1;
            goalUpdateRunnable.arg2 = arg2;
            goalUpdateRunnable.arg3 = arg3;
            goalUpdateRunnable.arg4 = arg4;
            goalUpdateRunnable.Run();
        }

        /// <summary>
        /// Rebuilds from the lists already in memory; this method itself reads nothing from the
        /// store.
        /// </summary>
        public void UpdateGoalsFromDb()
        {
            if (isDisabled || !isInitialized)
            {
                return;
            }

            UpdateCurrentGoals();
        }

        /// <summary>
        /// Clears the stored goals and sets the saved version to -1, so the next construction sees
        /// a version mismatch, unless the config version is -1, and fetches from the server.
        /// In-memory lists stay as they are.
        /// </summary>
        public void ClearCache()
        {
            if (isDisabled || !isInitialized)
            {
                return;
            }

            DbAdapter.GetInstance().ClearGoals();

            PreferenceManager.getInstance().SetGoalVersion(-1);
        }

        /// <summary>
        /// Handles one event for HandleGoal. Run matches a snapshot of curGoals by type, restricted
        /// to goals with Cage 0 or bound to the user's current cage. Cases either recount from the
        /// current cage, add one, add one only when Value matches someValue or param4, or complete
        /// a one-shot goal.
        /// </summary>
        public class GoalHandleRunnable
        {
            public int goalType;
            public int coin;
            public int someValue;
            public string param4;

            /// <summary>
            /// Reused across runs; it is cleared before each snapshot so goals from an earlier
            /// event do not linger.
            /// </summary>
            private List<GoalData> currentTimeCurGoals = new List<GoalData>();

            public GoalHandleRunnable()
            {
            }

            public void Run()
            {
                var showSlider = false;
                currentTimeCurGoals.Clear();
                currentTimeCurGoals.AddRange(GoalManager.instance.curGoals);
                for (var i = 0; i < currentTimeCurGoals.Count; i++)
                {
                    var cur = currentTimeCurGoals[i];
                    // Short-circuiting means GetUserCurCage is read only for cage-bound goals;
                    // Cage is 1-based against the cage index.
                    if (cur.Cage != 0 && cur.Cage == DataManager.GetInstanse().GetUserCurCage().index + 1 || cur.Cage == 0)
                    {
                        if (goalType == cur.Type)
                        {
                            switch (goalType)
                            {
                                case Global.GOAL_TYPE_ITEM_SHOP_PLACE2:
                                    var count = DataManager.GetInstanse().GetUserCurCage().getItemCount();
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, count);
                                    break;
                                case Global.GOAL_TYPE_CAGE_WITH_SPECIE_ID:
                                case 14:
                                case 15:
                                case 16:
                                case 21:
                                case 22:
                                case 24:
                                case Global.GOAL_TYPE_FRIENDS_COUNT:
                                case Global.GOAL_TYPE_TOY_PLACE:
                                    // These types add one per event with no further match.
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    break;

                                case Global.GOAL_TYPE_REDEEM_CODE:
                                    // Counts only when the goal's param4 equals the passed code
                                    // exactly, using case-sensitive string equality.
                                    if (cur.goalParams != null && cur.goalParams.param4 != string.Empty && cur.goalParams.param4.Equals(param4))
                                    {
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    }
                                    break;
                                
                                case Global.GOAL_TYPE_COLOR_COUNT_BIRD:
                                    if (cur.goalParams != null)
                                    {
                                        var specieId2 = cur.Value;
                                        var specieCount2 = DataManager.GetInstanse().GetUserCurCage().GetBirdCountByColorCntAndSpecie(specieId2.ToString(),
                                            cur.goalParams.coloursCount);
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, specieCount2);
                                    }

                                    break;
                                case Global.GOAL_TYPE_DOG_BY_LEVEL_AND_GENE:
                                    // Counts when the goal's Value equals someValue and the level
                                    // passed in param4 is at least the goal's own param4: goal
                                    // "3", event "5", Value 7 and someValue 7 add one. Both
                                    // strings go through int.Parse, so callers must pass a numeric
                                    // param4 for this type.
                                    if (cur.goalParams != null && cur.goalParams.param4 != string.Empty
                                    && int.Parse(cur.goalParams.param4) <= int.Parse(param4) && cur.Value == someValue)
                                    {
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    }
                                    break;
                                case Global.GOAL_TYPE_INCREASE_CONTRACT_LEVEL:
                                    if (cur.Value <= someValue)
                                    {
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount +1);
                                    }
                                    break;
                                case Global.GOAL_TYPE_OPEN_CHEST:
                                    if (cur.Value == someValue)
                                    {
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount +1);
                                    }
                                    break;
                                case Global.GOAL_TYPE_CAGES_COUNT_BY_LEVEL:
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, DataManager.GetInstanse().GetCagesCountByCurrentLevel(cur.Value));
                                    break;
                                case Global.GOAL_TYPE_CLICK_LUCKY_WHEEL:
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    break;
                                case Global.GOAL_TYPE_CONQUER_LOCATION:
                                    if (cur.Value <= someValue)
                                    {
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount +1);
                                    }
                                    break;
                                case Global.GOAL_TYPE_PLAY_FINN_COUNT:
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount +1);
                                    break;
                                
                                case Global.GOAL_TYPE_CLAN_CHAT_TAGGED:
                                    if (cur.goalParams != null)
                                    {
                                        // Matches in either order: with goal Value 3 and param4
                                        // "8", an event of someValue 3 with param4 "8" counts, and
                                        // so does someValue 8 with param4 "3". param4 is parsed
                                        // only when the first pairing fails.
                                        if ((cur.Value == someValue 
                                             && cur.goalParams.param4.Equals(param4)) ||
                                            (cur.Value == int.Parse(param4)
                                             && cur.goalParams.param4.Equals(someValue.ToString())))
                                        { 
                                            showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                        }
                                    }
                                    
                                    break;
                                case Global.GOAL_TYPE_MERGE_TIER_GENE:
                                    var tmpGene = cur.Value;
                                    // The event's param4 is a tier raised by one before comparing:
                                    // event tier "2" matches a goal whose param4 is "3", when
                                    // Value also equals someValue.
                                    int newTier = int.Parse(param4);
                                    newTier += 1;
                                    if (tmpGene == someValue && cur.goalParams.param4.Equals(newTier.ToString()))
                                    {
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    }
                                    break;
                                case Global.GOAL_TYPE_MERGE_TIER:
                                    int tmpTier = cur.Value;
                                    if (tmpTier == someValue)
                                    {
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    }
                                    break;
                                case 38:
                                    if (cur.Value == someValue)
                                    {
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    }
                                    break;
                                case Global.GOAL_TYPE_COLORS_BASENAMES_COUNT:
                                    if (cur.goalParams != null && cur.goalParams.baseColoursNames != null &&
                                        Global.currentViewMode != Global.ViewMode.viewModeFriend)
                                    {
                                        var charId = cur.Value;
                                        var charCount = DataManager.GetInstanse().GetUserCurCage()
                                            .GetBirdWithExactColorCnt(charId.ToString(), cur.goalParams.baseColoursNames);
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, charCount);
                                    }

                                    break;
                                
                                // Both types store the current cage's count for the species in
                                // Value rather than adding to CurCount.
                                case Global.GOAL_TYPE_DIED:
                                case Global.GOAL_TYPE_HATCHED:
                                    var specieId = cur.Value;
                                    var specieCount = DataManager.GetInstanse().GetUserCurCage().getBirdCount(specieId);
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, specieCount);
                                    break;
                                case Global.GOAL_TYPE_ITEM_SHOP_PLACE:
                                    int itemId = cur.Value;
                                    int itemCount = DataManager.GetInstanse().GetUserCurCage().getItemCount(itemId);
                                    // The return value is not kept here, so this case never shows
                                    // the slider.
                                    GoalManager.instance.UpdateCountableGoal(cur, itemCount);
                                    break;
                                case 4:
                                case Global.GOAL_TYPE_CUBS_BY_GENE_COUNT:
                                case 47:
                                    // These types add one only when the goal's Value equals
                                    // someValue.
                                    if (cur.Value == someValue)
                                    {
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    }
                                    break;
                                case Global.GOAL_TYPE_BIRD_CATCHED:
                                    showSlider =GoalManager.instance.UpdateCountableGoal(cur,
                                        DataManager.GetInstanse().GetUserCurCage().getBirdCountById(cur.Value.ToString()));
                                    break;
                                case Global.GOAL_TYPE_DOG_BY_RARITY:
                                    showSlider =GoalManager.instance.UpdateCountableGoal(cur,
                                        DataManager.GetInstanse().GetDogsCountByRarity(cur.Value));
                                    break;
                                case Global.GOAL_TYPE_HATCHED_ADULT_BY_SPECIE:
                                    if (cur.Value == someValue)
                                    {
                                        var specieCountTmp = DataManager.GetInstanse().GetUserCurCage().getAdultBirdCountBySpecie(cur.Value);
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, specieCountTmp);
                                    }

                                    break;
                                case Global.GOAL_TYPE_BRED_BY_SPECIE:
                                    if (cur.Value == someValue)
                                    {
                                        var count2 = DataManager.GetInstanse().GetUserCurCage().GetBirdsToBreedBySpecie(cur.Value.ToString());
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, count2);
                                    }

                                    break;
                                case 13:
                                    break;
                                case Global.GOAL_TYPE_LEVEL_UP:
                                    GoalManager.instance.HandleLevelUp(cur);
                                    break;
                                case Global.GOAL_TYPE_CLAN_JOIN_CHAT:
                                    GoalManager.instance.HandleJoinChat(cur);
                                    break;
                                case 27:
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    break;
                                case 28:
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    break;
                                case 31:
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    break;
                                case 57:
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    break;
                                case Global.GOAL_TYPE_OPEN_PET_PROPERTY:
                                    GoalManager.instance.HandleOpenPetProperty(cur);
                                    break;
                                case 41:
                                    if (cur.Value == someValue)
                                    {
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    }
                                    break;
                                case 42:
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    break;
                                case 48:
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    break;
                                case 43:
                                    showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + 1);
                                    break;
                                // Adds the coin argument instead of one, when Value equals
                                // someValue.
                                case 44:
                                    if (cur.Value == someValue)
                                    {
                                        showSlider = GoalManager.instance.UpdateCountableGoal(cur, cur.CurCount + coin);
                                    }
                                    break;
                            }
                        }
                    }
                }

                // showSlider is overwritten by each assigning case, so the last such goal in the
                // snapshot decides whether the slider appears.
                if (showSlider)
                {
                    GameScene.instance.ShowGoalProgress();
                }

                // Returns this object to the pool last; once freed it can be handed to another
                // call, so nothing after this may use its fields.
                lock (GoalManager.instance.lockObject)
                {
                    GoalManager.instance.goalHandleRunnablePool.Free(this);
                }
            }
        }

        /// <summary>
        /// Handles one call to UpdateGoal. Unlike GoalHandleRunnable it does no cage filtering up
        /// front; cases compare Cage with arg3 themselves, match Value against arg2, and mostly
        /// store arg1 as the new count. None of its results show the slider.
        /// </summary>
        private class GoalUpdateRunnable
        {
            public int goalType;
            public int arg1;
            public int arg2;
            public int arg3;
            public object arg4;

            private List<GoalData> currentTimeCurGoals = new List<GoalData>();

            public GoalUpdateRunnable()
            {
            }

            public void Run()
            {
                currentTimeCurGoals.Clear();
                currentTimeCurGoals.AddRange(GoalManager.instance.curGoals);
                for (var i = 0; i < currentTimeCurGoals.Count; i++)
                {
                    GoalData cur = currentTimeCurGoals[i];
                    if (goalType == cur.Type)
                    {
                        switch (goalType)
                        {
                            // Types listed here are matched but left unchanged by this path.
                            case 15:
                            case Global.GOAL_TYPE_DIED:
                            case 22:
                            case Global.GOAL_TYPE_CLAN_CHAT_TAGGED:
                            case Global.GOAL_TYPE_CAGE_WITH_SPECIE_ID:
                            case 24:
                            case 16:
                            case 21:
                                break;
                            case Global.GOAL_TYPE_REDEEM_CODE:
                                if (cur.Value == arg2 && cur.Cage == arg3)
                                {
                                    GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                }

                                break;
                            case Global.GOAL_TYPE_TOY_PLACE:
                                if (cur.Cage == arg3)
                                {
                                    GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                }

                                break;
                            case Global.GOAL_TYPE_BIRD_CATCHED:
                            case Global.GOAL_TYPE_ITEM_SHOP_PLACE:
                            case Global.GOAL_TYPE_HATCHED:
                            case Global.GOAL_TYPE_CUBS_BY_GENE_COUNT:
                                if (cur.Value == arg2 && cur.Cage == arg3)
                                {
                                    GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                }

                                break;
                            case Global.GOAL_TYPE_HATCHED_ADULT_BY_SPECIE:
                                if (cur.Value == arg2 && cur.Cage == arg3)
                                {
                                    // Recounts adult birds from the current cage instead of
                                    // storing arg1.
                                    var specieCountTmp = DataManager.GetInstanse().GetUserCurCage().getAdultBirdCountBySpecie(cur.Value);
                                    GoalManager.instance.UpdateCountableGoal(cur, specieCountTmp);
                                }

                                break;
                            case Global.GOAL_TYPE_DOG_BY_RARITY:
                                GoalManager.instance.UpdateCountableGoal(cur, DataManager.GetInstanse().GetDogsCountByRarity(cur.Value));
                                break;
                            case Global.GOAL_TYPE_BRED_BY_SPECIE:
                                if (cur.Value == arg2 && cur.Cage == arg3)
                                {
                                    int age = DataManager.GetInstanse().GetUserCurCage()
                                        .GetBirdsToBreedBySpecie(cur.Value.ToString());
                                    GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                }

                                break;
                            case Global.GOAL_TYPE_ITEM_SHOP_PLACE2:
                                // Here the cage number arrives in arg2, not arg3.
                                if (cur.Cage == arg2)
                                {
                                    GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                }

                                break;
                            case Global.GOAL_TYPE_FRIENDS_COUNT:
                                // Stores arg1 as the friend count with no cage or value check.
                                GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                break;
                            case 13:
                            case 14:
                                break;
                            case Global.GOAL_TYPE_COLOR_COUNT_BIRD:
                                if (cur.goalParams != null)
                                {
                                    var specieId = cur.Value;
                                    var specieCount = DataManager.GetInstanse().GetUserCurCage().GetBirdCountByColorCntAndSpecie(specieId.ToString(),
                                        cur.goalParams.coloursCount);
                                    GoalManager.instance.UpdateCountableGoal(cur, specieCount);
                                }

                                break;
                            case Global.GOAL_TYPE_COLORS_BASENAMES_COUNT:
                                if (cur.goalParams != null && cur.goalParams.baseColoursNames != null &&
                                    Global.currentViewMode != Global.ViewMode.viewModeFriend)
                                {
                                    var charId = cur.Value;
                                    var charCount = DataManager.GetInstanse().GetUserCurCage()
                                        .GetBirdWithExactColorCnt(charId.ToString(), cur.goalParams.baseColoursNames);
                                    GoalManager.instance.UpdateCountableGoal(cur, charCount);
                                }

                                break;
                            case Global.GOAL_TYPE_LEVEL_UP:
                                GoalManager.instance.HandleLevelUp(cur);
                                break;

                            case Global.GOAL_TYPE_CLAN_JOIN_CHAT:
                                GoalManager.instance.HandleJoinChat(cur);
                                break;
                            case 27:
                                GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                break;
                            case 28:
                                GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                break;
                            case 36:
                                GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                break;
                            case 31:
                                GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                break;
                            
                            case Global.GOAL_TYPE_OPEN_PET_PROPERTY:
                                GoalManager.instance.HandleOpenPetProperty(cur);
                                break;
                            case 41:
                                if (cur.Value == arg2)
                                {
                                    GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                }

                                break;
                            case 42:
                            case 43:
                                break;
                            case 44:
                                if (cur.Value == arg2)
                                {
                                    GoalManager.instance.UpdateCountableGoal(cur, arg1);
                                }

                                break;
                        }
                    }
                }

                // Returned to the pool last, for the same reason as in GoalHandleRunnable.
                lock (GoalManager.instance.lockObject)
                {
                    GoalManager.instance.goalUpdateRunnablePool.Free(this);
                }
            }
        }
    }
}
