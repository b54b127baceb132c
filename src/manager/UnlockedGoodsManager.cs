/*
 * Keeps a process-wide cache of the goods the user has unlocked, holding the full records plus one
 * id list per type: fish, item and theme. init loads records from parsed JSON dictionaries, skips
 * Ids it already holds, routes each GoodId to its type list and then marks the preference store as
 * synced. unlockNewGood adds a single record in the same way. The isXUnlocked queries read the
 * type lists, and clearCache only resets the synced flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using data;
using UnityEngine;

namespace manager
{
    public class UnlockedGoodsManager
    {
        /// <summary>
        /// Each record's Type is matched against these without regard to case, so "FISH" counts as
        /// a fish.
        /// </summary>
        public static readonly String TYPE_FISH = "fish";
        public static readonly String TYPE_ITEM = "item";
        public static readonly String TYPE_THEME = "theme";

        private static UnlockedGoodsManager instance = null;

        /// <summary>
        /// Set at the start of init, so it stays true even if parsing then fails; clearCache does
        /// nothing while it is false.
        /// </summary>
        public bool isInitialized = false;

        private IList<UserUnlockedGoodData> unlockedGoodsList = new List<UserUnlockedGoodData>();
        private IList<int> unlockedFishes = new List<int>();
        private IList<int> unlockedItems = new List<int>();
        private IList<int> unlockedThemes = new List<int>();

        private UnlockedGoodsManager()
        {
            try
            {
                if (unlockedGoodsList == null)
                {
                    unlockedGoodsList = new List<UserUnlockedGoodData>();
                }
                else
                {
                    for (int index = 0; index < unlockedGoodsList.Count; index++)
                    {
                        putGoodIdInAppropriateCollection(unlockedGoodsList[index]);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Creates the instance on the first call; after ClearInstance, the next call builds a
        /// fresh, empty manager.
        /// </summary>
        public static UnlockedGoodsManager GetInstance()
        {
            if (instance == null)
            {
                instance = new UnlockedGoodsManager();
            }

            return instance;
        }

        public static void ClearInstance()
        {
            instance = null;
        }

        private void putGoodIdInAppropriateCollection(UserUnlockedGoodData tmp)
        {
            // A Type that matches none of the three constants, null included, is skipped: the
            // record stays in unlockedGoodsList, but no isXUnlocked check sees its GoodId.
            if (String.Equals(tmp.Type, TYPE_FISH, StringComparison.OrdinalIgnoreCase))
            {
                unlockedFishes.Add(tmp.GoodId);
            }
            else if (String.Equals(tmp.Type, TYPE_ITEM, StringComparison.OrdinalIgnoreCase))
            {
                unlockedItems.Add(tmp.GoodId);
            }
            else if (String.Equals(tmp.Type, TYPE_THEME, StringComparison.OrdinalIgnoreCase))
            {
                unlockedThemes.Add(tmp.GoodId);
            }
        }

        /// <summary>
        /// Returns the live list, so callers see later unlocks, and any change they make alters the
        /// unlock checks.
        /// </summary>
        public IList<int> getUnlockedFisheIds()
        {
            return unlockedFishes;
        }

        public IList<int> getUnlockedItemIds()
        {
            return unlockedItems;
        }

        public IList<int> getUnlockedThemeIds()
        {
            return unlockedThemes;
        }

        public void init(IList<object> unlockedGoodsDataJson)
        {
            try
            {
                isInitialized = true;
                if (unlockedGoodsDataJson != null)
                {
                    for (int index = 0; index < unlockedGoodsDataJson.Count; index++)
                    {
                        // Each element must be an IDictionary. A failing cast or constructor jumps
                        // to the catch, which drops the remaining elements and skips setting the
                        // synced flag.
                        UserUnlockedGoodData tmp = new UserUnlockedGoodData((IDictionary) unlockedGoodsDataJson[index]);
                        bool exist = false;

                        if (unlockedGoodsList != null && unlockedGoodsList.Count > 0)
                        {
                            for (int unlockedGoodsListIndex = 0;
                                unlockedGoodsListIndex < unlockedGoodsList.Count;
                                unlockedGoodsListIndex++)
                            {
                                UserUnlockedGoodData current = unlockedGoodsList[unlockedGoodsListIndex];
                                // Duplicates are found by record Id, not by GoodId. Input Ids 7,
                                // 7, 9 add two records, while two records with different Ids but
                                // the same GoodId put that GoodId into its type list twice.
                                if (current.Id == tmp.Id)
                                {
                                    exist = true;
                                    break;
                                }
                            }
                        }

                        if (!exist)
                        {
                            unlockedGoodsList.Add(tmp);
                            putGoodIdInAppropriateCollection(tmp);
                        }
                    }
                }

                PreferenceManager.getInstance().SetUnlockedGoodSynched(true);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Unlike init, this makes no Id check, so repeating an Id adds a second record, and a
        /// later init that carries that Id skips its copy.
        /// </summary>
        public void unlockNewGood(String type, int id, int goodId)
        {
            UserUnlockedGoodData userUnlockedGoodData = new UserUnlockedGoodData(type, id, goodId);
            unlockedGoodsList.Add(userUnlockedGoodData);

            putGoodIdInAppropriateCollection(userUnlockedGoodData);
        }

        public bool isFishUnlocked(int fishId)
        {
            return unlockedFishes.Contains(fishId);
        }

        public bool isItemUnlocked(int itemId)
        {
            return unlockedItems.Contains(itemId);
        }

        public bool isThemeUnlocked(int themeId)
        {
            return unlockedThemes.Contains(themeId);
        }

        /// <summary>
        /// Only marks the unlocked-goods data as not synced in PreferenceManager; the in-memory
        /// lists keep their contents.
        /// </summary>
        public void clearCache()
        {
            if (!isInitialized)
            {
                return;
            }

            PreferenceManager.getInstance().SetUnlockedGoodSynched(false);
        }
    }
}
