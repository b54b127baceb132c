/*
 * A singleton that drives sequential downloads of game resources. These are asset bundles for
 * birds, items and backgrounds named by the server's resources listing, plus plain image files for
 * birds and items. Pending work lives in parallel lists that share an index: bundle name, version
 * and type, or URL and destination path. A cursor (curIndex or current) advances in each
 * completion callback, which then starts the next download; when the list runs out, it sets
 * isInitilized and invokes onSuccess. loadCageResourcesAsync starts the main flow: the listing
 * arrives in GetResourcesSuccess, and processResources runs on the scene's main thread to fill the
 * bundle lists and start the chain. Reset empties the lists and cursors. The single-download entry
 * points call it first, so starting one replaces whatever queue was being worked through. Textures
 * and Spine materials are also cached by path.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using data;
using util;

namespace loader
{
    public class DataLoader
    {
		/// <summary>
		/// A parameterless callback that signals that a whole queue has finished.
		/// </summary>
		public delegate void OnDataLoadSuccess ();

		/// <summary>
		/// The raw listing from the server. processResources reads it later, on the main thread.
		/// </summary>
		IDictionary getResourcesJson;
        public List<string> downloadDataURL = new List<string>();
        public List<string> downloadDataPath = new List<string>();

		//for asset bundle
		List<string> downloadBundleNames = new List<string> ();
		/// <summary>
		/// Parallel to downloadBundleNames and downloadBundleTypes: index i of the three lists
		/// describes one bundle.
		/// </summary>
		List<int> downloaBundleVersion = new List<int> ();
		List<string> downloadBundleTypes = new List<string> ();

		/// <summary>
		/// Parallel to the bundle lists, but filled only by the per-user dog bundle path.
		/// </summary>
		List<string> userItemIds = new List<string> ();

		bool isInitilized = false;
		public OnDataLoadSuccess onSuccess;
		/// <summary>
		/// current walks downloadDataURL and downloadDataPath, and curIndex walks the bundle lists.
		/// Both start at 0 and are only reset by Reset.
		/// </summary>
		int current = 0;
        int curIndex = 0;

		/// <summary>
		/// Completion callbacks keyed by user bird id. This class only adds entries, and only when
		/// the id is not already present, so the first callback registered for an id is the one
		/// kept.
		/// </summary>
		public Dictionary<string,OnDataLoadSuccess> onSuccessDictionary = new Dictionary<string, OnDataLoadSuccess> ();

		 /// <summary>
		 /// Private, so instances come only from getInstance. It loads the placeholder texture from
		 /// Resources/Textures/NoImage.
		 /// </summary>
		 DataLoader () {
			noImage = Resources.Load<Texture2D> ("Textures/NoImage");
		}

		private static DataLoader instance = null;
		public Dictionary<string, UnityEngine.Texture2D> textures = new Dictionary<string, UnityEngine.Texture2D>();
		public Dictionary<string, Material[]> allMaterials = new Dictionary<string, Material[]> ();
        public Texture2D noImage;
		public GlobalScene scene { get; set; }

		/// <summary>
		/// AssignScene runs on every call, not just on creation, so a scene that did not exist when
		/// the instance was built is picked up on a later call.
		/// </summary>
		public static DataLoader getInstance() {
			if(instance == null){
				instance = new DataLoader();
			}
			AssignScene ();
			return instance;
		}

        /// <summary>
        /// Deletes the files and child directories depth-first, then the folder itself.
        /// </summary>
        public static void ClearDir(string path)
        {
            // Directory.Delete without the recursive flag needs an empty folder, which is why
            // files and subfolders are removed first. The delete runs even when path is missing,
            // and then it throws DirectoryNotFoundException.
            if (Directory.Exists(path)) {
                String[] childFiles = Directory.GetFiles(path);
                for(int i=0; i < childFiles.Length; i++) {
                    File.Delete(childFiles[i]);
                }
                String[] childDirs = Directory.GetDirectories(path);
                for(int i=0; i < childDirs.Length; i++) {
                    ClearDir(childDirs[i]);
                }
            }
            Directory.Delete(path);
        }

        /// <summary>
        /// Once a scene is set, it is kept. Otherwise GameScene.instance is preferred over a
        /// LoadingScene on the main camera. If neither exists, scene stays null.
        /// </summary>
        private static void AssignScene () {
			if (instance.scene != null) {
				return;
			}
			if (GameScene.instance != null) {
				instance.scene = GameScene.instance;
			}else if (Camera.main.GetComponent<LoadingScene>() != null) {
				instance.scene = Camera.main.GetComponent<LoadingScene>();
			}
		}

		/// <summary>
		/// Leaves onSuccessDictionary, textures and allMaterials untouched.
		/// </summary>
		public void Reset () {
			getResourcesJson = null;
			downloadDataURL.Clear ();
			downloadDataPath.Clear ();
			downloadBundleNames.Clear ();
			downloaBundleVersion.Clear ();
			downloadBundleTypes.Clear ();
			userItemIds.Clear ();
			isInitilized = false;
			onSuccess = null;
			current = 0;
            curIndex = 0;
            downloadedPathList.Clear();
		}

		/// <summary>
		/// When the game is paused, the texture and material caches are emptied and the shop dialog
		/// is refreshed instead of calling Reset, so the queued lists and cursors carry over into
		/// this load.
		/// </summary>
		public void loadCageResourcesAsync (data.CageData cageData, OnDataLoadSuccess onSuccess) {
			if (InputController.gamePaused) {
				textures.Clear ();
				allMaterials.Clear ();
				GameScene.instance.ShopDialogScript.UpdateObjects ();
				InputController.gamePaused = false;
			}else {
				Reset ();
			}
			this.onSuccess = onSuccess;
			manager.HttpClientManager hcManager = manager.HttpClientManager.getInstance();
			manager.HttpClientManager.RequestObject request = new manager.HttpClientManager.RequestObject();
			// The listing is delivered to GetResourcesSuccess.
			request.onSuccess += GetResourcesSuccess;

			hcManager.getResources(Global.sizeString, "high", request);

		}

		/// <summary>
		/// The listing is handed to the scene's main-thread queue before any file or Unity work is
		/// done. A null listing schedules nothing, so onSuccess is never invoked for that load.
		/// </summary>
		public void GetResourcesSuccess (System.Object jsonObject) {
			getResourcesJson = (IDictionary)jsonObject;
			if (getResourcesJson != null) {
				scene.RunOnMainThread (processResources);
			}
		}

		private void processResources () {
			IDictionary jsonObject = getResourcesJson;

			// Bundles are queued birds first, then items, then backgrounds, and are downloaded in
			// that order. If a section throws, entries added before the throw stay queued and
			// later sections are skipped, but the chain below still starts with what was queued.
			try {
                processBirdsAssetBundleResources(jsonObject);
                processItemsAssetBundleResources (jsonObject);
				processBackgroundAssetBundleResources (jsonObject);
			} catch (Exception e) {
				Debug.Log (e.StackTrace);
				GlobalScene gs = Camera.main.GetComponent<LoadingScene> ();
				if (gs == null) {
					gs = GameScene.instance;
				}

				manager.DialogManager.GetInstance ().ShowSomethingWentWrong ();

				manager.HttpClientManager.getInstance ().SendLog (e);
			}
			// Starts the chain at curIndex; each completion callback starts the next one. If
			// nothing was queued, the load completes at once.
			DownloadCurrentBundle ();
		}

        /// <summary>
        /// Fills the shared URL and path lists with one pair per image, without starting any
        /// download. For example, a breed with specie "x" and image "a.png" adds baseURL + "a.png"
        /// with destination persistentDataPath/birds/x. The pack paths are stored in DataManager
        /// even when "birds" is missing and the method returns early.
        /// </summary>
        public void processBirdResources (IDictionary jsonObject)
        {
            string baseURL = jsonObject["url"].ToString();
            DataManager.GetInstanse().birdPackPath = Application.persistentDataPath + "/birds";
            DataManager.GetInstanse().birdXmlPath = Application.persistentDataPath + "/birds/birds_xmls";
            List<object> breeds = (List<object>)jsonObject["birds"];
            List<object> breedXmls = (List<object>)jsonObject["birds_xmls"];
            if (breeds == null)
            {
                return;
            }
            for (int i = 0; i < breeds.Count; i++)
            {
                IDictionary breed = (IDictionary)breeds[i];
                String specie = breed["specie"].ToString();

                String packagePath = DataManager.GetInstanse().birdPackPath + "/" + specie;
                // create the directory if it does not exist
                if (!Directory.Exists(packagePath))
                {
                    Directory.CreateDirectory(packagePath);
                }
                
                List<object> images = (List<object>)breed["images"];
                for (int j = 0; j < images.Count; j++)
                {
                    String imageURL = baseURL + images[j].ToString();
                    downloadDataURL.Add(imageURL);
                    downloadDataPath.Add(packagePath);
                }
            }
        }

        /// <summary>
        /// Stores the base URL as the theme URL and the background name as the current background
        /// id. Each image is queued into the background's folder.
        /// </summary>
        private void processBackResources (IDictionary jsonObject)  { 
            String baseURL = jsonObject ["url"].ToString ();
            Global.themeURL = baseURL;
            IDictionary back = (IDictionary)jsonObject["back"];

            string bakcId = back ["name"].ToString ();
            // A missing "spine" key defaults to 1, which reads as true.
            bool isSpine = Util.OptInt (back, "spine", 1) == 1 ? true : false;
            DataManager.GetInstanse ().backGroundId = bakcId;
            DataManager.GetInstanse ().backgroundPath = Application.persistentDataPath + "/backgrounds/" + bakcId;
            // An id already in userThemeIdsDic keeps its earlier spine flag.
            if (!DataManager.GetInstanse ().userData.userThemeIdsDic.ContainsKey (bakcId)) {
                DataManager.GetInstanse ().userData.userThemeIdsDic.Add (bakcId, isSpine);
            }

            string bgPath = DataManager.GetInstanse().backgroundPath;

			if (!System.IO.Directory.Exists (bgPath)) {
				System.IO.Directory.CreateDirectory (bgPath);
			}
            List<object> images = (List<object>)back["images"];
                for (int j = 0; j < images.Count; j++) {
                    String imageURL = baseURL + images[j].ToString();

                    downloadDataURL.Add(imageURL);
                    downloadDataPath.Add(bgPath);
                }
        }

        /// <summary>
        /// The first pair queued is the items XML, saved into itemXmlPath, ahead of every item's
        /// images.
        /// </summary>
        private void processItemResources (IDictionary jsonObject)  { 
            String baseURL = jsonObject ["url"].ToString ();
			DataManager.GetInstanse ().itemPackPath = Application.persistentDataPath + "/items";
            DataManager.GetInstanse().itemXmlPath = Application.persistentDataPath + "/items/items_xmls";
            String itemsXmlURL = baseURL + jsonObject["items_xmls"].ToString();

                if (!Directory.Exists (DataManager.GetInstanse().itemXmlPath)) {
                    Directory.CreateDirectory (DataManager.GetInstanse().itemXmlPath);
                }

                downloadDataURL.Add (itemsXmlURL);
            
                downloadDataPath.Add (DataManager.GetInstanse().itemXmlPath);

                List<object> items = (List<object>)jsonObject["items"];
                for (int i = 0; i < items.Count; i++) {
                    IDictionary item = (IDictionary) items[i];
                    string itemName = item ["name"].ToString ();

                    string itemPackPath = DataManager.GetInstanse ().itemPackPath + "/" + itemName;

                    if (!Directory.Exists (itemPackPath)) {
                        Directory.CreateDirectory (itemPackPath);
                    }
                    
                    List<object> images = (List<object>)item ["images"];
                    for (int j = 0; j < images.Count; j++) {
                        String imageURL = baseURL + images [j].ToString ();

                        downloadDataURL.Add (imageURL);
                        downloadDataPath.Add (itemPackPath);
                    }
                }
        }

        /// <summary>
        /// Uses its own DownloadBirdData queue rather than the shared lists, so it neither calls
        /// Reset nor disturbs a running chain. The bird's image list must be non-empty, because
        /// element 0 is read without a check.
        /// </summary>
        public void DownloadBirdResources(IDictionary jsonObject, OnDataLoadSuccess onSuccess)
        {
            String baseURL = jsonObject["url"].ToString();
            DataManager.GetInstanse().birdPackPath = Application.persistentDataPath + "/birds";
            DataManager.GetInstanse().birdXmlPath = Application.persistentDataPath + "/birds/birds_xmls";
            IDictionary breed = (IDictionary)jsonObject["bird"];
            String specie = breed["specie"].ToString();
            String packagePath = DataManager.GetInstanse().birdPackPath + "/" + specie;
            // create the directory if it does not exist
            if (!Directory.Exists(packagePath))
            {
                Directory.CreateDirectory(packagePath);
            }

            List<object> downImages = (List<object>)breed["images"];
            DownloadBirdData birdData = new DownloadBirdData(onSuccess);
            for (int j = 0; j < downImages.Count; j++)
            {

                String imageURL = baseURL + downImages[j].ToString();

                birdData.downloadDataURL.Add(imageURL);
                birdData.downloadDataPath.Add(packagePath);
            }
            manager.AssetManager.GetInstance().Download(birdData.downloadDataURL[0], birdData.downloadDataPath[0], true, birdData.DownloadCompleted);
        }

        /// <summary>
        /// Relies on DataManager's itemPackPath, which processItemResources sets. Reset puts
        /// current at 0, and DownloadCompleted then walks the images one by one.
        /// </summary>
        public void DownloadItemsResources(IDictionary jsonObject, OnDataLoadSuccess onSuccess)
        {
            Reset();
            this.onSuccess = onSuccess;
            String baseURL = jsonObject["url"].ToString();
            IDictionary item = (IDictionary)jsonObject["item"];
            List<object> images = (List<object>)item["images"];
            string itemName = item["name"].ToString();

            string itemPackPath = DataManager.GetInstanse().itemPackPath + "/" + itemName;

            if (!Directory.Exists(itemPackPath))
            {
                Directory.CreateDirectory(itemPackPath);
            }

            for (int j = 0; j < images.Count; j++)
            {
                String imageURL = baseURL + images[j].ToString();
                downloadDataURL.Add(imageURL);
                downloadDataPath.Add(itemPackPath);
            }

            manager.AssetManager.GetInstance().Download(downloadDataURL[current], downloadDataPath[current], true, DownloadCompleted);
        }

		/// <summary>
		/// Queues a single bundle at curIndex 0. When it completes, DownloadAssetBundlesCompleted
		/// raises curIndex to 1, which is past the end, so onSuccess fires.
		/// </summary>
		public void DownloadItemAssetBundle (data.ItemData data, string type, OnDataLoadSuccess onSuccess) {
			Reset ();
			this.onSuccess = onSuccess;
			string _bundleName = data.bundleName;
			int _bundleVersion = data.version;
			string _type = type;

			downloadBundleNames.Add (_bundleName);
			downloaBundleVersion.Add (_bundleVersion);
			downloadBundleTypes.Add (_type);

			manager.AssetBundleManager.GetInstance ().Download (downloadBundleNames [curIndex], downloaBundleVersion [curIndex],
				downloadBundleTypes [curIndex], DownloadAssetBundlesCompleted);
		}

		/// <summary>
		/// Works the same way as DownloadItemAssetBundle, except that the bundle type comes from
		/// the ThemeData.
		/// </summary>
		public void DownloadThemesAssetBundle (data.ThemeData data, OnDataLoadSuccess onSuccess) {
			Reset ();
			this.onSuccess = onSuccess;
			string _bundleName = data.bundleName;
			int _bundleVersion = data.bundleVersion;
			string _type = data.type;

			downloadBundleNames.Add (_bundleName);
			downloaBundleVersion.Add (_bundleVersion);
			downloadBundleTypes.Add (_type);

			manager.AssetBundleManager.GetInstance ().Download (downloadBundleNames [curIndex], downloaBundleVersion [curIndex],
				downloadBundleTypes [curIndex], DownloadAssetBundlesCompleted);
		}

		public void DownloadBirdAssetBundle (data.BirdData data, OnDataLoadSuccess onSuccess) {
            DownloadBirdAssetBundle (data.bundleName, data.version, data.userBirdId, onSuccess);
		}

        /// <summary>
        /// Reset does not touch onSuccessDictionary, so a second call for the same userBirdId keeps
        /// the first callback.
        /// </summary>
        public void DownloadBirdAssetBundle(string bundleName, int bundleVersion, string userBirdId, OnDataLoadSuccess onSuccess)
        {
            Reset();
            if (!onSuccessDictionary.ContainsKey (userBirdId)) {
				onSuccessDictionary.Add (userBirdId, onSuccess);
			}
			string _type = "dog";

			downloadBundleNames.Add (bundleName);
			downloaBundleVersion.Add (bundleVersion);
			downloadBundleTypes.Add (_type);
			userItemIds.Add (userBirdId);

			// DownloadMultiple takes the user bird id, and the completion callback receives it
			// back, so the callback can look up the right entry.
			manager.AssetBundleManager.GetInstance ().DownloadMultiple (downloadBundleNames [curIndex], downloaBundleVersion [curIndex],
				downloadBundleTypes [curIndex], userItemIds [curIndex], DownloadMultipleDogsAssetBundlesCompleted);
		}

		/// <summary>
		/// The callback invoked belongs to the id reported by the last completion. Its entry stays
		/// in the dictionary afterwards.
		/// </summary>
		void DownloadMultipleDogsAssetBundlesCompleted (string url, string userBirdId) {
			curIndex++;
			if (curIndex < downloadBundleNames.Count) {
				manager.AssetBundleManager.GetInstance ().DownloadMultiple (downloadBundleNames [curIndex], downloaBundleVersion [curIndex],
					downloadBundleTypes [curIndex], userItemIds [curIndex], DownloadMultipleDogsAssetBundlesCompleted);
			} else {
				isInitilized = true;
				if (onSuccessDictionary.ContainsKey (userBirdId)) {
					onSuccessDictionary[userBirdId].Invoke ();
				}
			}
		}

		/// <summary>
		/// A missing bundle_name defaults to null and a missing bundle_version to 0. Every entry
		/// gets the dog bundle type.
		/// </summary>
		void processBirdsAssetBundleResources (IDictionary jsonObject) {
			List<object> birds = (List<object>)jsonObject["birds"];
			for (int b = 0; b < birds.Count; b++) {
				IDictionary bird = (IDictionary)birds[b];
				string _bundleName = Util.OptString (bird, "bundle_name", null);
				int _bundleVersion = Util.OptInt (bird, "bundle_version", 0);
				string _type = manager.AssetBundleManager.BUNDLE_TYPE_DOG;

				this.downloadBundleNames.Add (_bundleName);
				this.downloaBundleVersion.Add (_bundleVersion);
				this.downloadBundleTypes.Add (_type);
			}
		}

		void processItemsAssetBundleResources (IDictionary jsonObject) {
			// Reads the "items_new" array, not "items". A missing key makes Count throw, and
			// processResources catches that.
			List<object> items = (List<object>)jsonObject["items_new"];
			for (int i = 0; i < items.Count; i++) {
				IDictionary item = (IDictionary)items[i];
				string _bundleName = Util.OptString (item, "bundle_name", null);
				int _bundleVersion = Util.OptInt (item, "bundle_version", 0);
				string _type = manager.AssetBundleManager.BUNDLE_TYPE_ITEM;

				this.downloadBundleNames.Add (_bundleName);
				this.downloaBundleVersion.Add (_bundleVersion);
				this.downloadBundleTypes.Add (_type);
			}
		}

		void processBackgroundAssetBundleResources (IDictionary jsonObject) {
			// Unlike birds and items, the bundle type comes from each entry's "bundle_type" field.
			List<object> backgrounds = (List<object>)jsonObject["back_new"];
			for (int i = 0; i < backgrounds.Count; i++) {
				IDictionary background = (IDictionary)backgrounds[i];
				string _bundleName = Util.OptString (background, "bundle_name", null);
				int _bundleVersion = Util.OptInt (background, "bundle_version", 0);
				string _type = Util.OptString (background, "bundle_type", null);

				this.downloadBundleNames.Add (_bundleName);
				this.downloaBundleVersion.Add (_bundleVersion);
				this.downloadBundleTypes.Add (_type);
			}
		}

		/// <summary>
		/// Ignores the URL it is given; all it does is advance to the next bundle.
		/// </summary>
		void DownloadAssetBundlesCompleted (string url) {
			curIndex++;
			DownloadCurrentBundle ();
		}

		// Downloads the bundle at curIndex, or completes the load when none is left.
		void DownloadCurrentBundle () {
			if (curIndex < downloadBundleNames.Count) {
				manager.AssetBundleManager.GetInstance ().Download (downloadBundleNames [curIndex], downloaBundleVersion [curIndex],
					downloadBundleTypes [curIndex], DownloadAssetBundlesCompleted);
			} else {
				isInitilized = true;
				if (onSuccess != null) {
					onSuccess.Invoke ();
				}
			}
		}

		/// <summary>
		/// An independent image queue that is consumed from the front. Each completion drops the
		/// finished pair and starts the next, and onSuccess runs after the last one.
		/// </summary>
		private class DownloadBirdData
		{
            public List<string> downloadDataURL;
            public List<string> downloadDataPath;
			public OnDataLoadSuccess onSuccess;
			public DownloadBirdData(OnDataLoadSuccess success)
			{
                downloadDataURL = new List<string>();
                downloadDataPath = new List<string>();
				onSuccess = success;
			}

            public void DownloadCompleted(string path)
            {
                downloadDataURL.RemoveAt(0);
                downloadDataPath.RemoveAt(0);
                if (downloadDataURL.Count != 0)
                {
                    manager.AssetManager.GetInstance().Download(downloadDataURL[0], downloadDataPath[0], true, DownloadCompleted);
                }
                else
                {
                    if (onSuccess != null)
                    {
                        onSuccess.Invoke();
                    }
                }
            }
		}

        public List<string> downloadedPathList = new List<string>();
		/// <summary>
		/// Example with three images: current goes 0→1 and starts index 1, then 1→2 and starts
		/// index 2, then 2→3, which sets isInitilized and invokes onSuccess.
		/// </summary>
		public void DownloadCompleted(string url) {
				downloadedPathList.Add (url);
			current++;
            if (current < downloadDataURL.Count) {
				manager.AssetManager.GetInstance().Download(downloadDataURL[current], downloadDataPath[current], true, DownloadCompleted);
			}else {
				isInitilized = true;
				if (onSuccess != null) {
					onSuccess.Invoke();
				}
			}
		}

		public Texture2D LoadTexture(string path) {
			WWW www = new WWW ("file://" + path);
			Texture2D texture = www.textureNonReadable;
			textures.Add (path, texture);
			return texture;
		}
 
		/// <summary>
		/// Keeps one Spine material per path but reassigns its texture on every call. Textures
		/// loaded from Resources bypass the textures cache.
		/// </summary>
		public Material[] GetMaterialByTexturePath(string path, bool loadFromResources) {
			Material[] materials = null;

			if (allMaterials.ContainsKey (path)) {
				 materials = allMaterials[path];
			}else {
				materials = new Material[1];
				materials[0] = new Material(Shader.Find("Spine/Skeleton Lit"));

				allMaterials.Add (path, materials);
			}
			Texture2D mTexture;

			if (loadFromResources) {
				mTexture = Resources.Load<Texture2D> (path);
			}else {
				if (textures.ContainsKey (path)) {
					mTexture = textures [path];
				} else {
					mTexture = LoadTexture (path);
				}
			}

            materials[0].mainTexture = mTexture;
            // This renames the texture object itself, which is the same instance held in textures.
            materials[0].mainTexture.name = "skeleton";
            return materials;
		}
    }  
}
