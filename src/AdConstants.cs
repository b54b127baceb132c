/*
 * Static settings for the ad client: the ad server base URL, the app name and market value sent
 * with ad requests, the local folder for downloaded ad images, and per-store version numbers and
 * links.
 */
using UnityEngine;
public class AdConstants {
    
    public static readonly string AD_ROTATOR_SERVER_URL = "http://ads.example/appservice/api.php?";
    
    public static readonly string appName = "fishadventureseasons";
    /// <summary>
    /// Pixels per world unit used when sizing ad sprites; it matches the 100 pixels per unit that
    /// Sprite.Create uses by default.
    /// </summary>
    public static readonly int PIXEL_TO_UNIT = 100;
    public static readonly string CONFIG_VERSION = "5";
    /// <summary>
    /// Resolved once when the class is first used; Download turns any spaces in it into %20.
    /// </summary>
    public static readonly string SHOP_BACKGROUND_PATH = Application.persistentDataPath + "/" + "backgrounds";
    
    public static readonly int GOOGLE_VERSION = 1;
    public static readonly int AMAZON_VERSION = 2;
    public static readonly int WINDOWS_VERSION = 3;
    public static readonly int IOS_VERSION = 4;
    
    public static readonly string WINDOWS_MARKET_URL = "http://www.windowsphone.com/en-us/store/app/sample-app/00000000-0000-0000-0000-000000000000";
    public static readonly string IOS_APP_STORE_URL = "https://itunes.apple.com/us/app/sample-app/id000000000?ls=1&mt=8";
    public static readonly string GOOGLE_PLAY_MARKET_URL = string.Empty;
    public static readonly string AMAZON_APP_STORE_URL = string.Empty;
}
