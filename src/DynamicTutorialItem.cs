/*
 * Sets up one page of the dynamic tutorial: its text, an image loaded through AssetManager, and
 * buttons that close the tutorial dialog or move it left or right.
 */
using DG.Tweening;
using manager;
using UnityEngine;

public class DynamicTutorialItem : MonoBehaviour
{
    public UILabel description;
    public UITexture texture;

    public UIButton skipBtn;

    public UIButton leftBtn;
    public UIButton rightBtn;
    public UIButton finishBtn;

    public int index;
    public string imageUrl;
    public string imagePath;
    public GameScene gameScene;

    public void InitTutorialItem(string desc, string path, string url, int ind)
    {
        gameScene = GameScene.instance;
        index = ind;

        description.text = desc;

        imagePath = path;
        imageUrl = url;

        AssetManager.GetInstance().LoadImage(imageUrl, imagePath, ImgDownloadComplete);

        EventDelegate.Add(skipBtn.onClick, gameScene.tutorialDialogDynamic.CloseDialog);
        EventDelegate.Add(finishBtn.onClick, gameScene.tutorialDialogDynamic.CloseDialog);

        EventDelegate.Add(leftBtn.onClick, gameScene.tutorialDialogDynamic.MoveLeft);
        EventDelegate.Add(rightBtn.onClick, gameScene.tutorialDialogDynamic.MoveRight);
    }

    /// <summary>
    /// Runs when the image load ends; it falls back to a UITexture on this GameObject if none is
    /// assigned, and stops if there is none.
    /// </summary>
    public void ImgDownloadComplete(string path)
    {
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
