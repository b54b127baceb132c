/*
 * Displays one item of an offer's reward. Coins and feathers use a built-in sprite with their
 * amount; creatures and themes hide the sprite, download a picture into rewardTexture and show
 * their name. ImgDownloadComplete applies a download only if its file name matches the URL this
 * item requested.
 */
using System;
using UnityEngine;

using data;
using manager;

public class SpecialRewardIIem : MonoBehaviour
{
    public UISprite rewardImage;
    public UISprite plusImage;
    public UITexture rewardTexture;
    public UILabel name;

    public OfferRewardData rewardData;

    private string url;
    private string path;
    private static readonly string COIN = "coin";
    private static readonly string FEATHER = "feather";

    public OfferRewardData.RewardType rewardType;

    public void Init(OfferRewardData rewardData, OfferRewardData.RewardType type)
    {
        this.rewardData = rewardData;
        rewardType = type;

        // Each type activates either the sprite or the texture. A type outside these four changes
        // nothing on screen.
        if (type == OfferRewardData.RewardType.type_coin)
        {
            rewardImage.gameObject.SetActive(true);
            rewardTexture.gameObject.SetActive(false);
            rewardImage.spriteName = COIN;
            name.text = string.Format("{0}", rewardData.CoinAmount);
        }
        else if (type == OfferRewardData.RewardType.type_feather)
        {
            rewardImage.gameObject.SetActive(true);
            rewardTexture.gameObject.SetActive(false);
            rewardImage.spriteName = FEATHER;
            name.text = string.Format("{0}", rewardData.FeatherAmount);
        }
        else if (type == OfferRewardData.RewardType.type_creature)
        {
            rewardImage.gameObject.SetActive(false);
            rewardTexture.gameObject.SetActive(true);

            // Creature art uses the big dog image URL for the creature id and is cached under the
            // shop bird path.
            url = util.Util.getLoadUrlByType("dog_big", rewardData.CreatureId);
            path = util.UtilConstants.SHOP_BIRD_PATH;

            AssetManager.GetInstance().LoadImage(url, path, ImgDownloadComplete);

            name.text = rewardData.CreatureName;
        }
        else if (type == OfferRewardData.RewardType.type_theme)
        {
            rewardImage.gameObject.SetActive(false);
            rewardTexture.gameObject.SetActive(true);

            // Theme URLs are the backgrounds base plus the theme id and .png, so id 7 gives a URL
            // ending in 7.png.
            url = util.UtilConstants.SHOP_BACKGROUNDS_URL + rewardData.ThemeId + ".png";
            path = util.UtilConstants.SHOP_BACKGROUND_PATH;

            AssetManager.GetInstance().LoadImage(url, path, ImgDownloadComplete);
            name.text = rewardData.ThemeName;
        }
    }

    public void HidePlus()
    {
        plusImage.gameObject.SetActive(false);
    }

    public void ImgDownloadComplete(string ImagePath)
    {
        string expectedImage = null;
        string recivedImage = null;

        if (url != null && ImagePath != null)
        {
            // Compares from the last slash onward: a URL and a cached path both ending in /7.png
            // match. While url has never been set, as after only coin or feather inits, callbacks
            // are ignored.
            expectedImage = url.Substring(url.LastIndexOf("/"));
            recivedImage = ImagePath.Substring(ImagePath.LastIndexOf("/"));
        }

        if (expectedImage == null || recivedImage == null || !expectedImage.Equals(recivedImage))
        {
            return;
        }

        rewardTexture.mainTexture = loader.DataLoader.getInstance().textures[ImagePath];
    }
}
