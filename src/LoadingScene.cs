/*
 * Drives the loading screen from launch until the switch to GameScene. Start fetches the behaviour
 * JSON files one at a time. When they are all in, the account is found in one of three ways: a
 * stored id, a Google sign-in, or a server check that either creates a new user or offers to
 * restore one. The user-info response is loaded into DataManager. The resources and inventory
 * responses then fill three parallel lists of bundle names, versions and types, and those bundles
 * are downloaded one after another. Response handlers mostly pass their Unity work to
 * RunOnMainThread, and Update acts each frame on the flags they set (restoring, isInitilized).
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using util;
using manager;
using data;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadingScene : GlobalScene {
    public GameObject supportKeyContainer;
    public UILabel userIdLabel;
    public UILabel supportKeyLabel;
    public UILabel versionTxt;
    public UILabel versionLabel;

    /// <summary>
    /// Account id used by GetUserInfo and RestoreUser. It is read from preferences or taken from
    /// the user_id in a check response.
    /// </summary>
    private string userId;
    /// <summary>
    /// Set when the last download in a chain finishes. While it is true, Update requests the
    /// GameScene load.
    /// </summary>
    private bool isInitilized;
    /// <summary>
    /// Set by CheckForNewUserSuccess when the server reports an existing account. Update shows the
    /// restore-or-new-game dialog once and then clears it.
    /// </summary>
    private bool restoring;
    /// <summary>
    /// current indexes downloadDataURL/downloadDataPath, curIndex indexes the three bundle lists,
    /// and jsonIndex indexes DogJsonLoader.downloadBehavioursNames. All three start at 0.
    /// </summary>
    private int current, curIndex, jsonIndex;
    /// <summary>
    /// Resources response kept from the network callback until processResources runs on the main
    /// thread.
    /// </summary>
    private IDictionary getResourcesJson;
    /// <summary>
    /// Parallel lists: the file at entry i of downloadDataURL is saved into the folder at entry i
    /// of downloadDataPath.
    /// </summary>
    private List<string> downloadDataURL, downloadDataPath;
    /// <summary>
    /// The three bundle lists are parallel. Every queueing method appends one name, one version and
    /// one type per entry, so index i in each describes the same bundle and all three keep equal
    /// length.
    /// </summary>
    private List<string> downloadBundleNames, downloadBundleTypes;
    private List<int> downloaBundleVersion;
    public Sprite loadingBg;
    public Camera cm;

    public UISlider progressBarSlider;
    private ProgressBar progressBar;

    public AlertDialog alertDialogScript {
        get;
        set;
    }

    /// <summary>
    /// Starts loading by clearing shop and goal singletons, drawing the background, recording
    /// device and start-time info, creating the download lists and requesting the first behaviour
    /// JSON. The rest of the chain runs from DownloadJsonCompleted. If anything throws, a log is
    /// sent and the remaining steps are skipped, including the label setup.
    /// </summary>
    public override void Start() {
        try {
            ShopDataManager.ClearInstance();
            GoalManager.ClearInstance();
            alertDialogScript = LayoutManager.GetInstance().GetLayoutByName<AlertDialog>(LayoutManager.ALERT_DIALOG);
            setBackground();
            base.Start();
            
            Global.deviceModel = SystemInfo.deviceModel;
            Global.osVersion = SystemInfo.operatingSystem;
            Global.playStartTime = Util.GetUnixTimestamp(DateTime.Now);
            PreferenceManager.getInstance().SetPlayStartTime(Global.playStartTime);
           
            Util.ComputeSize();
            // The lists are created before the first download is requested, so they exist before
            // any response handler appends to them.
            downloadDataURL = new List<string>();
            downloadDataPath = new List<string>();
            downloadBundleNames = new List<string>();
            downloaBundleVersion = new List<int>();
            downloadBundleTypes = new List<string>();
            // jsonIndex is 0 here, so this fetches the first behaviour name. DownloadJsonCompleted
            // advances through the rest.
            DogJsonLoader.getInstance().Downlaod(DogJsonLoader.getInstance().downloadBehavioursNames[jsonIndex], DownloadJsonCompleted);

            progressBar = progressBarSlider.GetComponent<ProgressBar>();
            supportKeyLabel.text  = StringsConstants.SUPPORT_KEY;
            versionLabel.text = StringsConstants.VERSION;
            versionTxt.text = Application.version;
                
        } catch (Exception e) {
            HttpClientManager.getInstance().SendLog(e);
            UnityEngine.Debug.LogException(e);
        }
    }

    // SUPPORT KEY CODE START
    public void ShowSupportKeyContainer() {
        supportKeyContainer.SetActive(true);

        // userData stays null until GetUserInfoSuccess has loaded it, so before then the id label
        // is left unchanged.
        if(DataManager.GetInstanse().userData != null) {
            userIdLabel.text = DataManager.GetInstanse().userData.id;
        }
    }

    public void HideSupportKeyContainer() {
        supportKeyContainer.SetActive(false);
    }
    // SUPPORT KEY CODE END

    public void CheckForNewUser() {
        // Sends the new-user check. CheckForNewUserSuccess then decides between creating and
        // restoring.
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += CheckForNewUserSuccess;
        HttpClientManager.getInstance().checkForNewUser(requestObject);
    }

    public void HideAlertDialog() {
        alertDialogScript.Hide();
    }

    /// <summary>
    /// Creates a sprite that draws behind default-order sprites (sortingOrder -1) and stretches it
    /// to cover the camera view. An orthographic camera shows 2 × orthographicSize world units
    /// vertically; using 2.25 makes the sprite 12.5% taller, and the width follows the screen
    /// aspect at that height. Example: size 5 on a 1920×1080 screen gives height 11.25 and width
    /// 20, so a 10×5 sprite is scaled by (2, 2.25).
    /// </summary>
    void setBackground()
    {
        GameObject bg = new GameObject("background");
        var sr = bg.AddComponent<SpriteRenderer>();
        sr.sortingOrder = -1;
        sr.sprite = loadingBg;
        float width = sr.sprite.bounds.size.x;
        float height = sr.sprite.bounds.size.y;
        float worldScreenHeight = cm.orthographicSize * 2.25f;
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        sr.transform.localScale = new Vector2(worldScreenWidth / width, worldScreenHeight / height);
    }

    /// <summary>
    /// Status 0 means there is no account to restore, so a new user is created. Any other status
    /// carries user_id. Here only the restoring flag is set, and Update shows the choice dialog on
    /// its next run.
    /// </summary>
    public void CheckForNewUserSuccess(object jsonObject) {
        IDictionary jsonMap = (IDictionary)jsonObject;

        if (int.Parse(jsonMap["status"].ToString()) == 0) {
            progressBar.changeStep(true);
            RunOnMainThread(newUser);
        } else {
            userId = jsonMap["user_id"].ToString();
            restoring = true;
        }
    }

    /// <summary>
    /// Dialog callback used when the player picks a new game instead of restoring.
    /// </summary>
    public void CreateNewUser() {
        progressBar.changeStep(true);
        newUser();
    }

    /// <summary>
    /// Hides the dialog it may have been called from, then resets local preferences and goals for a
    /// fresh account (goal version -1). It then requests user info with "-1" in the second
    /// argument, -1 in the coin, feather and experience positions, an 800×480 size, "en", and true
    /// in the flag that GetUserInfo sends as false. GetUserInfoSuccess handles the reply.
    /// </summary>
    public void newUser() {      
        HideAlertDialog();
        PreferenceManager.getInstance().SetHasName(false);
        PreferenceManager.getInstance().SetMusic(1);
        PreferenceManager.getInstance().SetSound(1);
        DbAdapter.GetInstance().ClearGoals();
        PreferenceManager.getInstance().SetGoalVersion(-1);
        
        int[] size = { 800, 480 };
        
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += GetUserInfoSuccess;
        HttpClientManager.getInstance().getUserInfo(
            null,
            "-1",
            null,
            -1,
            -1,
            -1L,
            size, 
            null,
            "en",
            true,
            requestObject
        );
    }
    
    /// <summary>
    /// Logs in as userId, sending the locally stored coins, feather and experience. long.Parse
    /// throws a FormatException if the stored experience string is not a whole number.
    /// </summary>
    public void GetUserInfo() {
        int[] size = new int[] { 800, 480 };
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += GetUserInfoSuccess;
        HttpClientManager.getInstance().getUserInfo(
            userId,
            null,
            null,
            PreferenceManager.getInstance().getCoins(),
            PreferenceManager.getInstance().getFeather(),
            long.Parse(PreferenceManager.getInstance().getExperience()),
            size, 
            null,
            "en",
            false,
            requestObject
        );
    }
    
    /// <summary>
    /// Rebuilds DataManager from the response on the main thread. If the server's updateVersion is
    /// above this build's APP_VERSION, only the update dialog is shown and this path goes no
    /// further. Otherwise timers are registered, cage ids are passed to the HTTP client, and
    /// GetResources continues the chain. ShowSupportKeyContainer runs after userData is set, so it
    /// can fill the id label.
    /// </summary>
    public void GetUserInfoSuccess(object jsonObject) {
        RunOnMainThread(() => {
            DataManager.ClearInstance();
            DataManager.GetInstanse().userData = new UserData((IDictionary)jsonObject);

            if (DataManager.GetInstanse().userData.configData.updateVersion > int.Parse(UtilConstants.APP_VERSION))
            {
                RunOnMainThread(CheckForceUpdate);
            }
            else {
                PreferenceManager.getInstance().saveUserData(true, true, true, true, true);
                AnalyticsManager.instance.SetUserProperties();
                AddUpdateable(DataManager.GetInstanse().userData.claimTimer);
                // The offer timer is registered only when an offer exists.
                if (SpecialOfferManager.GetInstance().OfferExists())
                {
                    AddUpdateable(SpecialOfferManager.GetInstance().offerTimer);
                }
                
                RunOnMainThread(DataManager.GetInstanse().userData.GetClaimedGoasIds);
                
                HttpClientManager.getInstance().SetSyncUserCageId(DataManager.GetInstanse().userData.cageData.userCageId);
                HttpClientManager.getInstance().cageOwnerId = DataManager.GetInstanse().userData.cageData.userId;       
                GetResources();
                NewsManager.GetInstance().Init();
                ShowSupportKeyContainer();
            }
        });
    }

    /// <summary>
    /// Shows the server's update text with one button that opens updateDialogUrl. onHide is null,
    /// so closing the dialog triggers nothing here.
    /// </summary>
    public void CheckForceUpdate()
    {
        DialogManager.GetInstance().ShowOkDialog(
            title: null,
            description: DataManager.GetInstanse().userData.configData.updateDialogText,
            okLblText: StringsConstants.update,
            okBtnClick: () => OpenUpdateUrl(),
            onHide: null
        );
    }

    public void OpenUpdateUrl()
    {
        Application.OpenURL(DataManager.GetInstanse().userData.configData.updateDialogUrl);
    }

    /// <summary>
    /// Stores the loaded user id in preferences and on the HTTP client, then asks for resources for
    /// Global.sizeString at "high" quality. GetResourcesSuccess receives the answer.
    /// </summary>
    public void GetResources() {
        PreferenceManager.SetUserId(DataManager.GetInstanse().userData.id);
        HttpClientManager.getInstance().userId = DataManager.GetInstanse().userData.id;
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += GetResourcesSuccess;
        HttpClientManager.getInstance().getResources(Global.sizeString, "high", requestObject);
    }

    /// <summary>
    /// The response is kept in getResourcesJson because processResources runs later on the main
    /// thread. A null response starts no further step.
    /// </summary>
    public void GetResourcesSuccess(object jsonObject) {
        getResourcesJson = (IDictionary)jsonObject;

        if (getResourcesJson != null) {
            RunOnMainThread(processResources);
        }
    }

    /// <summary>
    /// Sends the inventory request, which GetInventorySuccess parses.
    /// </summary>
    public void GetInventoryItems() {
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += GetInventorySuccess;
        HttpClientManager.getInstance().GetInventoryItems(requestObject);
    }

    /// <summary>
    /// Order matters: the bird and item bundles from the inventory response are appended to the
    /// lists before the first bundle download starts at curIndex (zero). If the download list is
    /// empty, the load completes at once.
    /// </summary>
    public void GetInventorySuccess(object jsonObject) {
        RunOnMainThread(() => {
            IDictionary jsonMap = (IDictionary)jsonObject;
            // Each parrot entry becomes a BirdData added to the inventory.
            IList<object> birdResultList = (List<object>)jsonMap["parrots"];
            for (int i = 0; i < birdResultList.Count; i++) {
                BirdData creature = new BirdData((IDictionary)birdResultList[i]);
                InventoryManager.GetInstance().setCreaturesList(creature);
            }
            IDictionary resources = (IDictionary)(jsonMap["resources"]);
            // Bundles are queued only when the response has a resources map. Birds are queued
            // before items here, the reverse of processResources.
            if (resources != null) {
                processBirdsAssetBundleResources((IDictionary) jsonMap["resources"]);
                processItemsAssetBundleResources((IDictionary) jsonMap["resources"]);
            }
            progressBar.changeStep(false);
            // Starts the sequential bundle chain. The item and theme lists below are filled within
            // the same main-thread call.
            DownloadCurrentBundle();

            IList<object> itemResultList = (List<object>)jsonMap["items"];
            for (int i = 0; i < itemResultList.Count; i++) {
                ItemData item = new ItemData((IDictionary)itemResultList[i]);
                InventoryManager.GetInstance().setItemsList(item);
            }

            IDictionary themesMap = (IDictionary)jsonObject;
            IList<object> themeResultList = (List<object>)themesMap["themes"];                
            // Themes are sorted by type into models, walls, floors or ceilings; any other type is
            // skipped.
            for (int i = 0; i < themeResultList.Count; i++) {
                ThemeData theme = new ThemeData((IDictionary)themeResultList[i]);
                if (theme.type.Equals("model")) {
                    InventoryManager.GetInstance().setModelsList(theme);
                } else if (theme.type.Equals("wall")) {
                    InventoryManager.GetInstance().setWallsList(theme);
                } else if (theme.type.Equals("floor")) {
                    InventoryManager.GetInstance().setFloorsList(theme);
                } else if (theme.type.Equals("ceiling")) {
                    InventoryManager.GetInstance().setCeilingsList(theme);
                }
            }  
        });
    }

    /// <summary>
    /// Restores the account in userId. It marks the tutorials as passed, sets name and sound
    /// preferences, flags a fresh connection, clears stored user data, then logs in through
    /// GetUserInfo. It is reached from the restore dialog, or directly once a Google-linked account
    /// is found.
    /// </summary>
    public void RestoreUser() {
        HideAlertDialog();
        progressBar.changeStep(true);
        PreferenceManager.SetUserId(userId);
        PreferenceManager.getInstance().SetOldTutorialPassed(true);
        PreferenceManager.getInstance().SetHasName(true);
        PreferenceManager.getInstance().SetMusic(1);
        PreferenceManager.getInstance().SetSound(1);
        PreferenceManager.getInstance().SetJustConnected(true);
        PreferenceManager.getInstance().ClearUserData();
        PreferenceManager.getInstance().SetTutorialPassed(true);

        GetUserInfo();
    }

    public override void Update() {
        try {
            base.Update();
            // The restore dialog is raised from this flag rather than inside the response handler.
            // Clearing the flag makes it appear once per response.
            if (restoring) {
                DialogManager.GetInstance().ShowAlertDialog(StringsConstants.restoringMessage, StringsConstants.restoreDesc, StringsConstants.restore, StringsConstants.newGame, false, new EventDelegate.Callback(RestoreUser), new EventDelegate.Callback(CreateNewUser), null, true);
                restoring = false;
            }
            // Set at the end of the download chain; the loading screen is left from here.
            if (isInitilized) {
                UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
            }

            // Escape opens the quit confirmation only when the alert dialog is not already open.
            if (Input.GetKeyDown(KeyCode.Escape) && !alertDialogScript.IsOpen) {
                DialogManager.GetInstance().ShowAlertDialog(null, StringsConstants.exitGameMessage, StringsConstants.quit, StringsConstants.cancel, false, new EventDelegate.Callback(() =>
                {
                    QuitApplication();
                }), new EventDelegate.Callback(() =>
                {
                    HideAlertDialog();
                }), null, true);
            }
        } catch (Exception e) {
            // isLogSent limits the remote log to the first exception caught here. Every exception
            // is still written to the Unity console.
            if (!isLogSent) {
                HttpClientManager.getInstance().SendLog(e);
                isLogSent = true;
            }
            UnityEngine.Debug.LogException(e);
        }        
    }
   
    /// <summary>
    /// Callback for plain file downloads. It advances current and fetches the next URL into its
    /// paired folder, and after the last pair it marks loading as finished. Because it increments
    /// first, each call fetches the entry after the one that just completed.
    /// </summary>
    void DownloadCompleted(string url) {
        current++;
        if (current < downloadDataURL.Count) {
            AssetManager.GetInstance().Download(downloadDataURL[current], downloadDataPath[current], true, DownloadCompleted);
        } else {
            isInitilized = true;
            progressBar.changeStep(true);
        }
    }

    /// <summary>
    /// Fetches the behaviour JSON files one at a time until jsonIndex reaches BEHAVIOURS_COUNT,
    /// then picks the account path. A stored user id logs in directly, a Google config build tries
    /// Google sign-in, and any other case asks the server whether a new user is needed. Example
    /// with a count of 3: the first two calls download indices 1 and 2, and the third moves on to
    /// the account step.
    /// </summary>
    void DownloadJsonCompleted(string name)
    {
        jsonIndex++;
        if (jsonIndex<DogJsonLoader.BEHAVIOURS_COUNT)
        {
            DogJsonLoader.getInstance().Downlaod(DogJsonLoader.getInstance().downloadBehavioursNames[jsonIndex], DownloadJsonCompleted);
        }
        else if (PreferenceManager.CheckUserId())
        {
            // Only the progress step is moved to the main thread; GetUserInfo is called directly
            // from this callback.
            RunOnMainThread(() =>
            {
                progressBar.changeStep(true);
            });
            userId = PreferenceManager.GetUserID();
            GetUserInfo();
        }
        else if (UtilConstants.CONFIG_VERSION.Equals(UtilConstants.GOOGLE_CONFIG_VERSION))
        {
            GoogleAuthenticateFirstTime();
        }
        else
        {
            CheckForNewUser();
        }    
    }
    
    /// <summary>
    /// Each finished bundle moves curIndex forward by one and starts the next.
    /// </summary>
    void DownloadAssetBundlesCompleted(string url) {
        curIndex++;
        DownloadCurrentBundle();
    }

    // Downloads the bundle at curIndex, or completes the load when none is left.
    void DownloadCurrentBundle() {
        if (curIndex < downloadBundleNames.Count) {
            // Name, version and type are read at the same index, which relies on the three lists
            // being parallel.
            AssetBundleManager.GetInstance().Download(downloadBundleNames[curIndex], downloaBundleVersion[curIndex], downloadBundleTypes[curIndex], DownloadAssetBundlesCompleted, GetProgress);
        } else {
            isInitilized = true;
            progressBar.changeStep(true);
        }
    }

    /// <summary>
    /// Progress hook for the current bundle request; a coroutine follows the WWW until it is done.
    /// </summary>
    public void GetProgress(WWW www)
    {
        StartCoroutine(progressStep(www));
    }

    IEnumerator progressStep(WWW www)
    {
        float previousValueForProgress = 0f;
        while (!www.isDone)
        {
            // Adds only the change since the previous frame, divided by the bundle count, so one
            // bundle moves the slider by at most 1/N. Example: with 4 bundles, progress readings
            // of 0.2 then 0.6 add 0.05 then 0.1.
            progressBar.changeSliderValue((www.progress - previousValueForProgress) / downloadBundleNames.Count);
            previousValueForProgress = www.progress;
            yield return 0;
        }
        yield return www;
    }

    /// <summary>
    /// Queues item, prologue, background, bird and dirt bundles in that order, which is also the
    /// download order, before the inventory request adds its own.
    /// </summary>
    private void processResources()
    {
        IDictionary jsonMap = getResourcesJson;   
        processItemsAssetBundleResources(jsonMap);
        setProcessPrologue(jsonMap);  
        processBackgroundAssetBundleResources(jsonMap);
        processBirdsAssetBundleResources(jsonMap);
        processDirtsAssetBundleResources(jsonMap);
        
        // The inventory request is sent only after these bundles are queued, so its own bundles
        // land after them in the lists.
        GetInventoryItems();
    }

    /// <summary>
    /// Queues bird image and XML downloads for DownloadCompleted, not for the bundle lists. Each
    /// image URL is the response's url prefix plus the file name, paired with a per-species folder
    /// under persistentDataPath/birds that is created if missing. XML URLs are paired with
    /// birds/birds_xmls.
    /// </summary>
    private void processBirdResources(IDictionary jsonObject) {
        string url = jsonObject["url"].ToString();
        DataManager.GetInstanse().birdPackPath = Application.persistentDataPath + "/birds";
        DataManager.GetInstanse().birdXmlPath = Application.persistentDataPath + "/birds/birds_xmls";
        List<object> birdsList = (List<object>)jsonObject["birds"];
        List<object> xmlsList = (List<object>)jsonObject["birds_xmls"];
        for (int i = 0; i < birdsList.Count; i++) {
            IDictionary birdMap = (IDictionary)birdsList[i];
            string specie = birdMap["specie"].ToString();

            string birdFolderPath = DataManager.GetInstanse().birdPackPath + "/" + specie;
            if (!Directory.Exists(birdFolderPath)) {
                Directory.CreateDirectory(birdFolderPath);
            }

            List<object> images = (List<object>)birdMap["images"];
            for (int j = 0; j < images.Count; j++) {
                string birdImageURL = url + images[j].ToString();
                downloadDataURL.Add(birdImageURL);
                downloadDataPath.Add(birdFolderPath);
            }
        }

        for (int i = 0; i < xmlsList.Count; i++) {
            string xmlUrl = url + xmlsList[i].ToString();

            if (!Directory.Exists(DataManager.GetInstanse().birdXmlPath)) {
                Directory.CreateDirectory(DataManager.GetInstanse().birdXmlPath);
            }

            downloadDataURL.Add(xmlUrl);
            downloadDataPath.Add(DataManager.GetInstanse().birdXmlPath);
        }
    }

    /// <summary>
    /// Queues one bundle per bird with the fixed type "dog". A missing bundle_name is queued as
    /// null and a missing version as 0.
    /// </summary>
    private void processBirdsAssetBundleResources(IDictionary jsonObject) {
        List<object> birdsList = (List<object>)jsonObject["birds"];
        for (int i = 0; i < birdsList.Count; i++) {
            IDictionary birdMap = (IDictionary)birdsList[i];
            string assetBundleName = Util.OptString(birdMap, "bundle_name", null);
            int assetBundleVersion = Util.OptInt(birdMap, "bundle_version", 0);
            string assetType = "dog";
            downloadBundleNames.Add(assetBundleName);
            downloaBundleVersion.Add(assetBundleVersion);
            downloadBundleTypes.Add(assetType);
        }
    }

    /// <summary>
    /// Same as the bird queue, but reads items_new and uses the fixed type "item".
    /// </summary>
    private void processItemsAssetBundleResources(IDictionary jsonObject) {
        List<object> itemList = (List<object>)jsonObject["items_new"];
        for (int i = 0; i < itemList.Count; i++) {
            IDictionary itemMap = (IDictionary)itemList[i];
            string assetBundleName = Util.OptString(itemMap, "bundle_name", null);
            int assetBundleVersion = Util.OptInt(itemMap, "bundle_version", 0);
            string assetType = "item";
            downloadBundleNames.Add(assetBundleName);
            downloaBundleVersion.Add(assetBundleVersion);
            downloadBundleTypes.Add(assetType);
        }
    }

    /// <summary>
    /// Reads trash_res. Unlike the bird and item queues, the type comes from each entry's
    /// bundle_type.
    /// </summary>
    private void processDirtsAssetBundleResources(IDictionary jsonObject) {
        List<object> dirtList = (List<object>)jsonObject["trash_res"];
        for (int i = 0; i < dirtList.Count; i++) {
            IDictionary dirtMap = (IDictionary)dirtList[i];
            string assetBundleName = Util.OptString(dirtMap, "bundle_name", null);
            int assetBundleVersion = Util.OptInt(dirtMap, "bundle_version", 0);
            string assetType = Util.OptString(dirtMap, "bundle_type", null);
            downloadBundleNames.Add(assetBundleName);
            downloaBundleVersion.Add(assetBundleVersion);
            downloadBundleTypes.Add(assetType);
        }
    }

    /// <summary>
    /// Keeps the full prologue list on AssetBundleManager, but queues only the bundles near the
    /// player's chapter.
    /// </summary>
    private void setProcessPrologue(IDictionary jsonObject)
    {
        AssetBundleManager.GetInstance().prologueList = (List<object>)jsonObject["prologue_res"];
        processPrologue(AssetBundleManager.GetInstance().prologueList);
    }

    /// <summary>
    /// Queues the entries whose index i satisfies chapter − 1 ≤ i ≤ chapter, where chapter is
    /// currentQuestChapterOnLoading, so userData must already be loaded. Example: chapter 3 skips 0
    /// and 1, queues 2 and 3, and stops at 4. Chapter 0 queues only entry 0.
    /// </summary>
    public void processPrologue(List<object> prologueList)
    {
        for (int i = 0; i < prologueList.Count; i++)
        {
            if (i + 1 < DataManager.GetInstanse().userData.currentQuestChapterOnLoading)
            {
                continue;
            }

            if (i > DataManager.GetInstanse().userData.currentQuestChapterOnLoading)
            {
                break;
            }

            IDictionary prologueMap = (IDictionary)prologueList[i];
            string assetBundleName = Util.OptString(prologueMap, "bundle_name", null);
            int assetBundleVersion = Util.OptInt(prologueMap, "bundle_version", 0);
            string assetType = Util.OptString(prologueMap, "bundle_type", null);
            downloadBundleNames.Add(assetBundleName);
            downloaBundleVersion.Add(assetBundleVersion);
            downloadBundleTypes.Add(assetType);
        }
    }
        
    /// <summary>
    /// Reads back_new and queues each background bundle with its own bundle_type.
    /// </summary>
    private void processBackgroundAssetBundleResources(IDictionary jsonObject)
    {
        List<object> backgroundList = (List<object>)jsonObject["back_new"];
        for (int i = 0; i < backgroundList.Count; i++)
        {
            IDictionary backgroundMap = (IDictionary)backgroundList[i];
            string assetBundleName = Util.OptString(backgroundMap, "bundle_name", null);
            int assetBundleVersion = Util.OptInt(backgroundMap, "bundle_version", 0);
            string assetType = Util.OptString(backgroundMap, "bundle_type", null);
            downloadBundleNames.Add(assetBundleName);
            downloaBundleVersion.Add(assetBundleVersion);
            downloadBundleTypes.Add(assetType);
        }
    }

    /// <summary>
    /// Records the theme URL, background name and folder in Global and DataManager. It adds the
    /// name to userThemeIdsDic with spine defaulting to true, leaving an existing entry unchanged.
    /// Each image URL is then queued with that folder for DownloadCompleted.
    /// </summary>
    private void processBackResources(IDictionary jsonObject) {
        string url = jsonObject["url"].ToString();
        Global.themeURL = url;
        IDictionary backMap = (IDictionary)jsonObject["back"];
        string name = backMap["name"].ToString();
        bool spine = Util.OptInt(backMap, "spine", 1) == 1;

        DataManager.GetInstanse().backGroundId = name;
        DataManager.GetInstanse().backgroundPath = Application.persistentDataPath + "/backgrounds/" + name;
        if (!DataManager.GetInstanse().userData.userThemeIdsDic.ContainsKey(name))
        {
            DataManager.GetInstanse().userData.userThemeIdsDic.Add(name, spine);
        }
        string backgroundFolderPath = DataManager.GetInstanse().backgroundPath;
        if (!Directory.Exists(backgroundFolderPath)) {
            Directory.CreateDirectory(backgroundFolderPath);
        }

        List<object> images = (List<object>)backMap["images"];
        for (int i = 0; i < images.Count; i++) {
            string backgroundImageURL = images[i].ToString();
            backgroundImageURL = url + backgroundImageURL;
            downloadDataURL.Add(backgroundImageURL);
            downloadDataPath.Add(backgroundFolderPath);
        }
    }

    /// <summary>
    /// Works like the bird image queue: per-item folders under persistentDataPath/items, with the
    /// URL prefix plus the image name.
    /// </summary>
    private void processItemResources(IDictionary jsonObject) {
        string url = jsonObject["url"].ToString();
        DataManager.GetInstanse().itemPackPath = Application.persistentDataPath + "/items";
        DataManager.GetInstanse().itemXmlPath = Application.persistentDataPath + "/items/items_xmls";
        List<object> itemList = (List<object>)jsonObject["items"];
        for (int i = 0; i < itemList.Count; i++) {
            IDictionary itemMap = (IDictionary)itemList[i];
            string name = itemMap["name"].ToString();
           
            string itemFolderPath = DataManager.GetInstanse().itemPackPath + "/" + name;
            if (!Directory.Exists(itemFolderPath)) {
                Directory.CreateDirectory(itemFolderPath);
            }

            List<object> images = (List<object>)itemMap["images"];
            for (int j = 0; j < images.Count; j++) {
                string itemImageURL = url + images[j].ToString();
                downloadDataURL.Add(itemImageURL);
                downloadDataPath.Add(itemFolderPath);
            }
        }
    }

    /// <summary>
    /// Tries Google sign-in. On success it marks the connect dialog as viewed and asks the server
    /// for an account linked to the Google id; on failure it falls back to CheckForNewUser. An
    /// exception from the Authenticate call itself is only logged.
    /// </summary>
    public void GoogleAuthenticateFirstTime()
    {
        try
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    PreferenceManager.getInstance().SetGooglePlusConnectDialogViewed(true);
                 
                    Debug.Log("Google auth -- GoogleAuthenticateFirstTime() success: Social.Active.localUser.id = " + Social.Active.localUser.id);
                    Debug.Log("Google auth -- GoogleAuthenticateFirstTime() success: Social.localUser.id = " + Social.localUser.id);

                    HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
                    requestObject.onSuccess += CheckForGoogleConnectedAccountSuccess;
                    HttpClientManager.getInstance().checkForGoogleConnectedAccount(Social.Active.localUser.id, requestObject);
                } else
                {
                    Debug.Log("Google auth --  GoogleAuthenticateFirstTime() NO success");
                    CheckForNewUser();
                }
            });
        } catch (Exception ex)
        {
            Debug.Log(ex.Message + "\n" + ex.StackTrace);
        }
    }

    /// <summary>
    /// Unlike CheckForNewUserSuccess, a found account is restored straight away without the restore
    /// dialog; status 0 creates a new user.
    /// </summary>
    public void CheckForGoogleConnectedAccountSuccess(object jsonObject)
    {
        Debug.Log("Google auth -- CheckForGoogleConnectedAccountSuccess");

        IDictionary jsonMap = (IDictionary)jsonObject;

        if (int.Parse(jsonMap["status"].ToString()) == 0)
        {
            progressBar.changeStep(true);
            Debug.Log("Google auth -- no connected account - create new one");
            RunOnMainThread(newUser);
        }
        else
        {
            userId = jsonMap["user_id"].ToString();
            Debug.Log("Google auth -- Restore the existing account " + userId);
            RunOnMainThread(RestoreUser);
        }
    }
}
