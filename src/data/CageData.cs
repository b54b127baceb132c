/*
 * Represents one room (cage) of pets with its layout, items, pets and themes, parsed from a server
 * map. The two-argument constructor runs a full parse (init) when the map has "items" and a
 * partial parse (initNotLoaded) otherwise. isLoaded records which parse ran, and addItemData only
 * adds items once it is true. The remaining methods are queries that scan birdDataList or
 * itemDataList; the colour queries test pet colours against the HSV ranges in the shared config
 * held by DataManager. init also starts a timer that counts down each item's claimTime.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using util;
using UnityEngine;

namespace data
{
    public class CageData
    {
        /// <summary>
        /// MALE is an instance field set to 1, and getGenderComparison compares genders against it.
        /// FEMALE is never assigned here, so it stays 0.
        /// </summary>
        public int MALE = 1;
        public int FEMALE;

        public string userCageId;
        public string userId;
        public string name;
        public Boolean isDirty;
        public string title;
        public string themePath;
        public Boolean themeFromEmbed = false;
        public Boolean isChestEmpty;
        public string themeId;
        public Boolean isLoaded = false;
        public int maxBirdCount;
        public string cageBundleName;
        public int cageBundleVersion;
        public int width;
        public int height;
        public int index;
        public string order;
        public Boolean isResLoaded = false;
        /// <summary>
        /// These collections stay null until a parse method fills them. itemDataList is created
        /// only by init or getCageInfo, so it remains null after initNotLoaded.
        /// </summary>
        public IList<BirdData> birdDataList { get; set; }
        public IList<ItemData> itemDataList { get; set; }
        public Dictionary<string, ThemeData> themeDataList { get; set; }
        public int exp;
        public int level;
        public int cageId;
        /// <summary>
        /// Created by SetTimerForClaimables, which replaces it on each call.
        /// </summary>
        public Timer claimTimer;

        /// <summary>
        /// return itemDataList for web usage
        /// </summary>
        /// <returns></returns>
        public IList<ItemData> GetItemDataList()
        {
            return itemDataList;
        }

        public CageData()
        {

        }

        /// <summary>
        /// index is set before parsing because both parse paths use it for the default room name.
        /// </summary>
        public CageData(IDictionary cageDataJson, int pIndex)
        {
            index = pIndex;
            if (cageDataJson.Contains("items"))
            {
                init(cageDataJson);
            }
            else
            {
                initNotLoaded(cageDataJson);
            }
        }

        /// <summary>
        /// All reads share one try block, so a bad or missing value stops the parse at that step
        /// and is only logged. Fields set before the failure keep their values, later fields keep
        /// their defaults, and isLoaded is already true.
        /// </summary>
        public void init(IDictionary cageJson)
        {
            try
            {
                isLoaded = true;
                maxBirdCount = Util.OptInt(cageJson, "max_parrot");
                // A missing "cageChestMoneyIsUsed" defaults to 1, so the chest counts as empty
                // unless the map says 0.
                if (Util.OptInt(cageJson, "cageChestMoneyIsUsed", 1) == 1)
                {
                    isChestEmpty = true;
                }
                else
                {
                    isChestEmpty = false;
                }
                if (Util.OptInt(cageJson, "from_embed", 0) == 1)
                {
                    themeFromEmbed = true;
                }
                // Unlike the Opt* reads, "dirty", "user_id", "user_cage_id", the screen sizes,
                // "exp" and "level" are read directly with ToString and int.Parse. A missing or
                // non-numeric value ends the parse at that step.
                if (int.Parse(cageJson["dirty"].ToString()) == 0)
                {
                    isDirty = false;
                }
                else
                {
                    isDirty = true;
                }
                // An empty or missing name becomes a 1-based default, so index 2 gives "Room 3".
                // The literal text "null" gets the same default on the next line.
                name = Util.OptString(cageJson, "name", string.Empty).Equals(string.Empty) ? "Room " + (index + 1) : Util.OptString(cageJson, "name", string.Empty);
                if (name.Equals("null")) name = "Room " + (index + 1);
                userId = cageJson["user_id"].ToString();
                cageId = Util.OptInt(cageJson, "cage_id", 0);
                userCageId = cageJson["user_cage_id"].ToString();
                cageBundleName = Util.OptString(cageJson, "bundle_name", null);
                cageBundleVersion = Util.OptInt(cageJson, "bundle_version");
                width = int.Parse(cageJson["screen_width"].ToString());
                height = int.Parse(cageJson["screen_height"].ToString());
                order = Util.OptString(cageJson, "cage_order", "1");
                //items
                List<object> t = (List<object>)cageJson["items"];
                // Items, parrots and themes are each rebuilt as new collections, with one entry
                // per list element, in order.
                itemDataList = new List<ItemData>();
                for (int j = 0; j < t.Count; j++)
                {                    
                    ItemData itemData = new ItemData((IDictionary)t[j]);
                    itemDataList.Add(itemData);
                }
                // parrots
                List<object> parrotData = (List<object>)cageJson["parrots"];
                birdDataList = new List<BirdData>();
                for (int k = 0; k < parrotData.Count; k++)
                {
                    birdDataList.Add(new BirdData((IDictionary)parrotData[k]));
                }

                //themes
                List<object> themeObject = (List<object>)cageJson["themes"];
                // Themes are keyed by their type. When several themes share a type, the first one
                // is kept and the later ones are dropped.
                themeDataList = new Dictionary<string, ThemeData>();
                for (int m = 0; m < themeObject.Count; m++)
                {
                    ThemeData themeData = new ThemeData((IDictionary)themeObject[m]);
                    if (!themeDataList.ContainsKey(themeData.type)) {
                        themeDataList.Add(themeData.type, themeData);
                    }
                    

                }
                // The room's theme is its model's.
                themeId = themeDataList["model"].themeId;
                // If no theme has type "model", the dictionary indexer above throws
                // KeyNotFoundException, so exp, level and the claim timer are all skipped.
                exp = int.Parse(cageJson["exp"].ToString());
                level = int.Parse(cageJson["level"].ToString());

                // set timer to update claim time
                SetTimerForClaimables();
            }
            catch (Exception e)
            {
                // The error is logged and not rethrown, so the caller receives a partly filled
                // CageData.
                Debug.LogError("error in parsing cage json :" + e.StackTrace + " " + e.Message);
            }
        }

        /// <summary>
        /// Parses only the summary of a room whose contents are not loaded: no items, exp, screen
        /// size or user id are read, and isLoaded stays false. max_parrot defaults to 6 here, not 0
        /// as in init.
        /// </summary>
        public void initNotLoaded(IDictionary cageJson)
        {
            try
            {
                maxBirdCount = Util.OptInt(cageJson, "max_parrot", 6);
                userCageId = cageJson["user_cage_id"].ToString();
                name = Util.OptString(cageJson, "name", string.Empty).Equals(string.Empty) ? "Room " + (index + 1) : Util.OptString(cageJson, "name", string.Empty);
                order = Util.OptString(cageJson, "cage_order", "1");
                cageId = Util.OptInt(cageJson, "cage_id", 0);
                // parrots
                List<object> parrotData = (List<object>)cageJson["parrots"];
                birdDataList = new List<BirdData>();
                for (int k = 0; k < parrotData.Count; k++)
                {
                    birdDataList.Add(new BirdData((IDictionary)parrotData[k]));
                }
                //themes
                List<object> themeObject = (List<object>)cageJson["themes"];
                themeDataList = new Dictionary<string, ThemeData>();
                for (int m = 0; m < themeObject.Count; m++)
                {
                    ThemeData themeData = new ThemeData((IDictionary)themeObject[m]);
                    if (!themeDataList.ContainsKey(themeData.type))
                    {
                        themeDataList.Add(themeData.type, themeData);
                    }
                }
                // A missing "model" theme throws here; the catch logs it and level stays 0.
                themeId = themeDataList["model"].themeId;
                level = int.Parse(cageJson["level"].ToString());
            }
            catch (Exception e)
            {
                Debug.Log("error in parsing cage json : " + e);
            }
        }

        /// <summary>
        /// Returns a new list of pets whose specie string matches exactly, eggs included. The list
        /// is empty when none match.
        /// </summary>
        public IList<BirdData> getBirdsBySpecie(string specie)
        {
            IList<BirdData> returningList = new List<BirdData>();
            for (int i = 0; i < birdDataList.Count; i++)
            {
                if (birdDataList[i].specie.Equals(specie))
                {
                    returningList.Add(birdDataList[i]);
                }
            }
            return returningList;
        }

        /// <summary>
        /// Counts hatched pets with this birdId; entries whose age equals BirdData.egg are skipped.
        /// </summary>
        public int getBirdCountById(string id)
        {
            int count = 0;
            for (int i = 0; i < birdDataList.Count; ++i)
            {
                if (birdDataList[i].birdId.Equals(id) && birdDataList[i].age != BirdData.egg)
                {
                    ++count;
                }
            }
            return count;
        }

        /// <summary>
        /// Same count as getBirdCountById, matched on the numeric geneId instead.
        /// </summary>
        public int getBirdCountByGeneId(int geneId)
        {
            int count = 0;
            for (int i = 0; i < birdDataList.Count; ++i)
            {
                if (birdDataList[i].geneId == geneId && birdDataList[i].age != BirdData.egg)
                {
                    ++count;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns the first pet with this userBirdId, or null when none matches.
        /// </summary>
        public BirdData GetBirdDataByUserBirdId(string userBirdId)
        {
            BirdData returningData = null;
            for (int i = 0; i < birdDataList.Count; ++i)
            {
                if (birdDataList[i].userBirdId.Equals(userBirdId))
                {
                    returningData = birdDataList[i];
                    break;
                }
            }

            return returningData;
        }

        public int GetBirdCountByColorCntAndSpecie(string specie, int colorCnt)
        {
            int birdCnt = 0;

            return birdCnt;
        }

        /// <summary>
        /// Counts pets of this specie whose hunger and happy values both reach the minimums that
        /// Util computes for that pet.
        /// </summary>
        public int GetBirdsToBreedBySpecie(string specie)
        {
            int returningBirdCount = 0;
            for (int i = 0; i < birdDataList.Count; ++i)
            {
                BirdData curBirdData = birdDataList[i];
                if (curBirdData.specie.Equals(specie)
                    && curBirdData.hunger >= Util.getDogMinHungerPercent(curBirdData)
                    && curBirdData.happy >= Util.getDogMinHappinesPercent(curBirdData))
                {
                    ++returningBirdCount;
                }
            }
            return returningBirdCount;
        }

        /// <summary>
        /// Returns true at the first pet of this gender that meets both minimums, and false for an
        /// empty list.
        /// </summary>
        public bool GetCanBreedByGender(int gender)
        {
            for (int i = 0; i < birdDataList.Count; ++i)
            {
                BirdData curBirdData = birdDataList[i];
                if (curBirdData.gender == gender
                    && curBirdData.hunger >= Util.getDogMinHungerPercent(curBirdData)
                    && curBirdData.happy >= Util.getDogMinHappinesPercent(curBirdData))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// checks if here is girl and boy for breed
        /// </summary>
        /// <returns></returns>
        public bool HaveBirdsToBreed()
        {
            bool haveBoyForBreed = GetCanBreedByGender(BirdData.male);
            bool haveGirlForBreed = GetCanBreedByGender(BirdData.female);
            if (haveBoyForBreed && haveGirlForBreed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches each pet colour to the first colour name whose range contains it, and returns
        /// the pet colours that claimed a new name, in colour order. It returns null if any pet
        /// colour fits no name, or if some requested name is claimed by no colour. With two red
        /// shades and one blue against ["red","blue"], the first red and the blue are returned; the
        /// second red is accepted but not added.
        /// </summary>
        public IList<object> GetUniqColursBySpecie(BirdData data, IList colourNames)
        {
            IList<object> returningList = new List<object>();
            bool isFounded = false;
            bool isColorIncludsInRange = false;
            int cnt = 0;
            Color32 colorRgb;
            int h;
            int s;
            int v;
            // Keyed by colour name. range[0] is compared with hue in degrees, and range[1] and
            // range[2] are compared with saturation and brightness in percent.
            IDictionary<string, HsvRangeData> colorRangeDictionary = DataManager.GetInstanse().userData.configData.hsvRangeTable;
           
            HsvRangeData hsv;

            IList<object> uniqBirdColorList = new List<object>();

            for (int i = 0; i < data.colours.Count; ++i)
            {
                for (int j = 0; j < colourNames.Count; ++j)
                {
                    isFounded = false;
                    isColorIncludsInRange = false;
                    hsv = colorRangeDictionary[colourNames[j].ToString()];
                    colorRgb = (Color32)Util.HexToColor(data.colours[i].ToString());
                    HSBColor hsbColor = new HSBColor(colorRgb);
                    // The HSBColor components are scaled by 360 and by 100 and truncated to ints
                    // so they can be compared with the table's whole-number bounds.
                    h = (int)(hsbColor.h * 360);
                    s = (int)(hsbColor.s * 100);
                    v = (int)(hsbColor.b * 100);
                    
                    int tmpMax, tmpMin;
                    // A hue range whose max is 360 or more wraps past zero. With min 340 and max
                    // 380, tmpMin is 0 and tmpMax is 20, so h 10 passes the first test and h 350
                    // passes the second. Without wrapping, both tests use the same bounds.
                    if (hsv.range[0].max >= 360)
                    {
                        tmpMax = hsv.range[0].max - 360;
                        tmpMin = 0;
                    }
                    else
                    {
                        tmpMax = hsv.range[0].max;
                        tmpMin = hsv.range[0].min;
                    }
                    if ((h >= tmpMin && h <= tmpMax) || (h >= hsv.range[0].min && h <= hsv.range[0].max))
                    {
                        if (s >= hsv.range[1].min && s <= hsv.range[1].max && v >= hsv.range[2].min && v <= hsv.range[2].max)
                        {
                            isColorIncludsInRange = true;
                            if (!uniqBirdColorList.Contains(colourNames[j].ToString()))
                            {
                                uniqBirdColorList.Add(colourNames[j].ToString());
                                isFounded = true;
                            }
                            else
                            {
                                // This colour's first matching name is already claimed, so no
                                // later name is tried for it. The colour still counts as in range.
                                break;
                            }

                        }
                    }
                    
                    if (isFounded)
                    {
                        // cnt advances with i, so this adds the current pet colour.
                        returningList.Add(data.colours[cnt]);
                        break;
                    }
                }
                // A colour that fits none of the names rejects the whole pet.
                if (!isColorIncludsInRange)
                {
                    return null;
                }
                cnt++;
            }

            int cntColour = 0;


            // Every requested name must have been claimed at least once. An empty colourNames with
            // no pet colours yields an empty list, not null.
            for (int i = 0; i < colourNames.Count; ++i)
            {
                for (int j = 0; j < uniqBirdColorList.Count; ++j)
                {
                    if (colourNames[i].Equals(uniqBirdColorList[j]))
                    {
                        cntColour++;
                        break;
                    }
                }
            }

            if (cntColour != colourNames.Count)
                return null;
            return returningList;
        }



        /// <summary>
        /// Returns count of birds with exact cnt 
        /// </summary>
        /// <param name="specie"></param>
        /// <param name="colours"></param>
        /// <returns></returns>
        public int GetBirdWithExactColorCnt(string specie, IList colours)
        {
            int returningCount = 0;
            bool isFounded;
            bool isColorIncludeInRange;

            IList<object> identityColorsList;
            
            IDictionary<string, HsvRangeData> colorRangeDictionary = DataManager.GetInstanse().userData.configData.hsvRangeTable;
            for (int i = 0; i < birdDataList.Count; ++i)
            {
                if (birdDataList[i].age != BirdData.egg && birdDataList[i].specie.Equals(specie))
                {
                    identityColorsList = GetUniqColursBySpecie(birdDataList[i], colours);

                    // A null result or a different length means the pet's colours do not map one
                    // to one onto the names.
                    if (identityColorsList == null|| colours.Count != identityColorsList.Count ) continue;

                    // This flag becomes true when some name finds no matching colour; the pet is
                    // counted only if it is still false after the loop.
                    isColorIncludeInRange = false;

                    for (int j = 0; j < colours.Count; ++j)
                    {
                        isFounded = false;
                        for (int k = 0; k < identityColorsList.Count; k++)
                        {
                            HsvRangeData hsv = colorRangeDictionary[colours[j].ToString()];
                            Color32 colorRgb = (Color32)Util.HexToColor(identityColorsList[k].ToString());
                            HSBColor hsbColor = new HSBColor(colorRgb);
                            int h = (int)(hsbColor.h * 360);
                            int s = (int)(hsbColor.s * 100);
                            int v = (int)(hsbColor.b * 100);

                            int tmpMax, tmpMin;
                            // Same hue wrap rule as in GetUniqColursBySpecie.
                            if (hsv.range[0].max >= 360)
                            {
                                tmpMax = hsv.range[0].max - 360;
                                tmpMin = 0;
                            }
                            else
                            {
                                tmpMax = hsv.range[0].max;
                                tmpMin = hsv.range[0].min;
                            }
                            if ((h >= tmpMin && h <= tmpMax) || (h >= hsv.range[0].min && h <= hsv.range[0].max))
                            {
                                if (s >= hsv.range[1].min && s <= hsv.range[1].max && v >= hsv.range[2].min && v <= hsv.range[2].max)
                                {
                                    isFounded = true;                                    
                                }
                            }
                        }

                        if (!isFounded)
                        {
                            isColorIncludeInRange = true;                            
                            break;
                        }
                    }
                    if (!isColorIncludeInRange)
                    {
                        ++returningCount;
                    }
                }
            }
            return returningCount; ;
        }

        /// <summary>
        /// Counts every entry, eggs included.
        /// </summary>
        public int getBirdCount()
        {
            return birdDataList.Count;
        }

        /// <summary>
        /// Counts pets that have hatched and are neither breeding nor on a quest.
        /// </summary>
        public int getActiveBirdsCount()
        {
            int returningCount = 0;
            for (int i = 0; i < birdDataList.Count; ++i)
            {
                if (birdDataList[i].age!=BirdData.egg 
                    && !birdDataList[i].isBreeding
                    && !birdDataList[i].inQuest)
                {
                    returningCount++;
                }
            }

            return returningCount;
        }

        /// <summary>
        /// Does not use this instance: it counts hatched pets in the cage at cageIndex among the
        /// current user's cages held by DataManager. cageIndex must be a valid index into that
        /// list.
        /// </summary>
        public int getCageBigBirdsCount(int cageIndex)
        {
            int returningCount = 0;
            IList<BirdData> birds = DataManager.GetInstanse().userData.cages[cageIndex].birdDataList;
            for (int i = 0; i < birds.Count; ++i)
            {
                if (birds[i].age!=BirdData.egg)
                {
                    returningCount++;
                }
            }
            
            return returningCount;   
        }

        /// <summary>
        /// Same count, taken from the current friend's cages on DataManager.
        /// </summary>
        public int GetFriendCageBigBirdsCount(int cageIndex)
        {
            int returningCount = 0;
            IList<BirdData> birds = DataManager.GetInstanse().userData.currentFriend.Cages[cageIndex].birdDataList;
            for (int i = 0; i < birds.Count; ++i)
            {
                if (birds[i].age != BirdData.egg)
                {
                    returningCount++;
                }
            }

            return returningCount;
        }

        public void addBirdData(BirdData addingBirdData)
        {
            birdDataList.Add(addingBirdData);
        }

        /// <summary>
        /// Items are added only after init has run. For a room parsed by initNotLoaded, the item is
        /// silently dropped.
        /// </summary>
        public void addItemData(ItemData addingItemData)
        {
            if (isLoaded)
            {
                itemDataList.Add(addingItemData);
            }
        }

        /// <summary>
        /// Builds a room from a friend's cage map. The empty lists are created first, so a parse
        /// failure still returns an object whose lists hold whatever was parsed before the error.
        /// The two flags are cast to string before int.Parse, so they must arrive as strings. name,
        /// themes, exp and level are not read, and isLoaded stays false.
        /// </summary>
        public static CageData getCageInfo(IDictionary friendJson)
        {
            CageData tempCageData = null;

            try
            {
                tempCageData = new CageData();
                tempCageData.itemDataList = new List<ItemData>();
                tempCageData.birdDataList = new List<BirdData>();
                tempCageData.isDirty = int.Parse((string)friendJson["dirty"]) == 0 ? false : true;
                tempCageData.isChestEmpty = int.Parse((string)friendJson["cageChestMoneyIsUsed"]) == 1 ? true : false;
                tempCageData.userId = (string)friendJson["user_id"];
                tempCageData.userCageId = (string)friendJson["user_cage_id"];
                tempCageData.width = int.Parse(friendJson["screen_width"].ToString());
                tempCageData.height = int.Parse(friendJson["screen_height"].ToString());
                tempCageData.themeFromEmbed = Util.OptInt(friendJson, "from_embed", 0) == 1;
         
                // items
                List<object> itemData = (List<object>)friendJson["items"];
                for (int k = 0; k < itemData.Count; k++)
                {
                    tempCageData.itemDataList.Add(new ItemData((IDictionary)itemData[k]));
                }
                // parrots
                List<object> parrotData = (List<object>)friendJson["parrots"];
                for (int k = 0; k < parrotData.Count; k++)
                {
                    tempCageData.birdDataList.Add(new BirdData((IDictionary)parrotData[k]));
                }
            }
            catch (Exception e)
            {
                Debug.Log("error parsing get cage info : " + e);
            }
            return tempCageData;
        }
        /// <summary>
        /// //1 boy in priority, 0 girl in priority, -1 no priority
        /// </summary>
        /// <returns></returns>
        public int getGenderComparison()
        {
            int girlCount = 0;
            int boyCount = 0;
            for (int i = 0; i < birdDataList.Count; ++i)
            {
                if (birdDataList[i].gender == MALE)
                {
                    ++boyCount;
                }
                else
                {
                    ++girlCount;
                }
            }
            if (boyCount > girlCount)
            {
                return 0;
            }
            else if (girlCount > boyCount)
            {
                return 1;
            }

            return -1;
        }

        /// <summary>
        /// Reads the theme map of the room held in DataManager's userData.cageData, not this
        /// instance's map. Returns null when no key equals type.
        /// </summary>
        public ThemeData getCurrentThemeByType(string type)
        {
            ThemeData returningTheme = null;
            foreach (var item in DataManager.GetInstanse().userData.cageData.themeDataList)
            {
                if (item.Key.Equals(type))
                {
                    returningTheme = item.Value;
                }
            }
            return returningTheme;
        }

        /// <summary>
        /// Sets userItemId on the theme of that type in the room held by DataManager's
        /// userData.cageData. If no theme has that type, nothing changes.
        /// </summary>
        public void SetThemeUserItemIdByType(string type, string userItemId)
        {
            ThemeData returningTheme = null;
            foreach (var item in DataManager.GetInstanse().userData.cageData.themeDataList)
            {
                if (item.Key.Equals(type))
                {
                    item.Value.userItemId = userItemId;
                }
            }
        }

        /// <summary>
        /// Sums each pet's capacity, eggs included; an empty list gives 0.
        /// </summary>
        public int GetFishesCntByCapacity()
        {
            int returningCount = 0;

            for (int i = 0; i < birdDataList.Count; ++i) {
                returningCount += birdDataList[i].capacity;
            }

            return returningCount;
        }

        /// <summary>
        /// Parses each pet's specie string as an int, so a non-numeric specie makes int.Parse
        /// throw. Returns 0 when birdDataList is null.
        /// </summary>
        public int getBirdCount(int specie)
        {
            if (birdDataList == null) return 0;
            int count = 0;
            for (int i = 0; i < birdDataList.Count; i++)
            {
                BirdData curBird = birdDataList[i];
                if (int.Parse(curBird.specie) == specie)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Same as getBirdCount(int), but counts only pets whose age equals BirdData.adult.
        /// </summary>
        public int getAdultBirdCountBySpecie(int specie)
        {
            if (birdDataList == null) return 0;
            int count = 0;
            for (int i = 0; i < birdDataList.Count; i++)
            {
                BirdData curBird = birdDataList[i];
                if (int.Parse(curBird.specie) == specie)
                {
                    if (curBird.age == BirdData.adult)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Counts runs of consecutive equal birdId values, not distinct ids: ids A, A, B, A give 3.
        /// The result equals the number of distinct ids only when equal ids sit next to each other.
        /// </summary>
        public int getBirdTypeCount()
        {
            if (birdDataList == null || birdDataList.Count == 0) return 0;
            string type = birdDataList[0].birdId;
            int count = 1;
            for (int i = 1; i < birdDataList.Count; i++)
            {
                if (!birdDataList[i].birdId.Equals(type))
                {
                    type = birdDataList[i].birdId;
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Counts items whose itemId parses to id. Returns 0 when itemDataList is null, as it is
        /// after initNotLoaded.
        /// </summary>
        public int getItemCount(int id)
        {
            if (itemDataList == null) return 0;
            int count = 0;
            for (int i = 0; i < itemDataList.Count; i++)
            {
                ItemData curItem = itemDataList[i];
                    if (int.Parse(curItem.itemId) == id)
                    {
                        count++;
                    }
            }
            return count;

        }
        /// <summary>
        /// returns item count in this cage
        /// </summary>
        public int getItemCount()
        {
            if (itemDataList != null)
            {
                return itemDataList.Count;
            }
            return 0;
        }

        /// <summary>
        /// Called at the end of init. Creates a new Timer on each call, and each time that timer
        /// completes, every positive claimTime is lowered by 1.
        /// </summary>
        public void SetTimerForClaimables()
        {
            claimTimer = new Timer(1f, true, true);
            int index = 0;
            claimTimer.completeTimerHandler += delegate { 
                for (int i = 0; i < itemDataList.Count; i++) {
                    ItemData curItemData = itemDataList[i];
                    if (curItemData.claimTime > 0) {
                        curItemData.claimTime -= 1;
                    }
                }
            };            
        }

    }
}
