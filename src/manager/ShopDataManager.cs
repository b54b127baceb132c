/*
 * Loads the shop catalogue of pets, items and room themes, either from a cached JSON file or from
 * the server, and sorts its entries into per-category lists that the shop screens read.
 * GetInstance builds the single instance lazily. Its constructor reads the cache when the stored
 * catalogue version matches the config version; otherwise it requests the data, writes the raw
 * response to the cache and records the new version on success. Both paths end in Init, which runs
 * through the scene's main-thread queue, replaces every list, sets IsInitialized and raises
 * onShopDataLoadComplete. GetList hands out these shared lists by reference and rebuilds the
 * inventory lists from InventoryManager on each call, while UseBirdCard spends a pet's cards to
 * request a new pet for the nest.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using data;
using util;
using MiniJSON;

namespace manager {

    /// <summary>
    /// Init replaces every list field with a fresh list, so references taken before a reload keep
    /// showing the old contents.
    /// </summary>
    public class ShopDataManager
    {
        /// <summary>
        /// Stays set until ClearInstance; GetInstance creates it on first use.
        /// </summary>
        private static ShopDataManager instance;

        /// <summary>
        /// Backing list for CATEGORY_NEW. It holds every bird flagged IsNew, released or not,
        /// followed by every released item flagged IsNew.
        /// </summary>
        public List<FlingerItemData> tempItems;

        /// <summary>
        /// Holds only released new items, without birds; Init fills it, but GetList never returns
        /// it.
        /// </summary>
        public List<FlingerItemData> newItems;
        /// <summary>
        /// Holds every bird from the parrots array with no release filter; it is sorted by
        /// SortBirds after the load event fires.
        /// </summary>
        public List<FlingerItemData> birds;
        /// <summary>
        /// These five lists split birds by geneId 1 to 5; a bird with any other geneId is only in
        /// birds and allShopBirds.
        /// </summary>
        public List<FlingerItemData> molosserList;
        public List<FlingerItemData> herdingList;
        public List<FlingerItemData> houndsList;
        public List<FlingerItemData> terriersList;
        public List<FlingerItemData> toyList;
        /// <summary>
        /// Released items of the accessories category, sorted by Level ascending at the end of
        /// Init.
        /// </summary>
        public List<FlingerItemData> accessories;
        /// <summary>
        /// Released decoration items sorted by Level; the decor sub-lists hold the same objects but
        /// keep catalogue order.
        /// </summary>
        public List<FlingerItemData> decorations;
        /// <summary>
        /// Released themes are split by Type into model, wall, floor and ceiling; a theme of any
        /// other type is only in allShopItems.
        /// </summary>
        public List<FlingerItemData> themesModel;
        public List<FlingerItemData> themesWall;
        public List<FlingerItemData> themesFloor;
        public List<FlingerItemData> themesCeiling;
        /// <summary>
        /// The inventory lists are single instances refilled on every matching GetList call, so a
        /// caller holding one sees it change.
        /// </summary>
        public List<FlingerItemData> inventoryBirds;
        public List<FlingerItemData> inventoryItems;
        public List<FlingerItemData> inventoryModels;
        public List<FlingerItemData> inventoryWalls;
        public List<FlingerItemData> inventoryCeilings;
        public List<FlingerItemData> inventoryFloors;
        /// <summary>
        /// Every released decoration lands in exactly one of decorFloor and decorWall, chosen by
        /// IsWallItem.
        /// </summary>
        public List<FlingerItemData> decorFloor;
        public List<FlingerItemData> decorWall;
        /// <summary>
        /// The sub-lists are keyed by exact SubCategory text; a decoration with any other
        /// SubCategory is in none of them.
        /// </summary>
        public List<FlingerItemData> decorCarpet;
        public List<FlingerItemData> decorSofa;
        public List<FlingerItemData> decorArmchair;
        public List<FlingerItemData> decorBed;
        public List<FlingerItemData> decorShelf;
        public List<FlingerItemData> decorLamp;
        public List<FlingerItemData> decorPicture;
        public List<FlingerItemData> decorTable;
        /// <summary>
        /// Holds SubCategory misc and is returned for CATEGORY_DECOR_MISC.
        /// </summary>
        public List<FlingerItemData> miscTable;
        /// <summary>
        /// Filled only with released non-wall decorations and returned for CATEGORY_SEARCH;
        /// getSearchListByname builds its own list and leaves this one alone.
        /// </summary>
        public List<FlingerItemData> searchRusults;
        /// <summary>
        /// Assigned ChestManager's list object itself by GetList(CATEGORY_CHEST).
        /// </summary>
        public List<FlingerItemData> chestItems;

        /// <summary>
        /// Holds every item, released or not, plus only the released themes; GetItemById and
        /// getSearchListByname search it.
        /// </summary>
        public List<ShopItemData> allShopItems;
        /// <summary>
        /// Holds every bird in load order and is never sorted; markShopCreaturesIfUnlockedAndOwned
        /// refreshes its unlockedAndOwned flags.
        /// </summary>
        public List<ShopBirdData> allShopBirds;
        /// <summary>
        /// Maps behaviour id to name; its keys are the pool that UseBirdCard draws receiveIslandId
        /// from.
        /// </summary>
        public Dictionary<int, string> behaviours;
        /// <summary>
        /// Maps card id to card and is filled from the cards array in Init.
        /// </summary>
        public Dictionary<int, CardData> cardDataList;

        /// <summary>
        /// Neither comparator keeps state; BirdComparator reads the user's unlocked ids anew at
        /// each comparison.
        /// </summary>
        BirdComparator birdComparator = new BirdComparator();
        ItemComparator itemComparator = new ItemComparator();

        /// <summary>
        /// Slots 0 to 4 stand for accessories, new, decoration, theme and birds in
        /// SetCurCategoryIndex and GetCurCagegoryIndex.
        /// </summary>
        public int[] currentItemIndex = new int[5];// this data for saving position of shop category when opened another category
        /// <summary>
        /// Root of the last parsed catalogue; Init reads the parrots, cards, behaviours, items and
        /// themes arrays from it and casts each to List&lt;object&gt;.
        /// </summary>
        private IDictionary jsonData;

        /// <summary>
        /// Category keys passed to GetList. Every sub-category key begins with its parent key,
        /// which the Contains checks in GetList rely on.
        /// </summary>
        public readonly static string CATEGORY_BIRDS = "category.birds";
        public readonly static string CATEGORY_ALL_BIRDS = "category.birds.all";
        public readonly static string CATEGORY_MOLOSSER_BIRDS = "category.birds.molosser";
        public readonly static string CATEGORY_HERDING_BIRDS = "category.birds.herding";
        public readonly static string CATEGORY_HOUND_BIRDS = "category.birds.hound";
        public readonly static string CATEGORY_TERRIER_BIRDS = "category.birds.terrier";
        public readonly static string CATEGORY_TOY_BIRDS = "category.birds.toy";
        public readonly static string CATEGORY_DECORATION = "decoration";
        public readonly static string CATEGORY_ACCESSORIS = "accessories";
        public readonly static string CATEGORY_SEARCH = "search";
        public readonly static string CATEGORY_CHEST = "chest";
        public readonly static string CATEGORY_BREED_QUEST = "quest.breed";
        public readonly static string CATEGORY_SCENE_DOG = "scene.dog";
        public readonly static string CATEGORY_DAILY_QUEST = "quest.daily";
        public readonly static string CATEGORY_THEME = "category.theme";
        public readonly static string CATEGORY_NEW = "category.new";
        /// <summary>
        /// GetList, SetCurCategoryIndex and GetCurCagegoryIndex have no branch for this key, so
        /// GetList returns null for it.
        /// </summary>
        public readonly static string CATEGORY_TEMP = "halloween";
        public readonly static string CATEGORY_INVENTORY = "category.inventory";

        /// <summary>
        /// Inventory keys all contain CATEGORY_INVENTORY and none contain the decoration, theme or
        /// birds keys, so GetList reaches them only in its last family branch.
        /// </summary>
        public readonly static string INVENTORY_BIRDS = "category.inventory.birds";
        public readonly static string INVENTORY_ITEMS = "category.inventory.items";
        public readonly static string INVENTORY_MODELS = "category.inventory.models";
        public readonly static string INVENTORY_WALLS = "category.inventory.walls";
        public readonly static string INVENTORY_CEILINGS = "category.inventory.ceiligs";
        public readonly static string INVENTORY_FLOORS = "category.inventory.floors";

        public readonly static string CATEGORY_THEME_MODEL = "category.theme.model";
        public readonly static string CATEGORY_THEME_FLOOR = "category.theme.floor";
        public readonly static string CATEGORY_THEME_WALL = "category.theme.wall";
        public readonly static string CATEGORY_THEME_CEILING = "category.theme.ceiling";

        public readonly static string CATEGORY_DECOR_FLOOR = "decoration.floor";
        public readonly static string CATEGORY_DECOR_WALL = "decoration.wall";
        public readonly static string CATEGORY_DECOR_CARPET = "decoration.carpet";
        public readonly static string CATEGORY_DECOR_SOFA = "decoration.sofa";
        public readonly static string CATEGORY_DECOR_ARMCHAIR = "decoration.armchair";
        public readonly static string CATEGORY_DECOR_BED = "decoration.bed";
        public readonly static string CATEGORY_DECOR_SHELF = "decoration.shelf";
        public readonly static string CATEGORY_DECOR_LAMP = "decoration.lamp";
        public readonly static string CATEGORY_DECOR_PICTURE = "decoration.picture";
        public readonly static string CATEGORY_DECOR_TABLE = "decoration.table";
        public readonly static string CATEGORY_DECOR_MISC = "decoration.misc";

        /// <summary>
        /// Init runs int.Parse on each of these and compares the result with a bird's geneId.
        /// </summary>
        public readonly static string MOLOSSER_GENE_ID = "1";
        public readonly static string HERDING_GENE_ID = "2";
        public readonly static string HOUNDS_GENE_ID = "3";
        public readonly static string TERRIERS_GENE_ID = "4";
        public readonly static string TOY_GENE_ID = "5";


        /// <summary>
        /// The cache sits under Unity's persistent data path; the constructor reads it, while
        /// GetStringResponse and SaveCacheJson write it.
        /// </summary>
        public readonly static string PATH_JSON_CACHE_DIR = Application.persistentDataPath + "/petslife/";
        public readonly static string PATH_JSON_CACHE = PATH_JSON_CACHE_DIR + "shopdata.txt";

        /// <summary>
        /// Private, so GetInstance is the only way in. It either loads at once from the cache or
        /// starts a request whose callbacks finish the load later.
        /// </summary>
        private ShopDataManager()
        {
            // This is the version saved after the last successful download; ClearCache sets it to
            // -1.
            var localVersion = PreferenceManager.getInstance().GetShopItemsVersion();
            // Init posts its work through scene, so scene must be set before either branch reaches
            // Init.
            scene = GameScene.instance;

            // The cache is used only when the file exists and its recorded version equals the
            // config's shopItemsVersion. For example, a stored 7 against a config value of 8
            // forces a download even though the file is there.
            if (File.Exists(PATH_JSON_CACHE) && localVersion == DataManager.GetInstanse().userData.configData.shopItemsVersion)
            {
                FileStream fileStream = File.OpenRead(PATH_JSON_CACHE);
                StreamReader jsonReader = new StreamReader(fileStream);
                string jsonStr = jsonReader.ReadToEnd();
                // Closing the reader also closes the FileStream beneath it.
                jsonReader.Close();

                // MiniJSON yields dictionaries and List<object> arrays, which match the casts Init
                // makes.
                var jObj = Json.Deserialize(jsonStr);
                Init(jObj);

                // On the cache path the featured markers are hidden; friend view skips this step.
                if (scene != null && Global.currentViewMode != Global.ViewMode.viewModeFriend)
                {
                    scene.shopInfoSprite.gameObject.SetActive(false);
                    scene.ShopDialogScript.featuredIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                HttpClientManager.RequestObject requestObj = new HttpClientManager.RequestObject();
                // Init is subscribed before the version-saving handler, and a multicast delegate
                // runs its handlers in subscription order.
                requestObj.onSuccess += new HttpClientManager.RequestOnSuccess(Init);
                requestObj.onSuccess += delegate(object jsonObject) 
                {
                    // The version is stored only on success, so a failed download keeps the old
                    // version and the next construction downloads again.
                    scene.RunOnMainThread(delegate()
                    {
                        PreferenceManager.getInstance().SetShopItemsVersion(DataManager.GetInstanse().userData.configData.shopItemsVersion);
                    });
                };
                // The raw string response is what gets cached; the parsed object only feeds Init.
                requestObj.onGetStringResponse += new HttpClientManager.GetStringResponse(GetStringResponse);
                HttpClientManager.getInstance().getShopItems(requestObj);

                // On the download path the featured markers are shown and pulsed, but only outside
                // friend view and from level FEATURED_BUTTON_LEVEL up.
                if (scene != null && Global.currentViewMode != Global.ViewMode.viewModeFriend && 
                    DataManager.GetInstanse().userData.level >= UtilConstants.FEATURED_BUTTON_LEVEL)
                {
                    scene.shopInfoSprite.gameObject.SetActive(true);
                    Util.PunchScaleGO(scene.shopInfoSpriteLabel.gameObject);
                    scene.ShopDialogScript.featuredIcon.gameObject.SetActive(true);
                    Util.PunchScaleGO(scene.ShopDialogScript.featuredIconLabel.gameObject);
                }
            }
        }

        /// <summary>
        /// Static, so it outlives the instance. Init sets it, ClearInstance clears it, and
        /// GetItemById and GetCategoryById check it before touching the lists.
        /// </summary>
        public static bool IsInitialized
        {
            get;
            set;
        }

        /// <summary>
        /// Every GetList call sets it false and only INVENTORY_BIRDS sets it true, so it reflects
        /// the last list requested.
        /// </summary>
        public static bool IsInventorySelected
        {
            get;
            set;
        }

        /// <summary>
        /// Each constructor reassigns it from GetameScene.instance; Init and the download callback
        /// run their work through it.
        /// </summary>
        public static GameScene scene
        {
            get;
            set;
        }

        /// <summary>
        /// The first call triggers either the cache read or the download.
        /// </summary>
        public static ShopDataManager GetInstance()
        {
            if (instance == null)
            {
                instance = new ShopDataManager();
            }
            return instance;
        }

        public static void ClearInstance()
        {
            // After this the next GetInstance builds a new instance and reloads the catalogue;
            // IsInitialized stays false until that reload has been parsed.
            instance = null;
            IsInitialized = false;
        }

        /// <summary>
        /// Creates the cache directory if needed, then overwrites the file with the raw response;
        /// File.Create truncates an existing file.
        /// </summary>
        private void GetStringResponse(string response)
        {
            if (!Directory.Exists(PATH_JSON_CACHE_DIR))
            {
                Directory.CreateDirectory(PATH_JSON_CACHE_DIR);
            }
            FileStream fileStream = File.Create(PATH_JSON_CACHE);
            StreamWriter jsonWriter = new StreamWriter(fileStream);
            jsonWriter.Write(response);    
            jsonWriter.Close();
        }
		
        /// <summary>
        /// Init raises it on the main-thread queue after IsInitialized is set but before the bird,
        /// accessory and decoration lists are sorted.
        /// </summary>
        public event ShopDataLoadComplete onShopDataLoadComplete;

        public delegate void ShopDataLoadComplete();

        /// <summary>
        /// Shared end of both load paths; all of its parsing is handed to scene.RunOnMainThread,
        /// and on the download path it is called from the request's success callback.
        /// </summary>
        private void Init(object jsonObject)
        {
            scene.RunOnMainThread(delegate()
            {
                jsonData = (IDictionary)jsonObject;
                
                // Replacing the lists, rather than clearing them, keeps the lists held by earlier
                // callers unchanged on a reload.
                birds = new List<FlingerItemData>();
                herdingList = new List<FlingerItemData>();
                houndsList = new List<FlingerItemData>();
                terriersList = new List<FlingerItemData>();
                toyList = new List<FlingerItemData>();
                molosserList = new List<FlingerItemData>();
                accessories = new List<FlingerItemData>();
                decorations = new List<FlingerItemData>();
                themesModel = new List<FlingerItemData>();
                newItems = new List<FlingerItemData>();
                tempItems = new List<FlingerItemData>();
                inventoryBirds = new List<FlingerItemData>();
                inventoryItems = new List<FlingerItemData>();

                themesWall = new List<FlingerItemData>();
                themesCeiling = new List<FlingerItemData>();
                themesFloor = new List<FlingerItemData>();

                inventoryModels = new List<FlingerItemData>();
                inventoryWalls = new List<FlingerItemData>();
                inventoryCeilings = new List<FlingerItemData>();
                inventoryFloors = new List<FlingerItemData>();

                decorWall = new List<FlingerItemData>();
                decorFloor = new List<FlingerItemData>();
                decorCarpet = new List<FlingerItemData>();
                decorSofa = new List<FlingerItemData>();
                decorArmchair = new List<FlingerItemData>();
                decorBed = new List<FlingerItemData>();
                decorShelf = new List<FlingerItemData>();
                decorLamp = new List<FlingerItemData>();
                decorPicture = new List<FlingerItemData>();
                decorTable = new List<FlingerItemData>();
                miscTable = new List<FlingerItemData>();

                allShopItems = new List<ShopItemData>();
                allShopBirds = new List<ShopBirdData>();
                searchRusults = new List<FlingerItemData>();
                behaviours = new Dictionary<int, string>();
                cardDataList = new Dictionary<int, CardData>();

                // Each bird entry becomes a ShopBirdData whose image URL is built from its BirdId;
                // BirdId 12 gives SHOP_BIRDS_URL followed by 12.png.
                IList birdsList = (List<object>)jsonData["parrots"];
                for (int i = 0; i < birdsList.Count; i++)
                {
                    IDictionary tempObject = (IDictionary)birdsList[i];
                    ShopBirdData shopBirdData = new ShopBirdData(tempObject);
                    shopBirdData.Url = UtilConstants.SHOP_BIRDS_URL + shopBirdData.BirdId + ".png";
                    shopBirdData.Path = UtilConstants.SHOP_BIRD_PATH;

                    birds.Add(shopBirdData);

                    // geneId picks at most one breed list; parsing the constants gives the values
                    // 1 to 5.
                    if (shopBirdData.geneId == int.Parse(MOLOSSER_GENE_ID))
                    {
                        molosserList.Add(shopBirdData);
                    }
                    else if (shopBirdData.geneId == int.Parse(HERDING_GENE_ID))
                    {
                        herdingList.Add(shopBirdData);
                    }
                    else if (shopBirdData.geneId == int.Parse(HOUNDS_GENE_ID))
                    {
                        houndsList.Add(shopBirdData);
                    }
                    else if (shopBirdData.geneId == int.Parse(TERRIERS_GENE_ID))
                    {
                        terriersList.Add(shopBirdData);
                    }
                    else if (shopBirdData.geneId == int.Parse(TOY_GENE_ID))
                    {
                        toyList.Add(shopBirdData);
                    }
                    allShopBirds.Add(shopBirdData);

                    // Birds are not checked for IsReleased, so a new unreleased bird still appears
                    // in tempItems.
                    if (shopBirdData.IsNew)
                    {
                        tempItems.Add(shopBirdData);
                    }
                }

                // Card ids must be unique. Dictionary.Add throws ArgumentException on a repeated
                // id, which stops the load before IsInitialized is set.
                IList shopCardDataList = (List<object>)jsonData["cards"];
                for (int i = 0; i < shopCardDataList.Count; i++)
                {
                    CardData cardData = new CardData((IDictionary)shopCardDataList[i]);
                    cardDataList.Add(cardData.id, cardData);
                }

                // Behaviour ids must be unique for the same reason; the id lookup passes 0 as its
                // fallback.
                IList behavioursList = (List<object>)jsonData["behaviours"];
                for (int i = 0; i < behavioursList.Count; i++)
                {
                    IDictionary behData = (IDictionary)behavioursList[i];
                    int beh_id = Util.OptInt(behData, "id", 0);
                    string beh_name = Util.OptString(behData, "name", null);
                    behaviours.Add(beh_id, beh_name);
                }


                // The birdsList variable is reused for the items array.
                birdsList = (List<object>)jsonData["items"];
                for (int i = 0; i < birdsList.Count; i++)
                {
                    IDictionary tempObject = (IDictionary)birdsList[i];
                    // Unreleased items skip every category list but still reach allShopItems
                    // below.
                    ShopItemData shopItemData = new ShopItemData(tempObject);

                    if (shopItemData.IsReleased)
                    {
                        if (shopItemData.IsNew)
                        {
                            newItems.Add(shopItemData);
                            tempItems.Add(shopItemData);
                        }

                        // Only accessories and decorations are routed. A released item of any
                        // other category ends up in allShopItems, plus newItems and tempItems when
                        // new.
                        if (shopItemData.Category.Equals(CATEGORY_ACCESSORIS))
                        {
                            accessories.Add(shopItemData);
                        }
                        else if (shopItemData.Category.Equals(CATEGORY_DECORATION))
                        {
                            decorations.Add(shopItemData);
                            // Non-wall decorations also feed searchRusults, the list shown for
                            // CATEGORY_SEARCH.
                            if (shopItemData.IsWallItem)
                            {
                                decorWall.Add(shopItemData);
                            }
                            else
                            {
                                decorFloor.Add(shopItemData);
                                searchRusults.Add(shopItemData);
                            }

                            // SubCategory routing is independent of the wall split. For example, a
                            // wall item with SubCategory picture lands in decorations, decorWall
                            // and decorPicture.
                            if (shopItemData.SubCategory.Equals("carpet"))
                            {
                                decorCarpet.Add(shopItemData);
                            }
                            else if (shopItemData.SubCategory.Equals("sofa"))
                            {
                                decorSofa.Add(shopItemData);
                            }
                            else if (shopItemData.SubCategory.Equals("armchair"))
                            {
                                decorArmchair.Add(shopItemData);
                            }
                            else if (shopItemData.SubCategory.Equals("bed"))
                            {
                                decorBed.Add(shopItemData);
                            }
                            else if (shopItemData.SubCategory.Equals("shelf"))
                            {
                                decorShelf.Add(shopItemData);
                            }
                            else if (shopItemData.SubCategory.Equals("lamp"))
                            {
                                decorLamp.Add(shopItemData);
                            }
                            else if (shopItemData.SubCategory.Equals("picture"))
                            {
                                decorPicture.Add(shopItemData);
                            }
                            else if (shopItemData.SubCategory.Equals("table"))
                            {
                                decorTable.Add(shopItemData);
                            }
                            else if (shopItemData.SubCategory.Equals("misc"))
                            {
                                miscTable.Add(shopItemData);
                            }
                        }
                    }
                    // URL and Path are set after the item has joined its lists; the lists hold the
                    // same object, so they see these values.
                    allShopItems.Add(shopItemData);
                    shopItemData.Url = UtilConstants.SHOP_ITEMS_URL + shopItemData.ItemId + ".png";
                    shopItemData.Path = UtilConstants.SHOP_ITEM_PATH;
                }

                // Themes are filtered by IsReleased before reaching allShopItems, unlike items,
                // and use the background URL and path.
                birdsList = (List<object>)jsonData["themes"];
                for (int i = 0; i < birdsList.Count; i++)
                {
                    IDictionary tempObject = (IDictionary)birdsList[i];
                    ShopItemData shopItemData = new ShopItemData(tempObject);
                    if (shopItemData.IsReleased)
                    {
                        allShopItems.Add(shopItemData);
                        shopItemData.Url = UtilConstants.SHOP_BACKGROUNDS_URL + shopItemData.ItemId + ".png";
                        shopItemData.Path = UtilConstants.SHOP_BACKGROUND_PATH;

                        if (shopItemData.Type.Equals("model"))
                        {
                            themesModel.Add(shopItemData);
                        }
                        else if (shopItemData.Type.Equals("wall"))
                        {
                            themesWall.Add(shopItemData);
                        }
                        else if (shopItemData.Type.Equals("floor"))
                        {
                            themesFloor.Add(shopItemData);
                        }
                        else if (shopItemData.Type.Equals("ceiling"))
                        {
                            themesCeiling.Add(shopItemData);
                        }
                    }
                }

                // The order here is flag, then event, then sorting, so listeners see the bird,
                // accessory and decoration lists in catalogue order.
                ShopDataManager.IsInitialized = true;

                if (onShopDataLoadComplete != null)
                {
                    onShopDataLoadComplete();
                }

                // Only the bird lists, accessories and decorations are sorted; tempItems, the
                // themes and the decor sub-lists stay in catalogue order.
                SortBirds();
                accessories.Sort(itemComparator);
                decorations.Sort(itemComparator);
            });
        }

        /// <summary>
        /// Re-sorts the six bird lists in place with BirdComparator. The comparator reads the
        /// user's unlocked ids, so calling this again after they change can give a new order.
        /// </summary>
        public void SortBirds()
        {
            birds.Sort(birdComparator);
            molosserList.Sort(birdComparator);
            herdingList.Sort(birdComparator);
            houndsList.Sort(birdComparator);
            terriersList.Sort(birdComparator);
            toyList.Sort(birdComparator);
        }

        /// <summary>
        /// Indexes the dictionary directly, so an id that is not loaded throws
        /// KeyNotFoundException.
        /// </summary>
        public CardData GetCardById(int id)
        {
            return cardDataList[id];
        }

        /// <summary>
        /// Puts unlocked pets first, ordered by numeric id; unlocked 3 and 10 with locked 7 gives
        /// 3, 10, 7. List.Sort is not stable, so locked pets, which all compare equal, may come out
        /// in any order.
        /// </summary>
        public class BirdComparator : IComparer<FlingerItemData>
        {
            public BirdComparator()
            {
            }

            public int Compare(FlingerItemData object1, FlingerItemData object2)
            {
                // The casts expect ShopBirdData, which is what the lists Init fills hold; any
                // other FlingerItemData subtype throws InvalidCastException.
                ShopBirdData bd1 = (ShopBirdData)object1;
                ShopBirdData bd2 = (ShopBirdData)object2;

                // Read on every comparison, so a sort reflects the unlocked ids at that moment;
                // int.Parse below needs numeric BirdIds.
                var unlockedBirdIds = DataManager.GetInstanse().userData.userUnlockedPetIds; 
                if (unlockedBirdIds.Contains(bd1.BirdId))
                {
                    if (unlockedBirdIds.Contains(bd2.BirdId))
                    {
                        // Unlocked pets sort before locked ones, and ids within the unlocked group
                        // compare numerically, so "10" follows "9". Two unlocked pets with equal
                        // ids return 0, and two locked pets also return 0 whatever their
                        // ids.
                        return int.Parse(bd1.BirdId).CompareTo(int.Parse(bd2.BirdId));
                    }
                    return -1;
                }
                // bd1 is locked here: returning 1 puts an unlocked bd2 ahead, and two locked pets
                // tie.
                return unlockedBirdIds.Contains(bd2.BirdId) ? 1 : 0;
            }
        }

        /// <summary>
        /// Orders by Level ascending. Equal levels compare as 0, and because List.Sort is unstable
        /// their catalogue order may not survive.
        /// </summary>
        public class ItemComparator : IComparer<FlingerItemData>
        {
            public ItemComparator()
            {
            }

            public int Compare(FlingerItemData object1, FlingerItemData object2)
            {
                ShopItemData bd1 = (ShopItemData)object1;
                ShopItemData bd2 = (ShopItemData)object2;

                if (bd1.Level < bd2.Level)
                {
                    return -1;
                }
                if (bd1.Level > bd2.Level)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Stores -1 as the local version, so any later construction with a config version other
        /// than -1 downloads again; the cache file stays until it is overwritten.
        /// </summary>
        public void ClearCache()
        {
            PreferenceManager.getInstance().SetShopItemsVersion(-1);
        }

        /// <summary>
        /// Resolves a category key to its backing list. The checks run in order: accessories, new,
        /// decoration, theme, birds, search, chest, inventory. Exact keys use Equals and families
        /// use Contains. A family key with no matching child, and any unknown key, gives null.
        /// </summary>
        public List<FlingerItemData> GetList(string category)
        {
            // Reset on every call; only the inventory birds branch sets it back to true.
            IsInventorySelected = false;
            if (category.Equals(CATEGORY_ACCESSORIS))
            {
                return accessories;
            }
            else if (category.Equals(CATEGORY_NEW))
            {
                return tempItems;
            }
            else if (category.Contains(CATEGORY_DECORATION))
            {
                if (category.Equals(CATEGORY_DECOR_FLOOR))
                {
                    return decorFloor;
                }
                else if (category.Equals(CATEGORY_DECOR_WALL))
                {
                    return decorWall;
                }
                else if (category.Equals(CATEGORY_DECOR_CARPET))
                {
                    return decorCarpet;
                }
                else if (category.Equals(CATEGORY_DECOR_SOFA))
                {
                    return decorSofa;
                }
                else if (category.Equals(CATEGORY_DECOR_ARMCHAIR))
                {
                    return decorArmchair;
                }
                else if (category.Equals(CATEGORY_DECOR_BED))
                {
                    return decorBed;
                }
                else if (category.Equals(CATEGORY_DECOR_SHELF))
                {
                    return decorShelf;
                }
                else if (category.Equals(CATEGORY_DECOR_LAMP))
                {
                    return decorLamp;
                }
                else if (category.Equals(CATEGORY_DECOR_PICTURE))
                {
                    return decorPicture;
                }
                else if (category.Equals(CATEGORY_DECOR_TABLE))
                {
                    return decorTable;
                }
                else if (category.Equals(CATEGORY_DECOR_MISC))
                {
                    return miscTable;
                }
            }
            else if (category.Contains(CATEGORY_THEME))
            {
                if (category.Equals(CATEGORY_THEME_MODEL))
                {
                    return themesModel;
                }
                else if (category.Equals(CATEGORY_THEME_WALL))
                {
                    return themesWall;
                }
                else if (category.Equals(CATEGORY_THEME_FLOOR))
                {
                    return themesFloor;
                }
                else if (category.Equals(CATEGORY_THEME_CEILING))
                {
                    return themesCeiling;
                }
            }
            else if (category.Contains(CATEGORY_BIRDS))
            {
                if (category.Equals(CATEGORY_ALL_BIRDS))
                {
                    return birds;
                }
                else if (category.Equals(CATEGORY_MOLOSSER_BIRDS))
                {
                    return molosserList;
                }
                else if (category.Equals(CATEGORY_HERDING_BIRDS))
                {
                    return herdingList;
                }
                else if (category.Equals(CATEGORY_HOUND_BIRDS))
                {
                    return houndsList;
                }
                else if (category.Equals(CATEGORY_TERRIER_BIRDS))
                {
                    return terriersList;
                }
                else if (category.Equals(CATEGORY_TOY_BIRDS))
                {
                    return toyList;
                }
            }
            else if (category.Equals(CATEGORY_SEARCH))
            {
                return searchRusults;
            }
            else if (category.Equals(CATEGORY_CHEST))
            {
                // Returns ChestManager's own list, so later changes made there are visible to the
                // caller.
                chestItems = ChestManager.GetInstance().chestsList;
                return chestItems;
            }
            else if (category.Contains(CATEGORY_INVENTORY))
            {
                // Each inventory branch rebuilds its list from InventoryManager before returning
                // it.
                if (category.Equals(INVENTORY_BIRDS))
                {
                    IsInventorySelected = true;
                    // Birds are copied one by one into the reused list, with no grouping.
                    List<BirdData> inv_birds = InventoryManager.GetInstance().GetInventoryCreatureList();
                    inventoryBirds.Clear();
                    for(int i = 0; i < inv_birds.Count; i++)
                    {
                        inventoryBirds.Add(inv_birds[i]);
                    }
                    return inventoryBirds;
                }
                else if (category.Equals(INVENTORY_ITEMS))
                {
                    List<ItemData> inv_items = InventoryManager.GetInstance().GetInventoryItemsList();
                    inventoryItems.Clear();
                    // The map belongs to InventoryManager and is cleared and rebuilt here. It
                    // groups all owned copies by itemId, while inventoryItems keeps only the first
                    // copy of each. For example, A1 and A2 with itemId a plus B1 with itemId b
                    // give map entries a: A1, A2 and b: B1, and the list A1, B1.
                    IDictionary<string, List<ItemData>> map =  InventoryManager.GetInstance().itemId_userItemId_map;
                    map.Clear();

                    for (int i = 0; i < inv_items.Count; i++)
                    {
                        if (map.ContainsKey(inv_items[i].itemId))
                        {
                            map[inv_items[i].itemId].Add(inv_items[i]);
                        }
                        else
                        {
                            List<ItemData> items_list = new List<ItemData>();
                            items_list.Add(inv_items[i]);
                            map.Add(inv_items[i].itemId, items_list);
                            inventoryItems.Add(inv_items[i]);
                        }
                    }

                    return inventoryItems;
                }
                else if (category.Equals(INVENTORY_MODELS))
                {
                    // Models, walls, ceilings and floors use the same grouping, by themeId, each
                    // into its own InventoryManager map.
                    List<ThemeData> inv_models = InventoryManager.GetInstance().GetInventoryModels();
                    inventoryModels.Clear();
                    IDictionary<string, List<ThemeData>> map = InventoryManager.GetInstance().themeModelID_model_map;
                    map.Clear();

                    for (int i = 0; i < inv_models.Count; i++)
                    {
                        if (map.ContainsKey(inv_models[i].themeId))
                        {
                            map[inv_models[i].themeId].Add(inv_models[i]);
                            // A repeated themeId only joins its map group and stays out of the
                            // returned list.
                            continue;
                        }
                        else
                        {
                            List<ThemeData> items_list = new List<ThemeData>();
                            items_list.Add(inv_models[i]);
                            map.Add(inv_models[i].themeId, items_list);
                            inventoryModels.Add(inv_models[i]);
                        }
                    }

                    return inventoryModels;
                }
                else if (category.Equals(INVENTORY_WALLS))
                {
                    List<ThemeData> inv_walls = InventoryManager.GetInstance().GetInventoryWalls();
                    inventoryWalls.Clear();
                    IDictionary<string, List<ThemeData>> map = InventoryManager.GetInstance().themeWallID_wall_map;
                    map.Clear();

                    for (int i = 0; i < inv_walls.Count; i++)
                    {
                        if (map.ContainsKey(inv_walls[i].themeId))
                        {
                            map[inv_walls[i].themeId].Add(inv_walls[i]);
                            continue;
                        }
                        else
                        {
                            List<ThemeData> items_list = new List<ThemeData>();
                            items_list.Add(inv_walls[i]);
                            map.Add(inv_walls[i].themeId, items_list);
                            inventoryWalls.Add(inv_walls[i]);
                        }
                    }

                    return inventoryWalls;
                }
                else if (category.Equals(INVENTORY_CEILINGS))
                {
                    List<ThemeData> inv_ceilings = InventoryManager.GetInstance().GetInventoryCeilings();
                    inventoryCeilings.Clear();
                    IDictionary<string, List<ThemeData>> map = InventoryManager.GetInstance().themeCeilingID_celing_map;
                    map.Clear();

                    for (int i = 0; i < inv_ceilings.Count; i++)
                    {
                        if (map.ContainsKey(inv_ceilings[i].themeId))
                        {
                            map[inv_ceilings[i].themeId].Add(inv_ceilings[i]);
                            continue;
                        }
                        else
                        {
                            List<ThemeData> items_list = new List<ThemeData>();
                            items_list.Add(inv_ceilings[i]);
                            map.Add(inv_ceilings[i].themeId, items_list);
                            inventoryCeilings.Add(inv_ceilings[i]);
                        }
                    }
                    return inventoryCeilings;
                }
                else if (category.Equals(INVENTORY_FLOORS))
                {
                    List<ThemeData> inv_floors = InventoryManager.GetInstance().GetInventoryFloors();
                    inventoryFloors.Clear();
                    IDictionary<string, List<ThemeData>> map = InventoryManager.GetInstance().themeFloorID_floor_map;
                    map.Clear();

                    for (int i = 0; i < inv_floors.Count; i++)
                    {
                        if (map.ContainsKey(inv_floors[i].themeId))
                        {
                            map[inv_floors[i].themeId].Add(inv_floors[i]);
                            continue;
                        }
                        else
                        {
                            List<ThemeData> items_list = new List<ThemeData>();
                            items_list.Add(inv_floors[i]);
                            map.Add(inv_floors[i].themeId, items_list);
                            inventoryFloors.Add(inv_floors[i]);
                        }
                    }
                    return inventoryFloors;
                }
            }


            // Reached for unknown keys and for family keys without an exact child match.
            return null;
        }

        /// <summary>
        /// Matches case-insensitive substrings against item names, then bird titles, and returns a
        /// fresh list with items first. An empty query matches everything, since every string
        /// contains the empty string. Unreleased items are searched too, because allShopItems holds
        /// them.
        /// </summary>
        public List<FlingerItemData> getSearchListByname(string name)
        {
            // ToLower uses the current culture, on the query here and on each name below.
            name = name.ToLower();
            List<FlingerItemData> list = new List<FlingerItemData>();
            list.Clear();

            for (int i = 0; i < allShopItems.Count; i++)
            {
                if (allShopItems[i].Name.ToLower().Contains(name))
                {
                    list.Add(allShopItems[i]);
                }
            }

            for (int i = 0; i < allShopBirds.Count; i++)
            {
                if (allShopBirds[i].Title.ToLower().Contains(name))
                {
                    list.Add(allShopBirds[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// Remembers a position for each top-level category. Only the five exact keys store a
        /// value; any other key, such as a sub-category, is ignored.
        /// </summary>
        public void SetCurCategoryIndex(int index, string category)
        {
            if (category.Equals(CATEGORY_ACCESSORIS))
            {
                currentItemIndex[0] = index;
            }
            else if (category.Equals(CATEGORY_NEW))
            {
                currentItemIndex[1] = index;
            }
            else if (category.Equals(CATEGORY_DECORATION))
            {
                currentItemIndex[2] = index;
            }
            else if (category.Equals(CATEGORY_THEME))
            {
                currentItemIndex[3] = index;
            }
            else if (category.Equals(CATEGORY_BIRDS))
            {
                currentItemIndex[4] = index;
            }
        }

        /// <summary>
        /// Returns 0 for a key without a slot, the same as an unset slot, since the array starts
        /// zeroed.
        /// </summary>
        public int GetCurCagegoryIndex(string category)
        {
            if (category.Equals(CATEGORY_ACCESSORIS))
            {
                return currentItemIndex[0];
            }
            else if (category.Equals(CATEGORY_NEW))
            {
                return currentItemIndex[1];
            }
            else if (category.Equals(CATEGORY_DECORATION))
            {
                return currentItemIndex[2];
            }
            else if (category.Equals(CATEGORY_THEME))
            {
                return currentItemIndex[3];
            }
            else if (category.Equals(CATEGORY_BIRDS))
            {
                return currentItemIndex[4];
            }
            return 0;
        }

        /// <summary>
        /// Linear search by ItemId over all items and the released themes; gives null before
        /// loading or when nothing matches.
        /// </summary>
        public ShopItemData GetItemById(string itmId)
        {
            if (!ShopDataManager.IsInitialized)
                return null;
            for (int i = 0; i < allShopItems.Count; i++)
            {
                var item = allShopItems[i];
                if (item.ItemId.Equals(itmId))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps an id back to a top-level category, but only for released accessories, released
        /// decorations and birds; themes and other item categories give null.
        /// </summary>
        public string GetCategoryById(string itmId, bool isItem)
        {
            if (!ShopDataManager.IsInitialized)
                return null;
            if (isItem)
            {
                for (int i = 0; i < accessories.Count; i++)
                {
                    ShopItemData item = (ShopItemData)accessories[i];
                    if (item.ItemId.Equals(itmId))
                    {
                        return CATEGORY_ACCESSORIS;
                    }
                }

                // Released decorations are also added to decorations, so they return their
                // category here.
                for (int i = 0; i < decorations.Count; i++)
                {
                    ShopItemData item = (ShopItemData)decorations[i];
                    if (item.ItemId.Equals(itmId))
                    {
                        return CATEGORY_DECORATION;
                    }
                }
            }
            else
            {
                // Searched in birds, which holds every bird whether released or not.
                for (int i = 0; i < birds.Count; i++)
                {
                    ShopBirdData item = (ShopBirdData)birds[i];
                    if (item.BirdId.Equals(itmId))
                    {
                        return CATEGORY_BIRDS;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Has no IsInitialized check; birds is only assigned by Init, so this must run after
        /// loading.
        /// </summary>
        public ShopBirdData GetBirdById(string birdId)
        {
            for (int i = 0; i < birds.Count; i++)
            {
                ShopBirdData item = (ShopBirdData)birds[i];
                if (item.BirdId.Equals(birdId))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the CardCount of the first bird whose CardId matches. The 0 returned when
        /// nothing matches looks the same as a bird that needs 0 cards.
        /// </summary>
        public int GetDogCardCountByCardId(int id)
        {
            for (int i = 0; i < birds.Count; i++)
            {
                if (((ShopBirdData)birds[i]).CardId == id)
                {
                    return ((ShopBirdData)birds[i]).CardCount;
                }
            }
            return 0;
        }

        /// <summary>
        /// First match in the current order of birds, so if birds share a card id, the last
        /// SortBirds decides which one is returned.
        /// </summary>
        public ShopBirdData GetDogByCardId(int id)
        {
            ShopBirdData dog = null;

            for (int i = 0; i < birds.Count; i++)
            {
                if (((ShopBirdData)birds[i]).CardId == id)
                {
                    return (ShopBirdData)birds[i];
                }
            }
            return dog;
        }

        /// <summary>
        /// Same first-match rule by geneId: it returns whichever bird with that geneId comes first
        /// in the current order of birds.
        /// </summary>
        public ShopBirdData GetDogByGeneId(int id)
        {
            ShopBirdData dog = null;

            for (int i = 0; i < birds.Count; i++)
            {
                if (((ShopBirdData)birds[i]).geneId == id)
                {
                    return (ShopBirdData)birds[i];
                }
            }
            return dog;
        }

        /// <summary>
        /// Overwrites the cache with json cast to string, so a non-string argument throws
        /// InvalidCastException. Unlike GetStringResponse it does not create the directory, and it
        /// leaves the stored version unchanged.
        /// </summary>
        public void SaveCacheJson(object json)
        {
            FileStream fileStream = File.Create(PATH_JSON_CACHE);
            StreamWriter jsonWriter = new StreamWriter(fileStream);
            jsonWriter.Write((string)json);
            jsonWriter.Close();
        }

        /// <summary>
        /// This function adds or uses shopbird card based on the dog card count in the user card list.
        /// </summary>
        /// <param name="shopBirdData">the shopbird whose card is used</param>
        public void UseBirdCard(ShopBirdData shopBirdData)
        {
            //find the dog card count of the user
            int dogCardCount = 0;
            // The user's count stays 0 when they hold no card with this CardId. For example,
            // CardCount 3 against a held count of 5 goes ahead, while a held count of 2 gives the
            // out-of-cards toast.
            if (DataManager.GetInstanse().userData.GetUserCardById(shopBirdData.CardId) != null)
            {
                dogCardCount = DataManager.GetInstanse().userData.GetUserCardById(shopBirdData.CardId).count;
            }
            // if dog card count in shopbird data <= user dogcard count
            if (shopBirdData.CardCount <= dogCardCount)
            {
                // The request is sent only when CheckBucketFullness returns true; false shows the
                // occupied toast instead.
                if (QuestsBreedManager.GetInstance().nest.CheckBucketFullness())
                {
                    // Random.Range with int bounds excludes the upper one, so sex_i is 0 or 1. It
                    // picks the female or the male name list, and the same value is sent as the
                    // sex.
                    int sex_i = UnityEngine.Random.Range(0, 2);
                    string[] list = sex_i == 0 ? UtilConstants.FEMALE_PARROT_NAMES : UtilConstants.MALE_PARROT_NAMES;

                    // Gives an index from 0 to Length - 1 of the chosen list.
                    int random_i = UnityEngine.Random.Range(0, list.Length);
                    string parrot_name = list[random_i];

                    HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();

                    // Everything after the purchase runs only on success; the cards are spent
                    // inside this callback, not before the request.
                    requestObject.onSuccess += delegate(object response)
                    {
                        // manage new parrot as requested quest parrot
                        GameScene.instance.RunOnMainThread(delegate
                        {
                            IDictionary jsonObject = (IDictionary)response;
                            BirdData quest_bird = new BirdData((IDictionary)jsonObject["parrot"]);

                            // The pet is bought into cages[0]. It is shown in the basket only when
                            // that cage is the one currently on screen; otherwise the user gets a
                            // toast.
                            if (DataManager.GetInstanse().GetUserCurCage().userCageId.Equals(DataManager.GetInstanse().userData.cages[0].userCageId))
                            {
                                //show parrot in the basket
                                QuestsBreedManager.GetInstance().nest.InitBasketParrot(quest_bird);
                                QuestsBreedManager.GetInstance().nest.ChangeState(Nest.FULL_BASKET);
                                GameScene.instance.AddBirdByDataWithResourceDownload(quest_bird, QuestsBreedManager.GetInstance().nest.BirdFromShopDownloadSuccess, false);
                            }
                            else
                            {
                                DialogManager.GetInstance().HideLoadingScreen();
                                Util.ShowToastMassage(StringsConstants.SUCCESSFULLY_ADDED_TO_BASKET, Color.white, UtilConstants.TOAST_TIME);
                            }

                            //set card speed up on the basket
                            EventManager.TriggerEvent(TutorialManager.CARD_SPEEDUP_ACTION);
                            //decrease card
                            CardData cd = DataManager.GetInstanse().userData.GetUserCardById(shopBirdData.CardId).Clone();
                            // A negative count removes cards: the CardCount checked above is
                            // used, and the goal gets the same amount.
                            cd.count = -shopBirdData.CardCount;
                            ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_CARD, cd, false);
                            GoalManager.getInstance().NurtureCard(Math.Abs(cd.count), shopBirdData.geneId);

                            // The shop dialog is hidden on both branches.
                            GameScene.instance.ShopDialogScript.Hide();
                        });
                    };

                    // The keys of the loaded behaviours form the pool for receiveIslandId.
                    var prefEnumerator = GetInstance().behaviours.GetEnumerator();
                    List<int> generalBehaviourKeys = new List<int>();
                    while (prefEnumerator.MoveNext())
                    {
                        generalBehaviourKeys.Add(prefEnumerator.Current.Key);
                    }

                    // Falls back to 1 when no behaviours were loaded; otherwise a random key is
                    // drawn, so keys 2, 5 and 9 each have one chance in three.
                    int receiveIslandId = 1;
                    if (generalBehaviourKeys.Count > 0)
                    {
                        receiveIslandId = generalBehaviourKeys[UnityEngine.Random.Range(0, generalBehaviourKeys.Count)];
                    }
                    // Apart from the user, pet, name and sex, the call passes BirdData.egg, the
                    // two Global strings, the fixed values 0 and 1, and the first cage's id.
                    HttpClientManager.getInstance().BuyBirdAsync(DataManager.GetInstanse().userData.id, shopBirdData.BirdId, 
                        parrot_name, sex_i, BirdData.egg, receiveIslandId, Global.sizeString, 
                        Global.animQualityString, 0, 1, DataManager.GetInstanse().userData.cages[0].userCageId ,requestObject);

                }
                else
                {
                    Util.ShowToastMassage(StringsConstants.NURSERY_IS_OCCUPIED, Color.white, UtilConstants.TOAST_TIME);
                }
            }
            else
            {
                Util.ShowToastMassage(StringsConstants.OUT_OF_CARDS, Color.white, UtilConstants.TOAST_TIME);
            }
        }

        /// <summary>
        /// Refreshes the flags first, then counts the allShopBirds entries with unlockedAndOwned
        /// set. The refresh skips unreleased birds, so they count with whatever flag they already
        /// had.
        /// </summary>
        public int GetUnlockedAndOwnedPetsCount()
        {
            int unlockedCount = 0;
            markShopCreaturesIfUnlockedAndOwned();

            for (int i = 0; i < allShopBirds.Count; i++)
            {
                if (allShopBirds[i].unlockedAndOwned)
                {
                    unlockedCount += 1;
                }
            }

            return unlockedCount;
        }

        /// <summary>
        /// Sets unlockedAndOwned for each released bird and returns the birds whose ids come from
        /// getUnlockedAndNotOwnedCreatureIds. Those birds are flagged false and skip the unlocked
        /// check; every other released bird is flagged true exactly when its id is in
        /// userUnlockedIds. Example: returned ids {4} and unlocked {4, 6} give bird 4 false and
        /// returned, bird 6 true, and bird 8 false.
        /// </summary>
        public List<ShopBirdData> markShopCreaturesIfUnlockedAndOwned()
        {
            var idsUnlockedAndOwned = DataManager.GetInstanse().userData
                .getUnlockedAndNotOwnedCreatureIds();
            var userUnlockedIds = DataManager.GetInstanse().userData.userUnlockedPetIds;
            List<ShopBirdData> newUnlockedPets = new List<ShopBirdData>();
            // Before Init has run, allShopBirds is null and the result is empty.
            if (allShopBirds != null)
            {
                for (int i = 0; i < allShopBirds.Count; i++)
                {
                    if (allShopBirds[i].IsReleased)
                    {
                        if (idsUnlockedAndOwned.Contains(allShopBirds[i].BirdId))
                        {
                            allShopBirds[i].unlockedAndOwned = false;
                            newUnlockedPets.Add(allShopBirds[i]);
                            continue;
                        }
                        if (userUnlockedIds.Contains(allShopBirds[i].BirdId))
                        {
                            allShopBirds[i].unlockedAndOwned = true;
                        }
                        else
                        {
                            allShopBirds[i].unlockedAndOwned = false;
                        }
                    }
                }
            }
            return newUnlockedPets;
        }
    }
}
