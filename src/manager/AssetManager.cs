/*
 * Downloads files into local folders and keeps image textures in DataLoader's texture dictionary,
 * keyed by local file path. Download and DownloadParam only queue requests; the Download coroutine
 * takes them one at a time in queue order. It reuses a non-empty file already on disk or else
 * fetches and saves it, loads jpg, jpeg and png files as textures, and calls the request's
 * callback with the local path. LoadImage skips the queue when the texture is already cached, and
 * CarouselResources loads a sprite atlas from Resources on first use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using util;
using logger;
using data;
using System.IO;
using loader;

namespace manager
{
	public class AssetManager
	{
		public delegate void DownloadCompleted (string path);

		public delegate void DownloadCompletedParam (string path, object param);

		/// <summary>
		/// One queued request; each enqueue method sets at most one of the two callbacks, and param
		/// only travels with downloadCompletedParam.
		/// </summary>
		public struct DownloadData
		{
			public string url;
			public string path;
			public bool isImportant;
			public DownloadCompleted downloadCompleted;
			public DownloadCompletedParam downloadCompletedParam;
			public object param;
		}

		private static AssetManager instance;

		private Dictionary<string, Sprite> carouselSprites;

		public event DownloadCompleted OnDownloadCompleted;

		private IList<DownloadData> downloadDataList = new List<DownloadData> ();




		public AssetManager ()
		{

		}
		
		public static AssetManager GetInstance ()
		{
			if (instance == null) {
				instance = new AssetManager ();
			}
			return instance;
		}

		/// <summary>
		/// Loads the atlas on first read and keeps it; sprite names must be distinct, since Add
		/// throws on a duplicate.
		/// </summary>
		public Dictionary<string, Sprite> CarouselResources {
			get {
				if (carouselSprites == null) {
					carouselSprites = new Dictionary<string, Sprite> ();
					Sprite[] carouselRes = Resources.LoadAll<Sprite> ("CarouselAtlas/CarouselAtlas");
					foreach (Sprite carouselResource in carouselRes) {
						carouselSprites.Add (carouselResource.name, carouselResource);
					}
				}
				return carouselSprites;
			}
		}

		public static void ClearInstance()
		{
			instance = null;
		}

		public WWW www { get; set; }

		public void Download (string url, string path, bool isImportant, DownloadCompleted downloadCompleted = null)
		{
			// Spaces become "%20" in both url and folder, so the saved file name and the texture
			// key carry "%20" too.
			path = path.Replace (" ", "%20");
			url = url.Replace (" ", "%20");
			DownloadData downloadData = new DownloadData ();
			downloadData.url = url;
			downloadData.path = path;
			downloadData.isImportant = isImportant;
			downloadData.downloadCompleted = downloadCompleted;
			downloadData.downloadCompletedParam = null;
			downloadData.param = null;
			downloadDataList.Add (downloadData);
		}

		public void DownloadParam (string url, string path, bool isImportant, DownloadCompletedParam downloadCompletedParam = null, object param = null)
		{
			path = path.Replace (" ", "%20");
			url = url.Replace(" ", "%20");
			DownloadData downloadData = new DownloadData ();
			downloadData.url = url;
			downloadData.path = path;
			downloadData.isImportant = isImportant;
			downloadData.downloadCompleted = null;
			downloadData.downloadCompletedParam = downloadCompletedParam;
			downloadData.param = param;
			downloadDataList.Add (downloadData);
		}

		public IEnumerator Download ()
		{
			while (true) {
				if (downloadDataList.Count == 0) {
					yield return null;
				} else {
					DownloadData data = downloadDataList [0];
					downloadDataList.Remove (data);

					// The local name is the text after the last '/': a url ending in
					// "/img/cat.png" with path "cache" gives "cache/cat.png".
					string fileName = data.url.Substring (data.url.LastIndexOf ('/') + 1);
					string path = data.path + "/" + fileName;
					// A zero-length file on disk is deleted here so the check below downloads it
					// again.
					if (File.Exists (path)) {
						byte[] fileBytes = File.ReadAllBytes(path);
						if(fileBytes.Length == 0) {
							File.Delete(path);
						}
					}
					if (!File.Exists (path)) {
						logger.Logger.GetInstance ().DebugLog ("Downloading file: " + data.url);
						logger.Logger.GetInstance ().DebugLog ("Download location: " + path);
						www = new WWW (data.url);
						yield return www;
						byte[] downloadedBytes = new byte[0];
						logger.Logger.GetInstance ().DebugLog ("Bytes length " + www.bytes.Length);
						// An error or an empty body on an important file shows a quit-only dialog.
						// Processing then continues and callbacks still run; a failed download
						// writes no file, so a later request fetches it again.
						if (www.error != null || www.bytes.Length == 0) {
							if (data.isImportant) {
								// We don't care about wrong files
								File.Delete (path);
								LoadingScene scene = Camera.main.GetComponent<LoadingScene> ();
								if (scene != null) {
									DialogManager.GetInstance ().ShowOkDialog (null, StringsConstants.NO_NETWORK, StringsConstants.quit, delegate {
										scene.QuitApplication ();
									});
								} else {
									DialogManager.GetInstance().HideLoadingScreen();
									DialogManager.GetInstance().HideLoadingBlackScreen();
									GameScene gameScene = GameScene.instance;
									gameScene.loadingDialog.isOpen = true;
									DialogManager.GetInstance ().ShowOkDialog (null, StringsConstants.NO_NETWORK, StringsConstants.quit, delegate {
										gameScene.QuitApplication();
									});
								}
								yield return false;
							}
						}
						// On error nothing is written and downloadedBytes stays empty.
						if (null == www.error) {
							downloadedBytes = www.bytes;

							Directory.CreateDirectory (data.path);
							BinaryWriter bw = new BinaryWriter (File.Open (path, FileMode.Create));
							bw.Write (downloadedBytes);
							bw.Close ();
						}

						if (fileName.EndsWith ("jpg") || fileName.EndsWith ("jpeg") || fileName.EndsWith ("png")) {
							// A failed image is stored as a null texture under its path, replacing
							// any earlier entry.
							Texture2D bytesToTexture = downloadedBytes.Length == 0 ? null : www.textureNonReadable;
							if (DataLoader.getInstance ().textures.ContainsKey (path)) {
								DataLoader.getInstance ().textures [path] = bytesToTexture;
							} else {
								DataLoader.getInstance ().textures.Add (path, bytesToTexture);
							}
						}
					} else if (!DataLoader.getInstance ().textures.ContainsKey (path)) {
						if (fileName.EndsWith ("jpg") || fileName.EndsWith ("jpeg") || fileName.EndsWith ("png")) {
							www = new WWW ("file://" + path);
							yield return www;
							DataLoader.getInstance ().textures.Add (path, www.textureNonReadable);
						}
					}
					
					// Only one callback runs, and downloadCompleted takes precedence; exceptions
					// are logged so the queue keeps moving.
					if (data.downloadCompleted != null) {
						try {
							data.downloadCompleted (path);
							data.downloadCompleted = null;
						} catch (System.Exception e) {
							Debug.LogException (e);
							data.downloadCompleted = null;
						}
					} else if (data.downloadCompletedParam != null) {
						try {
							data.downloadCompletedParam (path, data.param);
							data.downloadCompletedParam = null;
						} catch (System.Exception e) {
							Debug.LogException (e);
							data.downloadCompletedParam = null;
						}
					}
					// The request is disposed after every item, whether or not a download
					// happened.
					if (www != null) {
						www.Dispose ();
						www = null;
					}	

				}
			}
		}
		/**
		 * Loads and caches an image from path, loads from cache if it's already there
		 * */
		public void LoadImage (string imgUrl, string path, DownloadCompleted ImgDownloadComplete = null)
		{
			path = path.Replace (" ", "%20");
			if (!Directory.Exists (path)) {
				Directory.CreateDirectory (path);
			}

			string fileName = imgUrl.Substring (imgUrl.LastIndexOf ('/') + 1);
			string filePath = path + "/" + fileName;

			// On a cache hit the callback runs at once, synchronously, with the same filePath; on
			// a miss a non-important download is queued.
			if (!DataLoader.getInstance ().textures.ContainsKey (filePath)) { //Not found in the caché (HashMap)
				this.Download (imgUrl, path, false, ImgDownloadComplete);
			} else if (ImgDownloadComplete != null) {
				ImgDownloadComplete (filePath);
			}
		}

		/// <summary>
		/// Drops pending requests only; a request the coroutine is already waiting on still
		/// completes and calls its callback.
		/// </summary>
		public void ClearDownloadDataList()
		{
			downloadDataList.Clear ();
		}
	}
}
