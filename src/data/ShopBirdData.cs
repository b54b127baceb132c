/*
 * Shop entry for a bird. init reads every field from JSON; the JSON constructor calls it, and the
 * parameterless one leaves defaults so init can run later. SalePrice discounts Price, or
 * BuyPriceFeather when Price is not positive, by SalePercent. CompareTo orders by Level, so
 * List.Sort puts lower levels first. body_properties, when present, becomes a
 * ShopBirdDataProperties.
 */
using System.Collections.Generic;
using System.Collections;
using util;

namespace data
{
    public class ShopBirdData : FlingerItemData, System.IComparable<ShopBirdData>
    {
        /// <summary>
        /// Stays null when the JSON has no "body_properties" key.
        /// </summary>
        public ShopBirdDataProperties shopBirdDataProperties;

        public ShopBirdData() { }
        public ShopBirdData(IDictionary jsonBirdData)
        {
            init(jsonBirdData);
        }

        public string Url { get; set; }

        public string Path { get; set; }

        public string BirdId { get; set; }

        public string Title { get; private set; }

        public string bundleName { get; private set; }

        public int bundleVersion { get; private set; }

        public int MaxValue { get; private set; }

        public int Level { get; private set; }

        public int Price { get; private set; }

        public int BreedPriceTokens { get; private set; }

        public int CardId { get; private set; }

        public int CardCount { get; private set; }

        public int RarityId { get; private set; }

        public int TokenId { get; private set; }

        public int BoneCount { get; private set; }

        public int TokenIcon { get; private set; }

        public int Capacity { get; private set; }

        public int BuyPriceFeather { get; private set; }

        public int BuyExp { get; private set; }

        public int SellExp { get; private set; }

        public int SellPriceCoins { get; private set; }

        public int SellPriceFeather { get; private set; }

        public int SalePercent { get; private set; }

        public bool IsReleased { get; private set; }

        public bool IsLocked { get; private set; }

        public bool IsNew { get; private set; }

        public bool IsSpecial { get; private set; }

        /// <summary>
        /// Specie, CurrentCount and MaxCount have private getters. Outside code can set them, but
        /// only this class can read them.
        /// </summary>
        public int Specie { private get; set; }

        public int CurrentCount { private get; set; }

        public int MaxCount { private get; set; }

        /// <summary>
        /// Truncates toward zero. With Price 200 and SalePercent 15 the result is 200 - 30 = 170.
        /// With Price 99 and SalePercent 10 it is 99 - 9.9 = 89.1, which becomes 89. Dividing by
        /// 100.0 keeps the fraction that integer division by 100 would lose.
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
                // True for any positive percent. Zero or negative counts as not on sale.
                return SalePercent > 0 ? true : false;
            }
        }

        public string Subcategory { get; private set; }
        public int geneId { get; private set; }
        public int fatherGeneId { get; private set; }
        public int motherGeneId { get; private set; }
        public string specieName { get; private set; }
        public string geneName { get; private set; }
        public string description { get; private set; }
        public bool unlockedAndOwned { get; set; }
	
        /// <summary>
        /// The properties with private setters are written only here. A second call overwrites
        /// them, except shopBirdDataProperties, which keeps its old value when the new JSON lacks
        /// "body_properties".
        /// </summary>
        public void init(IDictionary jsonBirdData)
        {
            BirdId = Util.OptString(jsonBirdData, "parrot_id");
            Title = Util.OptString(jsonBirdData, "title");
            // The third argument is the fallback. A missing bundle name becomes "dalmatian" and a
            // missing version becomes 1.
            bundleName = Util.OptString(jsonBirdData, "bundle_name", "dalmatian");
            bundleVersion = Util.OptInt(jsonBirdData, "bundle_version", 1);
            Level = Util.OptInt(jsonBirdData, "level");
            Price = Util.OptInt(jsonBirdData, "price");
            BreedPriceTokens = Util.OptInt(jsonBirdData, "breed_price_tokens");
            BuyPriceFeather = Util.OptInt(jsonBirdData, "buy_price_feather");
            SellPriceFeather = Util.OptInt(jsonBirdData, "sell_price_feather");
            CardId = Util.OptInt(jsonBirdData, "card_id");
            CardCount = Util.OptInt(jsonBirdData, "card_count");
            RarityId = Util.OptInt(jsonBirdData, "rarity_id");
            TokenId = Util.OptInt(jsonBirdData, "token_id");
            TokenIcon = Util.OptInt(jsonBirdData, "token_icon");
            // Read straight from the dictionary with no fallback, unlike the neighbouring Opt
            // reads. A null value makes ToString throw.
            specieName = jsonBirdData["specie_name"].ToString();
            geneName = Util.OptString(jsonBirdData, "gene_name");
            description = Util.OptString(jsonBirdData, "description");
            BoneCount = Util.OptInt(jsonBirdData, "bone_count");
            SalePercent = Util.OptInt(jsonBirdData, "sale");
            BuyExp = Util.OptInt(jsonBirdData, "buy_exp");
            SellExp = Util.OptInt(jsonBirdData, "sell_exp");
            // Flags are true only for exactly 1.
            IsLocked = Util.OptInt(jsonBirdData, "locked") == 1 ? true : false;
            IsReleased = Util.OptInt(jsonBirdData, "released") == 1 ? true : false;
            Specie = Util.OptInt(jsonBirdData, "specie");
            MaxValue = Util.OptInt(jsonBirdData, "max_value");
            CurrentCount = Util.OptInt(jsonBirdData, "current_count");
            MaxCount = Util.OptInt(jsonBirdData, "max_count");
            Subcategory = Util.OptString(jsonBirdData, "subcategory");
            IsNew = Util.OptInt(jsonBirdData, "is_new") == 1 ? true : false;
            IsSpecial = Util.OptInt(jsonBirdData, "special") == 1 ? true : false;
            Capacity = Util.OptInt(jsonBirdData, "capacity");
            geneId = Util.OptInt(jsonBirdData, "gene");
            fatherGeneId = Util.OptInt(jsonBirdData, "father_gene_id");
            motherGeneId = Util.OptInt(jsonBirdData, "mother_gene_id");
            if (jsonBirdData.Contains("body_properties"))
            {
                shopBirdDataProperties = new ShopBirdDataProperties((IDictionary)jsonBirdData["body_properties"]);
            }
        }

        /// <summary>
        /// Equal levels return 0, so Sort does not keep any fixed order among birds of the same
        /// level.
        /// </summary>
        public int CompareTo(ShopBirdData birdData)
        {
            if (this.Level < birdData.Level)
                return -1;
            else if (this.Level > birdData.Level)
                return 1;
            else
                return 0;
        }
    }
}
