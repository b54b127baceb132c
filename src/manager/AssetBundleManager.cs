/*
 * Loads asset bundles for dogs, decor items, room models, room surface materials, trash and
 * chapter prologues, and keeps their assets in dictionaries keyed by bundle type and name. Callers
 * queue requests with Download or DownloadMultiple, but nothing is fetched until the parameterless
 * Download coroutine is running. That coroutine takes one request at a time in queue order, loads
 * every asset of the bundle, stores them and then calls the request's callback. The create and set
 * methods read those dictionaries by the same key, so their bundle must have finished loading
 * first, and setRoomModel must run before the wall, floor and ceiling methods because it creates
 * the "Modelroom" object they look up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using data;
using util;
using System;
using logger;
using Object = UnityEngine.Object;

namespace manager
{
	public class AssetBundleManager
	{
		/// <summary>
		/// One queued bundle request; userItemId and the multiple-dogs callback are set only by
		/// DownloadMultiple, and the single-path callback only by the first Download overload.
		/// </summary>
		private class DownloadData
		{
			public string name;
			public int version;
			public string type;
			public string userItemId;
			public DownloadAssetBundlesCompleted downloadAssetBundlesCompleted;
			public DownloadMultipleDogsAssetBundlesCompleted downloadMultipleDogsAssetBundlesCompleted;
			public System.Action<WWW>  getProgress;
		}

		public delegate void DownloadAssetBundlesCompleted (string path);
		public delegate void DownloadMultipleDogsAssetBundlesCompleted (string path, string userBirdId);

		/// <summary>
		/// Shared instance; after ClearInstance the next GetInstance builds a new manager with
		/// empty dictionaries and an empty queue.
		/// </summary>
		private static AssetBundleManager instance;

		/// <summary>
		/// Main asset of each non-prologue bundle, keyed by Util.getBundleKey(type, name). The
		/// first load of a key is kept and later loads of the same key are ignored; for trash
		/// bundles the stored value is null because no main asset is picked for that type.
		/// </summary>
		public Dictionary<string, Object> loadedObjectRefs;
		public Dictionary<string, Object> prologueLoadedObjectRefs;
		/// <summary>
		/// Animation clips of each dog bundle under the same key as loadedObjectRefs; may contain
		/// null slots at the end.
		/// </summary>
		public Dictionary<string,Object[]> loadedObjectAnims;
		/// <summary>
		/// Per dog bundle, its materials keyed by material name.
		/// </summary>
		public Dictionary<string, Dictionary<string, Material>> loadedObjectMaterials;
		public Dictionary<string,List<Object>> loadedObjectClips;
		/// <summary>
		/// All assets of each trash bundle, in bundle order.
		/// </summary>
		public Dictionary<string, List<Object>> loadedObjectTrahes;
		public List<object> prologueList;

		/// <summary>
		/// FIFO queue filled by Download and DownloadMultiple and drained by the Download
		/// coroutine.
		/// </summary>
		private IList<DownloadData> downloadDataList = new List<DownloadData>();

		public static string BUNDLE_TYPE_DOG = "dog";
		public static string BUNDLE_TYPE_ITEM = "item";
		public static string BUNDLE_TYPE_MODEL = "model";
		public static string BUNDLE_TYPE_WALL = "wall";
		public static string BUNDLE_TYPE_CEILING = "ceiling";
		public static string BUNDLE_TYPE_FLOOR = "floor";
		public static string BUNDLE_TYPE_TRASH = "trash";
		public static string BUNDLE_TYPE_PROLOGUE = "prologue";


		private AssetBundleManager ()
		{
			loadedObjectRefs = new Dictionary<string, Object> ();
			prologueLoadedObjectRefs = new Dictionary<string, Object> ();
			loadedObjectAnims = new Dictionary<string, Object[]> ();
			loadedObjectClips = new Dictionary<string, List<Object>> ();
			loadedObjectMaterials = new Dictionary<string, Dictionary<string,Material>> ();
			loadedObjectTrahes = new Dictionary<string, List<Object>> ();
		}

		public static AssetBundleManager GetInstance ()
		{
			if (instance == null) {
				instance = new AssetBundleManager ();
			}
			return instance;
		}

		public static void ClearInstance()
		{
			instance = null;
		}

		public event DownloadAssetBundlesCompleted OnDownloadCompleted;

		/// <summary>
		/// Request the coroutine is currently processing; each new request replaces it.
		/// </summary>
		public WWW www { get; set; }

		/// <summary>
		/// Clones the loaded dog prefab and attaches behaviour; the dictionary lookups throw
		/// KeyNotFoundException if this dog's bundle has not been loaded yet.
		/// </summary>
		public GameObject createDog (BirdData dogData, bool onlyDogObject = false)
		{
			string bundleKey = Util.getBundleKey (BUNDLE_TYPE_DOG, dogData.bundleName);
			GameObject dog = (loadedObjectRefs [bundleKey] as GameObject);
			dogData.onlyDogObject = onlyDogObject;
			dog = (GameObject)GameObject.Instantiate (dog);
			// Scales uniformly from the prefab's x scale alone: an x of 2 gives 2.2 on all three
			// axes, whatever the prefab's y and z were.
			float dogSize = dog.transform.localScale.x;
			float bounceHeigh = 1.1f;
			float DogSizeAndBounceVal = dogSize * bounceHeigh;
			dog.transform.localScale = new Vector3 (DogSizeAndBounceVal, DogSizeAndBounceVal, DogSizeAndBounceVal);
			if (dogData.age == BirdData.teenage) {
				dog.transform.localScale *= BirdData.BABY_SCALE;
			}
			// DogAI receives the animation clips and the name-keyed materials stored for the same
			// bundle key.
			DogAI dogAIObj = dog.AddComponent<DogAI> ();
			dogAIObj.InitDog (dogData, loadedObjectAnims [bundleKey],
				loadedObjectMaterials [bundleKey]);
			dog.layer = LayerMask.NameToLayer ("dogs");
			Util.SetTransparency (false, dog, 0.6f, false);
			SetShadowShader (dog);
			// With onlyDogObject set, the clone gets no sound, earnings or food-bowl components.
			if (!dogData.onlyDogObject) {
				DogSound dogSoundObj = dog.AddComponent<DogSound> ();
				dogSoundObj.ownSounds = loadedObjectClips [bundleKey];
				if (Global.currentViewMode == ViewMode.MyRoom) {
					//CurrencyCollector allows to collect earnings
					CurrencyCollector collector = dog.AddComponent<CurrencyCollector> ();
					collector.globalData = dogAIObj.dogData;
					//PetLevelUpFood allows to interact with food bowl
					dog.AddComponent<PetLevelUpFood> ();
				}

			}
			return dog;
		}

		/// <summary>
		/// Reassigns, by name lookup, the shader of every shadow component on obj and all its
		/// children.
		/// </summary>
		private void SetShadowShader (GameObject obj)
		{
			LostPolygon.SwiftShadows.SwiftShadow[] shadows = obj.GetComponentsInChildren<LostPolygon.SwiftShadows.SwiftShadow> ();
			for (int i = 0; i < shadows.Length; i++) {
				shadows [i].Material.shader = Shader.Find ("Swift Shadows/Shadow Multiply");
			}
		}

		public GameObject createItem (ItemData itmData)
		{
			string bundleKey = Util.getBundleKey (BUNDLE_TYPE_ITEM, itmData.bundleName);
			GameObject item = (GameObject.Instantiate (loadedObjectRefs [bundleKey]) as GameObject);
			// With a userItemId the instance is named "Item" plus that id, e.g. "Item42";
			// otherwise it keeps the name Instantiate gives it.
			if (itmData.userItemId != null) {
				item.name = "Item" + itmData.userItemId.ToString ();
			}
			Util.SetTransparency (false, item, 0.6f, false);
			item.layer = LayerMask.NameToLayer ("decors");
			SetShadowShader (item);
			return item;
		}

		/// <summary>
		/// Keeps at most one room model in DataManager's background dictionary. Asking for the
		/// model already shown returns without change; any other name destroys the first stored
		/// model, clears the dictionary and instantiates the new one at the origin.
		/// </summary>
		public void setRoomModel (string bundleName)
		{
			if (DataManager.GetInstanse ().background.Count > 0) {
				if (!DataManager.GetInstanse ().background.ContainsKey (bundleName)) {
					List<string> BundleList = new List<string> (DataManager.GetInstanse ().background.Keys);
					string backgroundName = BundleList [0];
					GameObject.DestroyImmediate (DataManager.GetInstanse ().background [backgroundName]);
					DataManager.GetInstanse ().background.Clear();
				} else {
					return;
				}
			}


			string bundleKey = Util.getBundleKey (BUNDLE_TYPE_MODEL, bundleName);
			DataManager.GetInstanse ().background.Add (bundleName, GameObject.Instantiate (loadedObjectRefs [bundleKey]) as GameObject);
			DataManager.GetInstanse ().background [bundleName].layer = LayerMask.NameToLayer ("rooms");
			// setModelWalls, setModelGround and setModelCeiling find the room by this name.
			DataManager.GetInstanse ().background [bundleName].name = "Modelroom";
			Util.SetTransparency (false, DataManager.GetInstanse ().background [bundleName], 0.6f, false);
			DataManager.GetInstanse ().background [bundleName].transform.position = Vector3.zero;
			// Adds a Wall component to wall1-collider through wall4-collider; if one of them is
			// absent, Find returns null and AddComponent throws.
			for (int i=1; i<=4; i++) {
				GameObject.Find ("wall" + i + "-collider").AddComponent<Wall> ();

			}
		}

		/// <summary>
		/// Gives every renderer under Modelroom whose name contains "wall" the wall material, then
		/// darkens each by a factor read from its own name.
		/// </summary>
		public void setModelWalls (string bundleName)
		{

			string bundleKey = Util.getBundleKey (BUNDLE_TYPE_WALL, bundleName);
			GameObject Modelroom = GameObject.Find ("Modelroom");
			MeshRenderer[] mRenderer = Modelroom.GetComponentsInChildren<MeshRenderer> ();
			Material bundleMaterial = (loadedObjectRefs [bundleKey] as Material);
			for (int i = 0; i < mRenderer.Length; i++) {

				if (mRenderer [i].name.Contains ("wall")) {
					mRenderer [i].material = bundleMaterial;
					// The factor is the name without "wall", divided by 100: "wall80" gives 0.8,
					// so a colour of (1, 0.5, 0.5) becomes (0.8, 0.4, 0.4). A remainder that is
					// not a number makes float.Parse throw.
					float matValue = float.Parse (mRenderer [i].gameObject.name.Replace ("wall", string.Empty)) / 100f;
					Color c = mRenderer [i].material.color;
					Color wallcolor = new Color (c.r * matValue, c.g * matValue, c.b * matValue, 1f);
					Util.TintMaterial (wallcolor, mRenderer [i].gameObject);
				}
			}

			Util.SetTransparency (false, Modelroom, 1f, true);
		}

		public void setModelGround (string bundleName)
		{

			string bundleKey = Util.getBundleKey (BUNDLE_TYPE_FLOOR, bundleName);
			Material bundleMaterial = (loadedObjectRefs [bundleKey] as Material);
			GameObject Modelroom = GameObject.Find ("Modelroom");
			MeshRenderer[] mRenderer = Modelroom.GetComponentsInChildren<MeshRenderer> ();
			for (int i = 0; i < mRenderer.Length; i++) {
				// Only a renderer named exactly "floor" matches, unlike walls, which are matched
				// by substring.
				if (mRenderer [i].name.Equals ("floor")) {
					mRenderer [i].material = bundleMaterial;
				}
			}
			Util.SetTransparency (false, Modelroom, 1f, true);
		}

		public void setModelCeiling (string bundleName)
		{

			string bundleKey = Util.getBundleKey (BUNDLE_TYPE_CEILING, bundleName);
			Material bundleMaterial = (loadedObjectRefs [bundleKey] as Material);
			GameObject Modelroom = GameObject.Find ("Modelroom");
			MeshRenderer[] mRenderer = Modelroom.GetComponentsInChildren<MeshRenderer> ();
			for (int i = 0; i < mRenderer.Length; i++) {
				if (mRenderer [i].name.Equals ("ceiling")) {
					mRenderer[i].material = bundleMaterial;
				}
			}

			Util.SetTransparency (false, Modelroom, 0.6f, false);
		}

		/// <summary>
		/// Returns the stored prologue prefab itself, not a clone. Chapter 3 reads the key built
		/// from "prologue" and "chapter3"; the result is null until that bundle has loaded.
		/// </summary>
		public GameObject getCurrentChapterPrologue ()
		{
			string bundleKey = Util.getBundleKey (BUNDLE_TYPE_PROLOGUE, "chapter" + QuestsManager.GetInstance ().currentChapter.ToString ());
			GameObject prologueInstance = null;
			if (prologueLoadedObjectRefs.ContainsKey (bundleKey)) {
				prologueInstance = (prologueLoadedObjectRefs [bundleKey] as GameObject);
			}
			return prologueInstance;
		}
			
		/// <summary>
		/// Builds base URL + "Android/" + a folder for the type + the name; type "item" with name
		/// "sofa" gives base + "Android/decors/sofa". A type with no branch here, trash among them,
		/// gets no folder segment.
		/// </summary>
		public string getURLFromName (string assetName, string assetType)
		{
			string url = UtilConstants.ASSET_BUNDLES_URL;

			url += "Android/";
			if (assetType.Equals (BUNDLE_TYPE_DOG)) {
				url += "dogs/";
			} else if (assetType.Equals (BUNDLE_TYPE_ITEM)) {
				url += "decors/";
			} else if (assetType.Equals (BUNDLE_TYPE_MODEL)) {
				url += "rooms/models/";
			} else if (assetType.Equals (BUNDLE_TYPE_CEILING)) {
				url += "rooms/materials/ceiling/";
			} else if (assetType.Equals (BUNDLE_TYPE_FLOOR)) {
				url += "rooms/materials/floor/";
			} else if (assetType.Equals (BUNDLE_TYPE_WALL)) {
				url += "rooms/materials/wall/";
			} else if (assetType.Equals (BUNDLE_TYPE_PROLOGUE)) {
				url += "prologue/";
			}
			url += assetName;
			return url;
		}

		/// <summary>
		/// Only queues the request; the version goes to the cache lookup, so a raised version
		/// fetches the bundle again.
		/// </summary>
		public void Download (string bundleName, int bundleVersion, string bundleType, DownloadAssetBundlesCompleted downloadAssetBundlesCompleted = null, System.Action<WWW> GetProgress = null)
		{
			DownloadData downloadData = new DownloadData ();
			downloadData.name = bundleName;
			downloadData.version = bundleVersion;
			downloadData.type = bundleType;
			downloadData.downloadAssetBundlesCompleted = downloadAssetBundlesCompleted;
			downloadData.getProgress = GetProgress;
			downloadDataList.Add (downloadData);
		}

		public void DownloadMultiple (string bundleName, int bundleVersion, string bundleType, string userItemId, DownloadMultipleDogsAssetBundlesCompleted downloadMultipleDogsAssetBundlesCompleted = null, System.Action<WWW> GetProgress = null)
		{
			DownloadData downloadData = new DownloadData ();
			downloadData.name = bundleName;
			downloadData.version = bundleVersion;
			downloadData.type = bundleType;
			downloadData.userItemId = userItemId;
			downloadData.downloadMultipleDogsAssetBundlesCompleted = downloadMultipleDogsAssetBundlesCompleted;
			downloadData.getProgress = GetProgress;
			downloadDataList.Add (downloadData);
		}

		/// <summary>
		/// Never finishes; while the queue is empty it yields once per frame, so it must run for as
		/// long as requests are expected.
		/// </summary>
		public IEnumerator Download ()
		{
			while (true) {
				if (downloadDataList.Count == 0) {
					yield return null;
				} else {
					DownloadData data = downloadDataList [0];
					downloadDataList.Remove (data);
					string url = getURLFromName (data.name, data.type);
					Debug.Log ("Downloading " + url);
					www = WWW.LoadFromCacheOrDownload (url, data.version);
					// The progress callback gets the request before the yield, so the caller can
					// read its progress while it runs.
					if (data.getProgress != null) {
						data.getProgress.Invoke (www);
					}
					yield return www;
					if (www != null) {
						// A failed download is logged and skipped, so later queued bundles are
						// still processed.
						if (!string.IsNullOrEmpty (www.error)) {
							Debug.LogError ("WWW download: " + url + ", " + www.error);
							continue;
						}
		
						AssetBundle assetBundle = www.assetBundle;
		
						AssetBundleRequest request = assetBundle.LoadAllAssetsAsync ();
						yield return request;
		
						Object bundleObject = null;
						List<Object> audioClips = new List<Object> ();
						// Sized one less than the asset count: 10 assets give 9 slots, and slots
						// not filled with clips stay null.
						Object[] animations = new Object[request.allAssets.Length - 1];
						Dictionary<string, Material> materials = new Dictionary<string, Material> ();
						List<Object> trashObjects = new List<Object> ();
						int indexAnimations = 0;
						int indexAudioClip = 0;
						int indexTrashes = 0;
						for (int i = 0; i < request.allAssets.Length; i++) {
							// For material, model, item and prologue bundles, bundleObject is
							// overwritten on every pass, so the last asset wins and becomes null
							// if that asset is not of the expected type.
							if (data.type.Equals (BUNDLE_TYPE_WALL) || data.type.Equals (BUNDLE_TYPE_CEILING)
							    || data.type.Equals (BUNDLE_TYPE_FLOOR)) {
								bundleObject = request.allAssets [i] as Material;
							} else if (data.type.Equals (BUNDLE_TYPE_MODEL) || data.type.Equals (BUNDLE_TYPE_ITEM) || data.type.Equals (BUNDLE_TYPE_PROLOGUE)) {
								bundleObject = request.allAssets [i] as GameObject;
							} else if (data.type.Equals (BUNDLE_TYPE_DOG)) {
								System.Type assetObjectType = request.allAssets [i].GetType ();
								if (assetObjectType.Equals (typeof(GameObject))) {
									bundleObject = request.allAssets [i] as GameObject;
								} else if (assetObjectType.Equals (typeof(Material))) {
									// Material names must be unique within a dog bundle, since
									// Dictionary.Add throws on a duplicate key.
									materials.Add (request.allAssets [i].name, request.allAssets [i] as Material);
								} else if (assetObjectType.Equals (typeof(AnimationClip))) {
									animations [indexAnimations] = request.allAssets [i];
									indexAnimations++;
								} else if (assetObjectType.Equals (typeof(AudioClip))) {
									audioClips.Add (request.allAssets [i]);
									indexAudioClip++;
								}
							} else if (data.type.Equals (BUNDLE_TYPE_TRASH)) {
								trashObjects.Add (request.allAssets [i]);
								indexTrashes++;
							}
						}
						string bundleKey = Util.getBundleKey (data.type, data.name);
						if (data.type.Equals (BUNDLE_TYPE_PROLOGUE)) {
							if (!prologueLoadedObjectRefs.ContainsKey (bundleKey)) {
								prologueLoadedObjectRefs.Add (bundleKey, bundleObject);
							}
						} else {
							if (!loadedObjectRefs.ContainsKey (bundleKey)) {
								loadedObjectRefs.Add (bundleKey, bundleObject);
								if (data.type.Equals (BUNDLE_TYPE_DOG)) {
									loadedObjectClips.Add (bundleKey, audioClips);
									loadedObjectAnims.Add (bundleKey, animations);
									loadedObjectMaterials.Add (bundleKey, materials);
								} else if (data.type.Equals (BUNDLE_TYPE_TRASH)) {
									loadedObjectTrahes.Add (bundleKey, trashObjects);
								}
							}
						}
						// Unload(false) frees the bundle's own data but keeps the assets already
						// loaded, so the stored references stay usable.
						www.assetBundle.Unload (false);
						// Callbacks receive the URL, not a local path. Exceptions are logged so
						// the coroutine keeps draining the queue, and if both callbacks are set,
						// both run.
						if (data.downloadAssetBundlesCompleted != null) {
							try {
								data.downloadAssetBundlesCompleted (url);
								data.downloadAssetBundlesCompleted = null;
							} catch (Exception e) {
								Debug.LogException (e);
								data.downloadAssetBundlesCompleted = null;
							}
						}
						if (data.downloadMultipleDogsAssetBundlesCompleted != null) {
							try {
								data.downloadMultipleDogsAssetBundlesCompleted (url, data.userItemId);
								data.downloadMultipleDogsAssetBundlesCompleted = null;
							} catch (Exception e) {
								Debug.LogException (e);
								data.downloadMultipleDogsAssetBundlesCompleted = null;
							}
						}
					}
				}
			}
		}
	}
}
