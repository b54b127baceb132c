/*
 * Loads cross-promotion ads and rewards the player for installing a promoted app. The constructor
 * spawns an icon object whose MonoBehaviour runs the download coroutine and later hops callbacks
 * onto the main thread. A server response reaches onSuccess, which builds the allAds table in
 * init(IList) and passes the video ad list to AdvertManager. init() then raises OnComplete, and
 * the handler InitData registered picks a weighted random ad whose images are loaded.
 * SetRewardTimer polls whether the current ad's package got installed and calls rewardUser, which
 * grants the reward only after the server confirms it.
 */
using manager;
using UnityEngine;
using UnityEngine.SceneManagement;
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using System;
using util;
public class AdManager
{
    /// <summary>
    /// The instantiated icon's script lends this plain class a MonoBehaviour for StartCoroutine and
    /// RunOnMainThread.
    /// </summary>
    public AdIconScript adIcon;
    private static AdManager instance;
    public bool showAds;
    public bool showVideoAds;
    private bool isIconDestroyed;
    public static readonly string AD_APP_ID = "adAppPackage";
    private Dictionary<int,AdData> allAds;
    private AdManager()
    {
        // AdManager is not a MonoBehaviour, so the prefab's component has to start the download
        // coroutine.
        adIcon = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/AdIcon")) as GameObject).GetComponent<AdIconScript>();
        adIcon.StartCoroutine(APIManager.GetInstance().Download());
    }
    public static AdManager GetInstance()
    {
        if (instance == null)
        {
            instance = new AdManager();
        }
        return instance;
    }
    public void DestroyAdIcon()
    {
        // The flag is only set inside the main-thread delegate, when the destroy actually runs.
        if (isIconDestroyed) return;
        adIcon.RunOnMainThread(
            delegate
            {
                isIconDestroyed = true;
                UnityEngine.Object.Destroy(adIcon.gameObject);
            }
            );
    }
    /// <summary>
    /// The next GetInstance builds a new manager, which instantiates another icon and restarts the
    /// download.
    /// </summary>
    public static void ClearInstance()
    {
        instance = null;
    }
    public bool isInitialized;
    
