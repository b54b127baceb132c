/*
 * A background theme built from JSON or from a ShopItemData. The JSON constructor reads fields in
 * order inside a try, and any exception is swallowed. Fields after the failing read keep their
 * defaults: name stays empty, while Url and Path stay null. The ShopItemData constructor copies
 * only the id, bundle data and type, and leaves Url, Path, prices and userItemId unset.
 * GetUserItemId returns userItemId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using util;

namespace data
{
    public class ThemeData : GlobalData, FlingerItemData
    {

        public string name = string.Empty;
        public string userItemId;
        public string themeId;
        public string type;
        public int buyPriceCoins;
		public int buyPriceFeather;
        public string bundleName;
        public int bundleVersion;

        public ThemeData(IDictionary jsonObject)
        {
            try {
            // theme_id, type, name and id are read with ToString and no fallback. A null value for
            // any of them throws into the empty catch, skipping every later assignment.
            themeId = jsonObject["theme_id"].ToString();
            bundleVersion = Util.OptInt(jsonObject, "bundle_version");
            bundleName = Util.OptString(jsonObject, "bundle_name");
            type = jsonObject["type"].ToString();
            buyPriceCoins = Util.OptInt(jsonObject, "price_coins");
            buyPriceFeather = Util.OptInt(jsonObject, "price_feathers");
            name = jsonObject["name"].ToString();
            userItemId = jsonObject["id"].ToString();
            Url = UtilConstants.SHOP_BACKGROUNDS_URL + themeId + ".png";
            Path = UtilConstants.SHOP_BACKGROUND_PATH;
            }
            catch(System.Exception e)
            {
            }
        }
        /// <summary>
        /// Copies only four fields. name keeps its empty-string default, and userItemId, the
        /// prices, Url and Path stay unset.
        /// </summary>
        public ThemeData(ShopItemData shopItemData)
        {
            themeId = shopItemData.ItemId;
            bundleName = shopItemData.bundleName;
            bundleVersion = shopItemData.bundleVersion;
            type = shopItemData.Type;
        }
        public string Url
        {
            get;
            set;
        }

        public string Path
        {
            get;
            set;
        }

        void Start()
        {

        }

        void Update()
        {
        }
        /// <summary>
        /// Returns null for themes built from a ShopItemData, since that constructor never sets
        /// userItemId.
        /// </summary>
        override public string GetUserItemId()
        {
            return userItemId;
        }
    }
}
