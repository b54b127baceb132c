/*
 * Shop item parsed from JSON. Flags come from exact string matches on type, subcategory and
 * position_type. Type chooses the image URL and local path, and Category decides whether sell data
 * is read. Level-banded limits go into itemLimits, and GetITemLimitsByLevel picks one for a player
 * level. SalePrice uses the same discount formula as the bird shop entry, and CompareTo orders by
 * Level.
 */
using System.Collections.Generic;
using System.Collections;
using util;

namespace data
{
    public class ShopItemData: FlingerItemData, System.IComparable<ShopItemData>
    {
        /// <summary>
        /// The JSON constructor passes -1 as the fallback, so 0 remains only for objects built with
        /// the parameterless constructor.
        /// </summary>
        public int limitPerCage = 0;
        public IList<ItemLimitData> itemLimits = new List<ItemLimitData>();

        public ShopItemData() { }
        public ShopItemData(IDictionary shopJson)
        {
            // item_id is read with no fallback, so a null value throws here.
            Url = shopJson["item_id"].ToString() + ".png";
            BuyPriceFeather = Util.OptInt(shopJson, "buy_price_feather");
            SalePercent = Util.OptInt(shopJson, "sale");
            Name = Util.OptString(shopJson, "name");
            MaxValue = Util.OptInt(shopJson, "max_value");
            ItemId = Util.OptString(shopJson, "item_id");
            bundleName = Util.OptString(shopJson, "bundle_name");
            bundleVersion = Util.OptInt(shopJson, "bundle_version");
            Level = Util.OptInt(shopJson, "level");
            Price = Util.OptInt(shopJson, "price");
            // Category, SubCategory and Type get string.Empty as the fallback. Equals is called on
            // them below, and that would throw on null.
            Category = Util.OptString(shopJson, "category", string.Empty);
            SubCategory = Util.OptString(shopJson, "subcategory", string.Empty);
            Description = Util.OptString(shopJson, "description");
            Type = Util.OptString(shopJson, "type", string.Empty);
            UnusedCount = Util.OptInt(shopJson, "unused_count");
            IsLocked = Util.OptInt(shopJson, "locked") == 1 ? true : false;
            IsReleased = Util.OptInt(shopJson, "released") == 1 ? true : false;
            HasItem = Util.OptInt(shopJson, "has_item") == 1 ? true : false;
            IsNew = Util.OptInt(shopJson, "is_new") == 1 ? true : false;
            IsSpecial = Util.OptInt(shopJson, "special") == 1 ? true : false;
            IsStandalone = Util.OptInt(shopJson, "standalone") == 1 ? true : false;
            IsAnimated = Util.OptInt(shopJson, "is_animate") == 1 ? true : false;
            // Wall items test the "backwall" position; carpets are the "carpet" subcategory, as the
            // shop files them.
            IsWallItem = Util.OptString(shopJson, "position_type", string.Empty).Equals("backwall");
            IsDecorCarpet = SubCategory.Equals("carpet");
            // Exact, case-sensitive matches: "Food" would not set IsFeed.
            IsFeed = Type.Equals("food") ? true : false;
            IsTypeNest = Type.Equals("nest") ? true : false;
            // This test uses Type, while the sell-data test below uses Category. An item can match
            // one and not the other.
            if (Type.Equals("background"))
            {
                Url = UtilConstants.SHOP_BACKGROUNDS_URL + ItemId + ".png";
                Path = UtilConstants.SHOP_BACKGROUND_PATH;
            }
            else
            {
                Url = UtilConstants.SHOP_ITEMS_URL + ItemId + ".png";
                Path = UtilConstants.SHOP_ITEM_PATH;
            }
            // Background-category items leave BuyExp and both sell prices at 0.
            if (!Category.Equals("background"))
            {
                BuyExp = Util.OptInt(shopJson, "buy_exp");
                SellPriceCoins = Util.OptInt(shopJson, "sell_price_coins");
                SellPriceFeather = Util.OptInt(shopJson, "sell_price_feather");
            }
            // Optional list. A null value leaves itemLimits empty, so GetITemLimitsByLevel returns
            // null.
            IList<object> itemLims = (IList<object>)shopJson["item_limit"];

            if (itemLims != null)
            {
                for (int i = 0; i < itemLims.Count; i++)
                {
                    ItemLimitData baseObj = new ItemLimitData((IDictionary)itemLims[i]);
                    itemLimits.Add(baseObj);
                }
            }
            limitPerCage = Util.OptInt(shopJson, "limit_per_cage", -1);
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

        public string ItemId
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public int MaxValue
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }
        public string bundleName
        {
            get;
            private set;
        }
        public int bundleVersion
        {
            get;
            private set;
        }