    public delegate void AdsComplete();
    public event AdsComplete OnComplete;
    public AdData adData;
    /// <summary>
    /// Registers the completion handler before anything else, so it is in place whenever init()
    /// later raises OnComplete.
    /// </summary>
    public void InitData(bool showAds, bool showVideoAds)
    {
        OnComplete += delegate ()
        {
            // getRandomAdId returns 0 when no ad can be picked, so only a positive id selects an
            // ad to show.
            int id = getRandomAdId();
            Debug.Log("adid = " + id);
            if (id > 0)
            {
                adData = allAds[id];
                AdImagesDataLoader.GetInstance().getAdIconsAndImages(adData, false);
            }
            else if (checkIfAdWasRewarded(id))
            {
                rewardUser(allAds[id]);
            }

        };
        this.showAds = showAds;
        this.showVideoAds = showVideoAds;
        // With ads off, no ads are requested and isInitialized stays false.
        if (!showAds)
        {
            isInitialized = false;
            return;
        }
        if (allAds == null)
        {
            APIManager.GetInstance().getAllAds();
        }
    }
    /// <summary>
    /// Marks the manager ready and runs every handler registered through InitData.
    /// </summary>
    private void init()
    {
        isInitialized = true;
        if (OnComplete != null)
        {
            OnComplete();
        }
    }
    /// <summary>
    /// Reports an app as installed when Android's PackageManager returns a launch intent for it. On
    /// other platforms, or if the call throws, the result is false.
    /// </summary>
    public bool checkIfPackageInstalled(string packageName)
    {
        bool installed = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                    AndroidJavaObject launchIntent = null;
                    try
                    {
                        launchIntent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("exception in launchintent: " + e.Message);
                    }
                    if (launchIntent != null)
                    {
                        installed = true;
                    }

                }
            }
        }
        return installed;
    }
    /// <summary>
    /// Polls every timeIntervalToCheckIfInstalled seconds whether adData's app is now installed.
    /// deltaTime restarts at zero for each new polling session.
    /// </summary>
    public void SetRewardTimer()
    {
        deltaTime = 0;
        // The previous polling timer is removed first, so only one check runs at a time.
        if (timer != null)
            GameScene.instance.RemoveUpdateable(timer);
        timer = new Timer(timeIntervalToCheckIfInstalled, true, true);
        timer.completeTimerHandler += delegate ()
        {
            if (Debug.isDebugBuild) Debug.Log("completeTimerHandler " + ++deltaTime);
            AdData mAdData = adData;
            bool installed = checkIfPackageInstalled(mAdData.packageName);
            bool rewarded = checkIfAdWasRewarded(mAdData.id);
            bool hasReward = !mAdData.rewardType.Equals(AdData.REWARD_TYPE_NONE);
            // The reward is given only for a rewarding ad that is installed and not yet rewarded,
            // while the game is in normal view mode. The timer is removed first so the reward
            // fires once.
            if (hasReward && installed && !rewarded && Global.currentViewMode == UtilConstants.SCENE_MODE_NORMAL)
            {
                GameScene.instance.RemoveUpdateable(timer);
                AnalyticsManager.instance.LogCrossPromotionAdComplete(AnalyticsManager.EVENT_CROSS_PROMOTION_VIEW, mAdData);
                rewardUser(mAdData);
            }
            // With the 5 s interval and cancelTimerInterval of 180, polling stops once
            // timer.seconds times deltaTime reaches 180.
            if (timer.seconds * deltaTime >= cancelTimerInterval)
            {
                GameScene.instance.RemoveUpdateable(timer);
            }
        };
        GameScene.instance.AddUpdateable(timer);
    }
    public bool checkIfAdWasRewarded(int id)
    {
        var ids = DataManager.GetInstanse().userData.rewardedAdIds;
        for (int i = 0; i < ids.Count; i++)
        {
            // Stored ids go through ToString and int.Parse, so entries saved either as numbers or
            // as numeric strings will match.
            if (id == int.Parse(ids[i].ToString()))
            {
                if (Debug.isDebugBuild) Debug.Log("checkifadinstalled true");
                return true;
            }
        }
        if (Debug.isDebugBuild) Debug.Log("checkifadinstalled false");
        return false;
    }
    int timeIntervalToCheckIfInstalled = 5;
    int cancelTimerInterval = 180;
    public Timer timer;
    int deltaTime;
    /// <summary>
    /// Builds allAds from the server's ad list and makes the first entry the default adData. Only
    /// ads whose app is not installed and that were never rewarded go into the table. Any exception
    /// in the outer block skips init(), so OnComplete is not raised.
    /// </summary>
    private void init(IList adsJsonArray)
    {
        try
        {
            var json = adsJsonArray[0] as Dictionary<string, object>;
            adData = new AdData(json);
            allAds = new Dictionary<int, AdData>(adsJsonArray.Count);
            for (int i = 0; i < adsJsonArray.Count; i++)
            {
                bool installed = false;
                AdData mData = new AdData(adsJsonArray[i]);
                try
                {
                    installed = checkIfPackageInstalled(mData.packageName);
                    // An ad whose id matches the stored AD_APP_ID and whose app is now installed
                    // counts as an install: it is logged and rewarded.
                    if (PlayerPrefs.GetString(AD_APP_ID).Equals(mData.id.ToString()) && installed)
                    {
                        AnalyticsManager.instance.LogCrossPromotionAdComplete(AnalyticsManager.EVENT_PROMOTION_INSTALL, mData);
                        rewardUser(mData);
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("exception in >>>>>>>>> : " + e.Message);
                }
                // If the inner block threw before the install check finished, installed stays
                // false and the ad is still offered.
                if (!installed)
                {
                    if (!DataManager.GetInstanse().userData.rewardedAdIds.Contains(mData.id))
                    {
                        allAds.Add(mData.id, mData);
                    }
                }
            }
            init();
        }
        catch (Exception e)
        {
            Debug.Log("exception in init: " + e.Message);
        }
    }

    /// <summary>
    /// Reports the reward to the server. Only the success callback, run on the main thread, applies
    /// it locally: it clears AD_APP_ID, resets the interstitial-served flag and, for feathers,
    /// grants rewardValue and shows a toast.
    /// </summary>
    public void rewardUser(AdData mAdData)
    {
        GameScene gameScene = GameScene.instance;
        APIManager.RequestObject requestObject = new APIManager.RequestObject();
        requestObject.onSuccess += delegate (object jsonObject)
        {
            gameScene.RunOnMainThread(delegate
            {
                PlayerPrefs.SetString(AD_APP_ID, string.Empty);
                manager.PreferenceManager.getInstance().SetInterstatialAdServed(mAdData.id, false);
                if (mAdData.rewardType.Equals(AdData.REWARD_TYPE_ITEM))
                {

                }
                else if (mAdData.rewardType.Equals(AdData.REWARD_TYPE_CREATURE))
                {
                }
                else if (mAdData.rewardType.Equals(AdData.REWARD_TYPE_FEATHER))
                {
                    ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_GET_REWARDED_FEATHER, mAdData.rewardValue, false);
                    Util.ShowToastMassage("You got " + mAdData.rewardValue.ToString() + " feathers as a reward", Color.white, UtilConstants.TOAST_TIME);
                }
            }
            );
        };
        requestObject.onError += delegate (string errorMessage)
        {
        };
        APIManager.GetInstance().setAdRewardRecieved(mAdData.id, mAdData.rewardType, mAdData.rewardValue, string.Empty, requestObject);

    }
    /// <summary>
    /// Weighted pick over allAds, in dictionary order. Example with A=2 and B=3: the total is 5 and
    /// r is drawn from 0 to 4. For r of 0 (raised to 1), 1 or 2 the loop stops after A, so count is
    /// 1, becomes 0 after count--, and A is picked. For r of 3 or 4 the loop runs past B, so count
    /// is 2, becomes 1, and B is picked.
    /// </summary>
    public int getRandomAdId()
    {
        int id = 0;
        int totalnumbers = 0;
        System.Random rand = new System.Random();
        try
        {
            foreach (var d in allAds)
            {
                totalnumbers += d.Value.probability;
            }
            int randomNumber = rand.Next(totalnumbers);
            int sum = 0;
            int count = 0;
            // Raising 0 to 1 makes the first loop add at least one weight before sum can reach
            // randomNumber.
            if (randomNumber == 0)
            {
                ++randomNumber;
            }
            foreach (var d in allAds)
            {
                if (sum >= randomNumber)
                {
                    break;
                }
                sum += d.Value.probability;
                count++;
            }
            // count is the number of weights added, so it is decremented to index the last ad that
            // was added.
            count--;
            int localC = 0;
            // A dictionary has no positional index, so the chosen position is found by walking it
            // again. If allAds is empty count is -1 and nothing matches, which leaves id at 0.
            foreach (var d in allAds)
            {
                if (localC++ == count)
                {
                    id = d.Key;
                    break;
                }
            }

        }
        catch (Exception)
        {

        }
        return id;
    }
    public Dictionary<int, AdData> getAllAds()
    {
        return allAds;
    }

    /// <summary>
    /// Handles the ad response on the main thread. It expects the lists "xpromotion" for
    /// cross-promotion and "video_ads" for video ads.
    /// </summary>
    public void onSuccess(object jsonObject)
    {
        adIcon.RunOnMainThread(
            delegate
            {
                IDictionary json = (IDictionary)jsonObject;
                IList xpromotion = json["xpromotion"] as IList;
                IList videoAds = json["video_ads"] as IList;
                if (!showAds)
                {
                    DestroyAdIcon();
                    AdvertManager.GetInstance().NoAdsAvailable();
                    return;
                }
                // An empty cross-promotion list leaves allAds unset and never raises OnComplete.
                if (xpromotion != null && xpromotion.Count != 0)
                    init(xpromotion);
                // Video ads are set up independently of cross-promotion, or the free-reward button
                // is hidden.
                if (showVideoAds)
                    AdvertManager.GetInstance().Init(videoAds);
                else
                    AdvertManager.GetInstance().NoAdsAvailable();
            });
    }
    public void onError(string response, Exception e)
    {

    }
}
