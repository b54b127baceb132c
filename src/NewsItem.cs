/*
 * Fills one news entry and downloads its images. InitNewsItem sets the texts, starts LoadImages
 * and wires the tutorial button. That button closes the news dialog and opens the dynamic tutorial
 * dialog on the same NewsData. The main image arrives through ImgDownloadComplete, while the
 * tutorial card images are downloaded with no callback.
 */
using UnityEngine;
using System;
using data;
using manager;
using System.IO;
using util;

public class NewsItem : MonoBehaviour
{
    public UITexture texture;
    public UILabel title;
    public UILabel desc;
    public UIButton tutorialBtn;

    NewsData newsData;
    GameScene gameScene;

    public void InitNewsItem(NewsData curData)
    {
        newsData = curData;
        gameScene = GameScene.instance;

        title.text = newsData.title;
        desc.text = newsData.descrpition;

        LoadImages(newsData);

        // The click handler is attached for any non-zero card count, but the button is shown only
        // for a positive one.
        if (curData.tutorialCards == 0)
        {
            tutorialBtn.gameObject.SetActive(false);
        }
        else
        {
            EventDelegate.Add(tutorialBtn.onClick, () =>
            {
                gameScene.newsDialog.Hide();
                gameScene.tutorialDialogDynamic.Show(false);
                gameScene.tutorialDialogDynamic.InitDynamicTutorialDialog(newsData);
            });
        }


        if (newsData.tutorialCards > 0)
        {
            tutorialBtn.gameObject.SetActive(true);
        }
        else
        {
            tutorialBtn.gameObject.SetActive(false);
        }
    }


    private void LoadImages(NewsData curData)
    {
        string loadPath = UtilConstants.NEWS_PATH;

        // Folder and download errors are logged and swallowed, so a failure leaves the entry
        // without its image.
        try
        {
            if(!Directory.Exists(loadPath))
            {
                Directory.CreateDirectory(loadPath);
            }

            AssetManager.GetInstance().Download(curData.imgUrl, loadPath, false, new AssetManager.DownloadCompleted(ImgDownloadComplete));

            // Tutorial cards are numbered from 1 into a folder named by the news id: id 7 with 3
            // cards fetches 7/1.png to 7/3.png under NEWS_URL and saves them to NEWS_PATH/7.
            if (curData.tutorialCards != 0)
            {
                loadPath = loadPath + "/" + curData.id;

                if (!Directory.Exists(loadPath))
                {
                    Directory.CreateDirectory(loadPath);
                }

                for (int i = 0; i < newsData.tutorialCards; i++)
                {
                    string url = UtilConstants.NEWS_URL + newsData.id + "/" + (i + 1) + ".png";

                    AssetManager.GetInstance().Download(url, loadPath, false);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message + "\n" + ex.StackTrace);
        }
    }

    public void ImgDownloadComplete(string path)
    {
        // Falls back to a UITexture on this object; the returned path is the key into the loader's
        // texture cache.
        if (texture == null)
        {
            texture = GetComponent<UITexture>();
            if (texture == null)
            {
                return;
            }
        }
        texture.mainTexture = loader.DataLoader.getInstance().textures[path];
    }
}
