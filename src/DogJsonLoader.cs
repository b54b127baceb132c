/*
 * Downloads named dog behaviour JSON files from the host, saves each one as a text file under the
 * persistent data path, and reads them back as parsed objects. Downlaod registers a request: if
 * the cache file already exists, the callback runs at once; otherwise the request is queued.
 * Download is a coroutine that keeps polling that queue. It fetches one entry at a time with WWW,
 * saves the text when the fetch succeeds, and then invokes the entry's callback. GetJsonByName
 * reads the cached file and deserializes it with MiniJSON, returning null when no cache file
 * exists. The shared instance is reached through getInstance.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DogJsonLoader {
	private static DogJsonLoader instance;

	public delegate void DownloadJsonComplete (string name);

	/// <summary>
	/// One queued request. The name picks both the remote file and the cache file, and it is passed
	/// back to the callback.
	/// </summary>
	private struct JsonData {
		public string name;
		public string Url;
		public DownloadJsonComplete downloadJsonCompleted;
	}

	public static readonly int BEHAVIOURS_COUNT = 4;
	public static readonly string STANDARD_BEHAVIOUR_NAME = "dog_behaviour";

	public event DownloadJsonComplete downloadJsonCompleted;

	private string dogBehaviorJsonUrl = util.UtilConstants.HOST_URL + "resources/dog_behaviours/";
	private string PATH_JSON_CACHE_DIR = Application.persistentDataPath + "/dog_json/";

	public List<string> downloadBehavioursNames = new List<string> { STANDARD_BEHAVIOUR_NAME, "1", "2", "3"};
	private IList<JsonData> downloadDataList = new List<JsonData> ();

	public DogJsonLoader () {
	}

	public static DogJsonLoader getInstance() {
		if(instance == null){
			instance = new DogJsonLoader();
		}
		return instance;
	}

	public void Downlaod (string name, DownloadJsonComplete downloadJsonCompleted) {
		JsonData data = new JsonData ();

		data.name = name;
		data.downloadJsonCompleted = downloadJsonCompleted;

		// For example, the name "1" gives the remote URL HOST_URL +
		// "resources/dog_behaviours/1.json" and the cache file dog_json/1.txt.
		string url = dogBehaviorJsonUrl + name + ".json";
		string filePath = PATH_JSON_CACHE_DIR + name + ".txt";
		data.Url = url;
		// Only the presence of the cache file decides whether to fetch, so a name that is already
		// cached is never fetched again here.
		if (!File.Exists (filePath)) {
			downloadDataList.Add (data);
		} else if (data.downloadJsonCompleted != null) {
			data.downloadJsonCompleted.Invoke (data.name);
			data.downloadJsonCompleted = null;
		}
	}

	public IEnumerator Download () {
		bool run = true;
		while (run) {
			if (downloadDataList.Count == 0) {
				yield return null;
				continue;
			}

			JsonData data = downloadDataList [0];
			// Takes the head of the queue. Remove compares structs by value, so it matches the
			// element just read at index 0.
			downloadDataList.Remove (data);
			WWW www = new WWW (data.Url);
			yield return www;
			// The response text is cached only when the download succeeded with content, so a
			// failed download is retried on a later call.
			if (string.IsNullOrEmpty (www.error) && !string.IsNullOrEmpty (www.text)) {
				SaveAtCache (www.text, data.name);
			}

			// The callback also runs after a failed download. In that case GetJsonByName still
			// returns null for the name.
			if (data.downloadJsonCompleted != null) {
				try {
					data.downloadJsonCompleted.Invoke (data.name);
					data.downloadJsonCompleted = null;
				} catch (System.Exception e) {
					data.downloadJsonCompleted = null;
					UnityEngine.Debug.LogException(e);
				}
			}
		}
	}

	private void SaveAtCache (string response, string name) {
		// Creates the cache directory on the first save.
		if (!Directory.Exists (PATH_JSON_CACHE_DIR)) {
			Directory.CreateDirectory (PATH_JSON_CACHE_DIR);
		}
		FileStream fs = File.OpenWrite (PATH_JSON_CACHE_DIR + name + ".txt");
		StreamWriter streamWriter = new StreamWriter (fs);
		streamWriter.Write (response);
		streamWriter.Close ();
	}

	public object GetJsonByName (string name) {
		string filePath = PATH_JSON_CACHE_DIR + name + ".txt";
		if (File.Exists (filePath)) {
			FileStream fs = File.OpenRead (filePath);
			StreamReader streamReader = new StreamReader (fs);
			string response = streamReader.ReadToEnd ();
			streamReader.Close ();
			// Returns the untyped object graph that MiniJSON builds, and the caller casts it.
			return MiniJSON.Json.Deserialize (response);
		}
		return null;
	}
}
