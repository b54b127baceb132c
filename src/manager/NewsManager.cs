/*
 * Loads the news list from the server into allNews, and downloads each item's main image and
 * tutorial card images to the local news folder. ShowNotificationOnIcon activates the news badge
 * in GameScene when the first news item was released after the date stored in preferences. Init
 * must run before ShowNotificationOnIcon can do anything, and its results arrive asynchronously on
 * the main thread.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using data;
using util;
using System.IO;
using System;

namespace manager
{
    public class NewsManager
    {

        private static NewsManager instance = null;
        public IList<NewsData> allNews;
        public static GlobalScene scene;
        public static GameScene gameScene;

        private NewsManager()
        {
            // The first GetInstance call must happen while the main camera carries a LoadingScene
            // component, because that component becomes the static scene used for main-thread
            // callbacks.
            scene = Camera.main.GetComponent<LoadingScene>();
        }

        public void Init()
        {
            // Each call starts with an empty list, so calling Init again discards previously
            // loaded news before the new response arrives.
            allNews = new List<NewsData>();

            HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
            request.onSuccess += delegate (object jsonObject)
            {
                scene.RunOnMainThread(delegate ()
                {
                    IList list = (List<object>)jsonObject;
                    for (int i = 0; i < list.Count; i++)
                    {
                        IDictionary newsJsonData = (IDictionary)list[i];
                        NewsData curData = new NewsData(newsJsonData);
                        allNews.Add(curData);
                        DownloadImages(curData);
                    }
                });
            };
            HttpClientManager.getInstance().GetUserNews(request);
        }

        public static NewsManager GetInstance()
        {
            if (instance == null)
            {
                instance = new NewsManager();
            }

            return instance;
        }

        public static void ClearInstance()
        {
            instance = null;
        }

        private void DownloadImages(NewsData curData)
        {
            // Each news item's main image is saved into the news folder itself. Tutorial cards go
            // into a subfolder named after the item id. For example, an item with three cards
            // downloads 1.png, 2.png and 3.png from NEWS_URL plus the id. Any exception is logged
            // and swallowed, so the loop in Init continues with the remaining news.
            string savePath = UtilConstants.NEWS_PATH;
            try
            {
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }

                AssetManager.GetInstance().Download(curData.imgUrl, savePath, false, null);

                if (curData.tutorialCards != 0)
                {
                    savePath = savePath + "/" + curData.id;
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);
                    }

                    for (int i = 0; i < curData.tutorialCards; i++)
                    {
                        string tutorialUrl = UtilConstants.NEWS_URL + curData.id + "/" + (i + 1) + ".png";
                        AssetManager.GetInstance().Download(tutorialUrl, savePath, false, null);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + "\n" + e.StackTrace);
            }
        }

        public void ShowNotificationOnIcon()
        {
            gameScene = GameScene.instance;

            if (allNews != null && allNews.Count > 0)
            {
                // Only the first item is compared, so the badge depends on the server listing the
                // newest news first.
                if (allNews[0].dateReleased > PreferenceManager.getInstance().GetPLastNewsReleaseedDate())
                {
                    gameScene.newsInfoBg.gameObject.SetActive(true);
                }
            }
        }
    }
}
