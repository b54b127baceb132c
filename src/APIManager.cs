/*
 * Sends signed HTTP requests to the game and ad servers on a separate thread, and downloads ad
 * images into a local texture cache. Callers fill a RequestObject with handlers. SendRequestAsync
 * or SendRequestAsyncForAds then builds its URL and signature and hands it to RequestRunnable,
 * whose run loop starts the asynchronous HttpWebRequest. The static callbacks write any POST body,
 * read the response, parse it with MiniJSON and raise the object's events. Downloads take a
 * separate path: Download(url, path, …) only queues work, and the parameterless Download coroutine
 * fetches or loads each file and fills textures before calling back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.Net;
using System.IO;
using MiniJSON;
using System.Text;
using IxnoLin.Base.ExtensionMethods;
using Encoding = System.Text.Encoding;

public class APIManager {
    /// <summary>
    /// Owns the queue shared between callers and the request thread. addRequest may be called from
    /// any thread, and run is the body of the one thread the APIManager constructor starts.
    /// </summary>
    private class RequestRunnable {
        private util.ConcurrentQueue<RequestObject> requestQueue = new util.ConcurrentQueue<RequestObject>();
        private bool threadStarted = true;
        public RequestRunnable() {
        }
        /// <summary>
        /// Drains the queue, starting each request without waiting for it to finish, then sleeps on
        /// the queue's monitor until addRequest pulses it.
        /// </summary>
        public void run() {
            while(threadStarted) {
                while(requestQueue.Count  > 0) {
                    try {
                        RequestObject requestObject = requestQueue.Dequeue();
                        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(requestObject.requestString);
                        webRequest.Method = requestObject.requestMethod;
                        requestObject.request = webRequest;
                        // A non-null requestParams means a body must be written first (POST via
                        // SendRequestAsync), after which GetRequestStreamCallback chains to
                        // GetResponseCallback. Otherwise the response is requested straight away.
                        if (requestObject.requestParams != null) {
                            webRequest.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), requestObject);
                        }
                        else {
                            webRequest.BeginGetResponse(new AsyncCallback(GetResponseCallback), requestObject);
                        }
                        
                    } catch (Exception e) {
                        // A failure while creating or starting one request is logged and skipped,
                        // and the loop carries on with the next one; the object's onError is not
                        // raised here.
                        Debug.LogException(e);
                    }
                }
                // Checking and waiting under the same lock that addRequest takes before it pulses
                // means an enqueue cannot slip in between the check and the wait unnoticed.
                lock(requestQueue) {
                    if (requestQueue.Count == 0) System.Threading.Monitor.Wait(requestQueue);
                }    
            }        
        }
        
        /// <summary>
        /// Enqueues and pulses under the same lock that run waits on, so a sleeping request thread
        /// wakes for the new item.
        /// </summary>
        public void addRequest(RequestObject requestObject) {
            lock(requestQueue) {
                requestQueue.Enqueue(requestObject);
                System.Threading.Monitor.PulseAll(requestQueue);
            }
        }
    }
    
    /// <summary>
    /// Carries one request: its URL, method, body, signature and handlers. Handlers are raised from
    /// HttpWebRequest callback threads rather than Unity's main thread, so anything touching Unity
    /// objects has to be handed back, for example through AdIconScript.RunOnMainThread.
    /// </summary>
    public class RequestObject {
        public event RequestOnSuccess onSuccess;
        public event RequestOnError onError;
        public event GetStringResponse onGetStringResponse;
        public string requestString;
        public string requestMethod = "GET";
        public string command;
        public string secret;
        public string requestParams;
        public bool silent;
        public HttpWebRequest request;
        
        public RequestObject() {
        }
        public void OnRequestOnSuccess(object jsonObject) {
            if (onSuccess != null) {
                onSuccess(jsonObject);
            }
        }
        public void OnRequestOnError(string errorMessage) {
            if (onError != null) {
                onError(errorMessage);
            }
        }
        /// <summary>
        /// Reports whether any error handler is attached.
        /// </summary>
        public bool CheckOnError() {
            return onError == null ? false : true;
        }
        public void OnGetStringResponse(string response) {
            if (onGetStringResponse != null) {
                onGetStringResponse(response);
            }
        }
        /// <summary>
        /// Only detaches the success handlers; error and string-response handlers stay attached.
        /// </summary>
        public void Reset() {
            onSuccess = null;
        }
    }
    

	public static readonly string GET_ADS = "get_all_ads";
	public static readonly string GET_ADS_TEST = "get_all_ads_test"; 
	public static readonly string SET_AD_REWARD_RECEIVED = "set_ad_reward_recieved"; 
    public static readonly string secret = "YOUR_API_SECRET";
    
    private RequestRunnable requestRunnable;
    private static APIManager instance;
    /// <summary>
    /// Keyed by the full local file path (directory + "/" + file name), which is the same string
    /// the download callbacks receive, so callbacks can look up their texture with textures[path].
    /// Only jpg, jpeg and png files get entries.
    /// </summary>
    public IDictionary<string, Texture2D> textures;
    
    public delegate void RequestOnSuccess(object jsonObject);
    public event RequestOnSuccess OnRequestOnSuccess;
    
    public delegate void RequestOnError(string errorMessage);
    public event RequestOnError OnRequestOnError;
    
    public delegate void GetStringResponse(string response);
    public event GetStringResponse OnGetStringResponse;

    
    /// <summary>
    /// Holds the in-flight WWW of the Download coroutine; it is disposed and set to null after each
    /// item.
    /// </summary>
    public WWW www { get; set; }
    
    public delegate void DownloadCompleted(string path);
    /// <summary>
    /// Pending downloads, touched only on the main thread: Download(url, …) appends to it and the
    /// coroutine takes from the front.
    /// </summary>
    private IList<DownloadData> downloadDataList = new List<DownloadData>();
    
    private APIManager() {
        textures = new Dictionary<string, Texture2D>();
        requestRunnable = new RequestRunnable();
        Thread requestThread = new Thread(new ThreadStart(requestRunnable.run));
        requestThread.Start();
    }

    /// <summary>
    /// Created lazily and without locking on the first call; creating it starts the request thread.
    /// </summary>
    public static APIManager GetInstance() {
        if (instance == null) {
            instance = new APIManager();
        }
        return instance;
    }
    
    /// <summary>
    /// Drops only the static reference, so the next GetInstance builds a new manager with a fresh
    /// request thread and an empty texture cache.
    /// </summary>
    public static void ClearInstance() {
        instance = null;
    }
    
    /// <summary>
    /// A GET with no body, so run requests the response directly; on success the parsed JSON goes
    /// to AdManager.onSuccess. The URL itself is assembled by SendRequestAsyncForAds from
    /// AdConstants.
    /// </summary>
    public void getAllAds() {
        string marketId = AdConstants.CONFIG_VERSION;
        string appName = AdConstants.appName;
        RequestObject requestObject = new RequestObject();
        requestObject.command = GET_ADS;
        requestObject.requestMethod = "GET";
        requestObject.onSuccess += jsonObject => AdManager.GetInstance().onSuccess(jsonObject);
        SendRequestAsyncForAds(requestObject, "&market=" + marketId + "&app=" + appName);
    }
    
    /// <summary>
    /// Makes sure the shared backgrounds folder exists, then queues the icon like any other
    /// download.
    /// </summary>
    public void DownLoadAdIcon(string iconUrl, DownloadCompleted onComplete) {
        if(!Directory.Exists(AdConstants.SHOP_BACKGROUND_PATH)) {
            Directory.CreateDirectory(AdConstants.SHOP_BACKGROUND_PATH);
        }
        Download(iconUrl, AdConstants.SHOP_BACKGROUND_PATH, onComplete);
    }
    
    private struct DownloadData {
        public string url;
        public string path;
        public DownloadCompleted downloadCompleted;
    }
    
    /// <summary>
    /// Only queues the item; nothing is fetched until the Download coroutine reaches it. Spaces
    /// become %20 in both strings, so "a b.png" is saved as "a%20b.png" and a folder ".../my dir"
    /// becomes ".../my%20dir".
    /// </summary>
    public void Download(string url, string path, DownloadCompleted downloadCompleted = null) {
        path = path.Replace (" ", "%20");
        url = url.Replace (" ", "%20");
        DownloadData downloadData = new DownloadData();
        downloadData.url = url;
        downloadData.path = path;
        downloadData.downloadCompleted = downloadCompleted;
        downloadDataList.Add(downloadData); 
    }
    
    
    /// <summary>
    /// Must be running as a coroutine (for example via StartCoroutine) for queued downloads to
    /// happen. It never ends, and yields a frame whenever the queue is empty. Items are handled one
    /// at a time in queue order, and because this runs on Unity's main thread, completion callbacks
    /// may touch scene objects directly.
    /// </summary>
    public IEnumerator Download() {
        bool t = true;
        while(t) {
            if (downloadDataList.Count == 0) {
                yield return null;
            } 
            else {
                DownloadData data = downloadDataList[0];
                downloadDataList.Remove(data);
                // The file name is everything after the last '/', so "img/ads/icon.png" gives
                // "icon.png". With no '/', LastIndexOf returns -1 and the whole URL is used.
                string fileName = data.url.Substring(data.url.LastIndexOf('/') + 1);
                if (!File.Exists(data.path +"/"+fileName)) {
                    www = new WWW(data.url);
                    yield return www;
                    byte[] bytes = www.bytes;
                    // OpenWrite does not truncate, but this branch only runs when the file does
                    // not exist yet. A failed download writes no file, so a later request fetches
                    // it again.
                    if (www.error == null) {
                        Directory.CreateDirectory(data.path);
                        FileStream stream = File.OpenWrite(data.path + "/" + fileName);
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Close();
                    }
                    
                    // The texture is taken from the finished WWW, so the cache is filled without
                    // reading the file back from disk.
                    if (fileName.EndsWith("jpg") || fileName.EndsWith("jpeg") || fileName.EndsWith("png")) {
                        Texture2D tmp = www.textureNonReadable;
                        textures.Add(data.path + "/" + fileName, tmp);
                    }
                }
                else {
                    if (!textures.ContainsKey(data.path + "/" + fileName)) {
                        if (fileName.EndsWith("jpg") || fileName.EndsWith("jpeg") || fileName.EndsWith("png")) {
                            www = new WWW("file://" + data.path + "/" + fileName);
                            yield return www;
                            Texture2D tmp = www.textureNonReadable;
                            textures.Add(data.path + "/" + fileName, tmp);
                        }
                    }
                } 
                // The callback gets the full local path whether or not a file was written or a
                // texture cached.
                if (data.downloadCompleted != null) {
                    data.downloadCompleted(data.path + "/" + fileName);
                }
                if (www != null) {
                    www.Dispose();
                    www = null;
                }
                
            }  
        }
        
    }
    
	/// <summary>
	/// Hex-encodes the hash of the UTF-8 bytes with two lowercase digits per byte, so a 16-byte
	/// hash gives a 32-character string.
	/// </summary>
	public static string Md5(string input) {
        MD5Crypt md5Service = new MD5Crypt();
        byte[] hash = md5Service.Hash(Encoding.UTF8.GetBytes(input));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++) {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
	}
    
    /// <summary>
    /// Reuses the caller's RequestObject so its handlers receive the result. Because the method is
    /// POST, the built string becomes the form body; for example adId 12, rewardType "feather" and
    /// rewardValue 5 give
    /// "&amp;ad_id=12&amp;reward_type=feather&amp;reward_value=5&amp;anim_quality=…&amp;position=…&amp;size=…".
    /// </summary>
    public void setAdRewardRecieved(int adId, string rewardType, int rewardValue, string position, RequestObject observer) {
        string animQuality = util.Global.animQualityString;
        string size = util.Global.sizeString;
        
        observer.command = SET_AD_REWARD_RECEIVED;
        observer.requestMethod = "POST";
        
        StringBuilder requestParams = new StringBuilder()
        .Append("&")
        .Append("ad_id").Append("=").Append(adId).Append("&")
        .Append("reward_type").Append("=").Append(rewardType).Append("&")
        .Append("reward_value").Append("=").Append(rewardValue).Append("&")
        .Append("anim_quality").Append("=").Append(animQuality).Append("&")
        .Append("position").Append("=").Append(position).Append("&")
        .Append("size").Append("=").Append(size);
        
        SendRequestAsync(observer, requestParams.ToString());
    }
    
    /// <summary>
    /// Builds SERVER_URL + "t=" + command, then "&amp;user_id=" when a non-empty user id exists,
    /// then the params for non-POST methods, then sig, r, v and configVersion.
    /// </summary>
    private void SendRequestAsync(RequestObject requestObject, string requestParams = null) {
        string userId = manager.HttpClientManager.getInstance().userId;
        StringBuilder builder = new StringBuilder()
        .Append(util.UtilConstants.SERVER_URL)
        .Append("t=").Append(requestObject.command);
        
        if(userId != null && !userId.Equals(string.Empty)){
            builder.Append("&user_id=").Append(userId);
        }
        // For POST, the params stay out of the URL and are stored on the object, which is what
        // makes run write them as the body.
        if (requestParams != null) {
            if (requestObject.requestMethod.Equals("POST")) {
                requestObject.requestParams = requestParams;
            	
            }
            else {
                builder.Append(requestParams);
            }
        }
        // Random.Range with int arguments excludes its upper bound, so r is 1 to 999999. The
        // signature hashes r, the secret and the user id concatenated. A null userId adds nothing,
        // the same as an empty one, so r "4821" with no user hashes "4821" + secret.
        string r = Convert.ToString(UnityEngine.Random.Range(1, 1000000));
        requestObject.secret = APIManager.Md5(r + secret + userId);
        requestObject.requestString = builder.Append("&sig=").Append(requestObject.secret)
		  .Append("&r=").Append(r)
		  .Append("&v=").Append(util.UtilConstants.APP_VERSION)
          .Append("&configVersion=").Append(util.UtilConstants.CONFIG_VERSION)
		  .ToString();
        
        requestRunnable.addRequest(requestObject);
    }
    
    private void SendRequestAsyncForAds(RequestObject requestObject, string requestParams = null) {
        string r = Convert.ToString(UnityEngine.Random.Range(1, 1000000));
        // Ad requests sign only r + secret. The URL is built entirely from AdConstants: command,
        // market, app and a fixed video_ads=1.
        requestObject.secret = APIManager.Md5(r + secret);
        requestObject.requestString = AdConstants.AD_ROTATOR_SERVER_URL + "t=" + requestObject.command + "&market=" + AdConstants.CONFIG_VERSION + "&app=" + AdConstants.appName + "&video_ads=1";
        
        requestRunnable.addRequest(requestObject);
        
    }
    
    /// <summary>
    /// Writes requestParams as a UTF-8 form-encoded body, closes the stream, then starts reading
    /// the response with GetResponseCallback. Any exception is passed to the object's onError.
    /// </summary>
    static void GetRequestStreamCallback(IAsyncResult asynchronousResult) {
        RequestObject requestObject = (RequestObject)asynchronousResult.AsyncState;
        try {
            HttpWebRequest myHttpWebRequest = (HttpWebRequest)requestObject.request;
            byte[] byteArray = Encoding.UTF8.GetBytes(requestObject.requestParams);
            myHttpWebRequest.ContentType = "application/x-www-form-urlencoded";
            Stream postStream = myHttpWebRequest.EndGetRequestStream(asynchronousResult);
            postStream.Write(byteArray, 0, byteArray.Length);
            postStream.Close();
            myHttpWebRequest.BeginGetResponse(new AsyncCallback(GetResponseCallback), requestObject);
        } catch (Exception e) {
            Debug.Log(e.Message + e.StackTrace);
            requestObject.OnRequestOnError(e.Message);
        }
    }
    
    /// <summary>
    /// Treats 200, 301 and 302 as success. Other statuses that reach the check get a fixed error
    /// message, but HttpWebRequest reports most error statuses by throwing WebException from
    /// EndGetResponse, which lands in the catch with its own message.
    /// </summary>
    static void GetResponseCallback(IAsyncResult asynchronousResult) {
        RequestObject requestObject = (RequestObject)asynchronousResult.AsyncState;
        try {
            HttpWebRequest myHttpWebRequest = (HttpWebRequest)requestObject.request;
            HttpWebResponse httpWebResponse = (HttpWebResponse) myHttpWebRequest.EndGetResponse(asynchronousResult);
            if (httpWebResponse.StatusCode == HttpStatusCode.OK || httpWebResponse.StatusCode == HttpStatusCode.Moved || httpWebResponse.StatusCode == HttpStatusCode.Redirect) {
                Stream responseStream = httpWebResponse.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream);
                string responseString = reader.ReadToEnd();
                httpWebResponse.Close();
                // The raw string is raised before parsing, so string handlers receive it even when
                // the JSON cannot be handled.
                requestObject.OnGetStringResponse(responseString);
                object jsonObject = Json.Deserialize(responseString);
                // A JSON object arrives as IDictionary, and anything else is cast to IList. A
                // top-level scalar therefore fails the cast and is reported through onError by the
                // catch.
                if (jsonObject is IDictionary) {
                    IDictionary jsonDictionary = (IDictionary)jsonObject;
                    requestObject.OnRequestOnSuccess(jsonDictionary);
                }
                else {
                    IList jsonList = (IList)jsonObject;
                    requestObject.OnRequestOnSuccess(jsonList);
                }
            }
            else {
                requestObject.OnRequestOnError("Bad response from server..");
                
            }
            
        } catch (Exception e) {
            Debug.Log (e.Message + e.StackTrace);
            requestObject.OnRequestOnError(e.Message);
        }
    }
}
