/*
 * Holds one ad parsed from a server JSON entry, together with the icon and full-screen textures
 * that are loaded for it later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using util;

public class AdData {
    
    public static readonly string REWARD_TYPE_NONE = "none";
    public static readonly string REWARD_TYPE_FEATHER = "feather";
    public static readonly string REWARD_TYPE_CREATURE = "creature";
    public static readonly string REWARD_TYPE_ITEM = "item";
    
    private static readonly string INTERSTATIAL_REFERRER = "referrer=" + Util.UrlEncode("utm_source=fishadventureseasons&utm_medium=x&utm_content=interstatial");
    
    public int id;
    public int probability;
    public string iconUrl;
    public string imageUrl;
    public string actionUrl;
    public string title;
    public string description;
    public string packageName;
    public string rewardType;
    public int rewardValue;
    /// <summary>
    /// A cap on automatic full-screen showings, which AdIconScript compares against a stored per-ad
    /// count.
    /// </summary>
    public int fullscreenCount;
    
    /// <summary>
    /// Filled by setIcon and setImage after the downloads finish; null until then.
    /// </summary>
    private Texture2D icon;
    private Texture2D image;
    
    public AdData() {
        
    }
    /// <summary>
    /// Expects the IDictionary that MiniJSON produces for one ad. Every key must be present and the
    /// id, probability, reward_value and fullscreen_count fields must parse as integers, otherwise
    /// ToString or int.Parse throws and the whole ad is rejected.
    /// </summary>
    public AdData(object data) {
        IDictionary ads = data as IDictionary;
        id = int.Parse(ads["ad_id"].ToString());
        probability = int.Parse(ads["probability"].ToString());
        iconUrl = ads["icon_url"].ToString();
        imageUrl = ads["image_url"].ToString();
        actionUrl = ads["action_url"].ToString();
        title = ads["title"].ToString();
        description = ads["description"].ToString();
        packageName = ads["package_name"].ToString();
        rewardType = ads["reward_type"].ToString();
        rewardValue = int.Parse(ads["reward_value"].ToString());
        fullscreenCount = int.Parse(ads["fullscreen_count"].ToString());
    }
    
    public void setImage(Texture2D image) {
        this.image = image;   
    }

    public void setIcon(Texture2D icon) {
        this.icon = icon;
    }
    public Texture2D getImage() {
        return image;
    }
    public Texture2D getIcon() {
        return icon;
    }
    public void setActionUrl() {
        if (AdConstants.CONFIG_VERSION.Equals(AdConstants.GOOGLE_VERSION)) {
            actionUrl = AdConstants.GOOGLE_PLAY_MARKET_URL + packageName + "&" + INTERSTATIAL_REFERRER;
        }
        else if (AdConstants.CONFIG_VERSION.Equals(AdConstants.AMAZON_VERSION)) {
            actionUrl = AdConstants.AMAZON_APP_STORE_URL + packageName + "&" + INTERSTATIAL_REFERRER;
        }
    }
}
