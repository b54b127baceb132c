/*
 * Manages rewarded video ads under a daily view limit. Init restores the persisted first-view time
 * and view count, skips networks that have used up their own view count, and wraps the rest in
 * Advert objects. The adverts are initialized one at a time, in order. A cached event or a
 * 10-second timeout moves curAdIndex on to the next one. RewardUser updates the persisted counts,
 * drops exhausted networks and runs the caller's reward action.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;
public class AdvertManager
{
    private static int maxVideosPerDay;
    private static long resetTimeSec;
    private static AdvertManager instance;
    private IList<Advert> Adverts = new List<Advert>();
    private Action RewardAction;
    public int viewCount;
    public long lastViewTime;
    public string curAdName = string.Empty;
    public bool adExists;
    private bool wasInited;
    public int curAdIndex;
    private AdvertManager()
    {

    }
    public static AdvertManager GetInstance()
    {
        if (instance == null)
        {
            instance = new AdvertManager();
        }
        return instance;
    }
    public void Init(IList videoAds)
    {
        // Runs once per manager, whichever path it takes.
        if (wasInited)
        {
            return;
        }
        wasInited = true;
        if (videoAds == null || videoAds.Count == 0)
        {
            NoAdsAvailable();
            return;
        }
        maxVideosPerDay = DataManager.GetInstanse().userData.configData.videoAdsLimit;
        resetTimeSec = DataManager.GetInstanse().userData.configData.videoAdsLimitDelayMin * 60;
        string fileAndCount = manager.PreferenceManager.getInstance().GetFirstVideoTimeAndCount();
        bool reset = false;
        if (fileAndCount != null && !fileAndCount.Equals(string.Empty))
        {
            IDictionary data = (IDictionary)Json.Deserialize(fileAndCount);
            if (data != null && data.Count != 0)
            {
                lastViewTime = long.Parse(data["time"].ToString());
                long curTime = Util.GetUnixTimestamp(DateTime.Now);
                // The difference is divided by 1000 before it is compared with seconds, so the
                // stored times are treated as milliseconds. For example, a delay of 1440 minutes
                // gives 86400 s, after which the counts reset.
                if ((curTime - lastViewTime) / 1000 >= resetTimeSec)
                {
                    reset = true;
                    viewCount = 0;
                }
                else
                    viewCount = int.Parse(data["count"].ToString());
            }
        }
        if (viewCount >= maxVideosPerDay)
        {
            NoAdsAvailable();
            return;
        }
        for (int i = 0; i < videoAds.Count; i++)
        {
            VideoAdData adData = new VideoAdData(videoAds[i] as IDictionary);
            // After a reset every network starts again at zero instead of its persisted count.
            int c = reset ? 0 : manager.PreferenceManager.getInstance().GetAdCountByName(adData.adName);
            if (c >= adData.viewCount)
                continue;
            Advert ad = null;
            if (adData.adName.Equals("unityads"))
                ad = new UnityAdvert(adData, c);
            else if (adData.adName.Equals("vungle"))
                ad = new VungleAdvert(adData, c);
            if (ad != null)
            {
                ad.onCachedAdEvent += AdCached;
                ad.onAdCompleteEvent += RewardUser;
                this.Adverts.Add(ad);
            }
        }
        if (Adverts.Count == 0)
        {
            NoAdsAvailable();
            return;
        }
        gameScene = GameScene.instance;
        StartTimer();
        // Only the first advert is initialized here. AdCached starts the following ones as each
        // one settles.
        Adverts[curAdIndex].Init();
    }
    Timer adTimer;
    GameScene gameScene;
    /// <summary>
    /// A timeout for the current advert. When it fires, TimerComplete treats that advert as settled
    /// so a slow network cannot stall the rest of the chain.
    /// </summary>
    public void StartTimer()
    {
        adTimer = new Timer(10.0f, false, true);
        adTimer.completeTimerHandler += TimerComplete;
        gameScene.AddUpdateable(adTimer);
    }
    public void TimerComplete()
    {
        if (curAdIndex >= Adverts.Count)
            return;
        AdCached(Adverts[curAdIndex]);
    }
    /// <summary>
    /// Ignores events from any advert but the current one. It stops the timeout, shows the
    /// free-reward button if this advert cached, and then moves to the next advert. The next advert
    /// is initialized only if it is not already cached.
    /// </summary>
    public void AdCached(Advert ad)
    {
        if (Adverts.IndexOf(ad) != curAdIndex)
        {
            return;
        }
        if (adTimer.isRuning() && gameScene != null)
            adTimer.Dispose(gameScene);
        if (ad.IsCached())
        {
            this.adExists = true;
            if (gameScene != null)
            {
                gameScene.ShowGetFreeSeastarBtn();
            }
        }
        if (++curAdIndex >= Adverts.Count)
        {
            return;
        }
        if (!Adverts[curAdIndex].IsCached())
        {
            if (gameScene != null)
                StartTimer();
            Adverts[curAdIndex].Init();
        }
    }
    /// <summary>
    /// The first view after a reset stamps lastViewTime, which stays fixed until the reset window
    /// passes. Time and count are saved as JSON with the keys "time" and "count".
    /// </summary>
    public void RewardUser(Advert ad)
    {
        long time = Util.GetUnixTimestamp(DateTime.Now);
        if (viewCount == 0 || lastViewTime == 0)
        {
            lastViewTime = time;
        }
        ++viewCount;
        IDictionary<string, object> tmp = new Dictionary<string, object>();
        tmp.Add("time", lastViewTime);
        tmp.Add("count", viewCount);
        manager.PreferenceManager.getInstance().SetFirstVideoTimeAndCount(Json.Serialize(tmp));
        // When the daily limit is reached, all adverts are dropped and the button is hidden. The
        // caller's reward action still runs.
        if (viewCount >= maxVideosPerDay)
        {        
            Adverts.Clear();
            NoAdsAvailable();
            if (RewardAction != null)
            {
                RewardAction();
            }
            return;
        }
        ad.curCount++;
        manager.PreferenceManager.getInstance().SetAdCountByName(ad.adData.adName, ad.curCount);
        if (ad.curCount >= ad.adData.viewCount)
        {
            int removedIndex = Adverts.IndexOf(ad);
            // Removing an advert that sits before curAdIndex moves the later ones down a place, so
            // the index is decremented to keep pointing at the same advert.
            if (removedIndex >= 0 && removedIndex < curAdIndex)
                curAdIndex--;
            Adverts.Remove(ad);
        }
        AnalyticsManager.instance.LogVideoAdComplete(ad);
        if (RewardAction != null)
        {
            RewardAction();
        }
    }
    /// <summary>
    /// Requires both a cache success and an advert that reports being ready.
    /// </summary>
    public bool AdExists()
    {
        if (!adExists)
            return false;
        for (int i = 0; i < Adverts.Count; i++)
        {
            if (Adverts[i].IsReady())
                return true;
        }
        return false;
    }
    /// <summary>
    /// Shows the first ready advert. onReward is kept so RewardUser can run it when the view
    /// completes.
    /// </summary>
    public void ShowAd(Action onReward)
    {
        this.RewardAction = onReward;
        for (int i = 0; i < Adverts.Count; i++)
        {
            if (Adverts[i].IsReady())
            {
                curAdName = Adverts[i].adData.adName;
                Adverts[i].Show();
                return;
            }
        }
    }
    public void NoAdsAvailable()
    {
        if (gameScene != null)
            gameScene.HideGetFreeSeastarBtn();
        this.adExists = false;
    }
}