        public int Level
        {
            get;
            private set;
        }

        public int Price
        {
            get;
            private set;
        }

        public int BuyPriceFeather
        {
            get;
            private set;
        }

        public int BuyExp
        {
            get;
            private set;
        }

        public int SellPriceCoins
        {
            get;
            private set;
        }

        public int SellPriceFeather
        {
            get;
            private set;
        }

        public int SalePercent
        {
            get;
            private set;
        }

        public string Category
        {
            get;
            private set;
        }

        public string SubCategory
        {
            get;
            private set;
        }

        public bool IsStandalone
        {
            get;
            private set;
        }

        public bool IsAnimated
        {
            get;
            private set;
        }

        public bool IsWallItem
        {
            get;
            private set;
        }

        public bool IsDecorCarpet
        {
            get;
            private set;
        }

        public string Type
        {
            get;
            private set;
        }

        public bool IsReleased
        {
            get;
            private set;
        }

        public bool IsLocked
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike most properties here, this has a public setter, so callers can mark the item
        /// owned after parsing.
        /// </summary>
        public bool HasItem
        {
            get;
            set;
        }

        public int UnusedCount
        {
            get;
            private set;
        }

        public bool IsNew
        {
            get;
            private set;
        }

        public bool IsSpecial
        {
            get;
            private set;
        }
        public bool IsFeed
        {
            get;
            private set;
        }
        public bool IsTypeNest
        {
            get;
            private set;
        }

        /// <summary>
        /// Truncates toward zero. With Price 0, BuyPriceFeather 50 and SalePercent 25, the result
        /// is 50 - 12.5 = 37.5, which becomes 37.
        /// </summary>
        public int SalePrice
        {
            get
            {
                if (Price > 0)
                {
                    return (int)(Price - Price * (SalePercent / 100.0));
                }
                else
                {
                    return (int)(BuyPriceFeather - BuyPriceFeather * (SalePercent / 100.0));
                }
            }
        }

        public bool UnderSale
        {
            get
            {
                return SalePercent > 0 ? true : false;
            }
        }

        /// <summary>
        /// Returns the first limit whose inclusive minLevel to maxlevel range holds userLevel, so
        /// overlaps go to the earlier entry. With no match it returns the last entry, and with an
        /// empty list it returns null. With bands [1-5] and [6-10], level 6 gives the second band
        /// and level 12 also gives the second, as the last.
        /// </summary>
        public ItemLimitData GetITemLimitsByLevel(int userLevel)
        {
            ItemLimitData limit = null;
            if (itemLimits.Count > 0)
            {
                for (int i = 0; i < itemLimits.Count; i++)
                {
                    if (userLevel >= itemLimits[i].minLevel && userLevel <= itemLimits[i].maxlevel)
                    {
                        limit = itemLimits[i];
                        break;
                    }
                }

                if (limit == null)
                {
                    limit = itemLimits[itemLimits.Count - 1];
                }
            }
            return limit;
        }

        /// <summary>
        /// Lower Level sorts first. Equal levels compare as 0.
        /// </summary>
        public int CompareTo(ShopItemData itemData)
        {
            if (this.Level < itemData.Level)
                return -1;
            else if (this.Level > itemData.Level)
                return 1;
            else
                return 0;
        }
    }
}
