/*
 * Runs a single scene object that acts as the game's main-thread dispatcher and lifecycle hub.
 * Start creates the work lists, publishes itself through the static instance and to the HTTP, data
 * and logger singletons, activates Google Play Games and starts three download coroutines. Each
 * frame, Update calls every registered Updateable, moves delegates queued by RunOnMainThread into
 * the run list, then runs and clears them. The lists exist only after Start, so queuing or
 * registering earlier hits a null list. RestartGame and ClearGameData reset the manager
 * singletons, and QuitApplication saves the notification setting before exiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using manager;
using System.Xml.Serialization;
using logger;
using util;
using UnityEngine.SceneManagement;
using GooglePlayGames;

public class GlobalScene : MonoBehaviour
{


    /// <summary>
    /// Read and written only inside Update and CleareRunnables; refilled from temporaryRunnable
    /// each frame and emptied after its delegates run.
    /// </summary>
    private IList<Runnable> RunnableList;
    private IList<Updateable> UpdateableList;
    /// <summary>
    /// Hand-off queue that RunOnMainThread and Update share; every access takes a lock on the list
    /// itself.
    /// </summary>
    private IList<Runnable> temporaryRunnable;
    public delegate void Runnable();
    protected bool isLogSent = false;
    public static GlobalScene instance;
	public virtual void Start () {
		RunnableList = new List<Runnable> ();
        UpdateableList = new List<Updateable>();
        temporaryRunnable  = new List<Runnable>();
        instance = this;
        HttpClientManager.getInstance ().globalScene = this;
        DataManager.GetInstanse ().scene = this;
        logger.Logger.GetInstance ().globalScene = this;

        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        // These coroutines run on this component, so OnDestroy stopping all coroutines also ends
        // any unfinished downloads.
        StartCoroutine (AssetManager.GetInstance().Download ());
        StartCoroutine (AssetBundleManager.GetInstance().Download ());
        
        StartCoroutine(DogJsonLoader.getInstance().Download());


    }
	
	public virtual void Update () {
        if (UpdateableList != null)
        {
            // Count is read again on each pass, so an Updateable added during the loop is called
            // in the same frame; a removal shifts later entries down by one index.
            for (int i = 0; i < UpdateableList.Count; i++)
            {
                UpdateableList[i].Update();
            }
        }

        if (temporaryRunnable != null) {
            // Requests' threads queue their replies while the main thread moves them, so both
            // hold the list's lock.
            lock (temporaryRunnable)
            {
                // Copying and clearing under one lock means a delegate queued meanwhile either
                // lands in this batch or waits whole for the next frame.
                for (int i = 0; i < temporaryRunnable.Count; i++)
                {
                    RunnableList.Add(temporaryRunnable[i]);
                }
                temporaryRunnable.Clear();
            }
        }

        if (RunnableList != null) {
            // A delegate that calls RunOnMainThread lands in the queue, not this list, so it runs
            // next frame.
            for (int i = 0; i < RunnableList.Count; i++)
            {
                // A throwing delegate is logged and reported, and the remaining delegates still
                // run this frame.
                try
                {
                    RunnableList[i].Invoke(); 
                }
                catch (Exception e)
                {
                    Debug.LogError (e.Message + "\n" + e.StackTrace);
                    HttpClientManager.getInstance().SendLog(e);
                }
            }
            RunnableList.Clear();
        }
	}

    /// <summary>
    /// Drops all pending delegates and all Updateables; only the shared queue needs the lock.
    /// </summary>
    public void CleareRunnables()
    {
        lock (temporaryRunnable)
        {
            temporaryRunnable.Clear();
        }
        UpdateableList.Clear();
        RunnableList.Clear();
    }

    /// <summary>
    /// Clears the singletons before loading the "Loading" scene, so that scene starts with fresh
    /// managers.
    /// </summary>
    public static void RestartGame()
    {
        ClearGameData();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
    }

    public static void ClearGameData()
    {
        AvailableFundsSpendingManager.ClearInstance();
        QuestsBreedManager.ClearInstance();
        ClanChatManager.ClearInstance();
        ClanManager.ClearInstance();
        DialogManager.ClearInstance();
        FacebookManager.ClearInstance();
        GoalManager.ClearInstance();
        HttpClientManager.ClearInstance();
        InventoryManager.ClearInstance();
        LayoutManager.ClearInstance();
        PreferenceManager.ClearInstance();
        PurchaseManager.ClearInstance();
        ShopDataManager.ClearInstance();
        SoundManager.ClearInstance();
        OldTutorialManager.ClearInstance();
        UnlockedGoodsManager.ClearInstance();
        AssetBundleManager.ClearInstance();
        AssetManager.ClearInstance();
        AdManager.ClearInstance();
        APIManager.ClearInstance();
        ChestManager.ClearInstance();
        QuestsManager.ClearInstance();
        QuestsBreedManager.ClearInstance();
        RewardManager.ClearInstance();
        Purchaser.ClearInstance();
        DogSoundsManager.ClearInstance();
        FriendsManager.ClearInstance();   
        GameModeManager.ClearInstance();
        CleanManager.ClearInstance();
        TutorialManager.ClearInstance();
        GiftGameObject.ClearInstance();
        FoodDelivery.ClearInstance();
        CurrencyCollectorFactory.ClearInstance();
        QuestButton.ClearInstance();
        ParticlesManager.ClearInstance();
        NotificationManager.ClearInstance();
        NewsManager.ClearInstance();
        GoogleAchievementsManager.ClearInstance();
        ActionManager.ClearInstance();
        AnalyticsManager.ClearInstance();
        DbAdapter.ClearInstance();

        // Besides the singletons, the view mode is set back to the user's own view.
        Global.currentViewMode = Global.ViewMode.viewModeUser;

    }

    public virtual void OnDestroy()
    {
        StopAllCoroutines();
    }

    public void RunOnMainThread(Runnable run) {
        // The same delegate queued twice before the next frame runs only once. A delegate already
        // moved into the run list can be queued again.
        // Requests' threads queue their replies here while the main thread moves them (Update),
        // so both hold the list's lock.
        lock (temporaryRunnable)
        {
            if (!(temporaryRunnable.Contains(run)))
            {
                temporaryRunnable.Add(run);
            }
        }
    }

    /// <summary>
    /// Unlike RunOnMainThread there is no duplicate check, so an object added twice is updated
    /// twice per frame.
    /// </summary>
    public void AddUpdateable (Updateable updateable) {
        UpdateableList.Add (updateable);
    }

    public void RemoveUpdateable (Updateable updateable) {
        // List.Remove takes out only the first matching entry.
        UpdateableList.Remove (updateable);
    }

    public virtual void QuitApplication()
    {
        // The notification setting is written only when a NotificationManager instance exists.
        if(NotificationManager.instance != null)
        {
            NotificationManager.instance.SetNotificationsEnabled(PreferenceManager.getInstance().IsNotificationsEnabled());
        }

        Application.Quit();
    }
}
