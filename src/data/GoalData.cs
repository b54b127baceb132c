/*
 * Models a goal definition and its progress. Instances come from backend JSON, or from a
 * separator-joined string that ConvertDataToString writes, so those two must keep the same field
 * order. Rewards are built as RewardData that point back to the goal, while the raw reward list is
 * kept for re-serialising. GetSmallDescription fills a caller's format string from the goal's
 * type, value, count and cage. Update copies definition fields from newer data and leaves Id,
 * Value, Count, Cage, Status and CurCount untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using util;
using manager;
using System.Text;

namespace data
{
    public class GoalData : ObjectData
    {
        /// <summary>
        /// Rewards built from the reward JSON, each with containerData set to this goal.
        /// </summary>
        public List<RewardData> GoalReward = new List<RewardData>();

        /// <summary>
        /// Ids of the goals this one depends on, each stored through ToString, so numeric JSON ids
        /// become strings.
        /// </summary>
        public List<string> dependingGoalIds = new List<string>();

        /// <summary>
        /// Goal type codes compared against Type. The values are not contiguous, and
        /// GetSmallDescription handles only types 1, 2, 4, 6, 9 and 10 specially.
        /// </summary>
        public const int TYPE_HAVE_X_BIRD_Y_ID_Z_CAGE = 1;
        public const int TYPE_HAVE_X_ITEM_Y_ID_Z_CAGE = 2;
        public const int TYPE_GET_X_OF_Y_ITEM = 4;
        public const int TYPE_HAVE_CAGE = 5;
        public const int TYPE_BREED_EXACT_BIRD = 6;
        public const int TYPE_PASS_LEVEL = 9;
        public const int TYPE_HAVE_X_BIRD_Y_SPECIE_Z_CAGE = 10;
        public const int TYPE_HAVE_X_ITEM_Y_CAGE = 12;
        public const int TYPE_HELP_NEIGHBORS = 13;
        public const int TYPE_LOVE_BIRD = 14;
        public const int TYPE_FEED_BIRD = 15;
        public const int TYPE_CLEAN_CAGE = 16;
        public const int TYPE_MINI_GAME = 17;
        public const int TYPE_COIN_SPENDER = 18;
        public const int TYPE_EMPTY_CHEST = 21;
        public const int TYPE_BREED = 22;
        public const int TYPE_BUY_THEME = 24;
        public const int TYPE_HAVE_X_FRIEND = 25;
        public const int TYPE_JOIN_CHAT_ROOM = 26;
        public const int TYPE_RESPIN = 27;
        public const int TYPE_PUT_GIFT = 28;
        public const int TYPE_HAVE_X_OF_Y_BIRDS_WITH_W_AMOUNT_OF_COLORS_IN_Z_CAGE = 29;
        public const int TYPE_HAVE_X_OF_Y_BIRDS_WITH_W_EXACT_COLORS_IN_Z_CAGE = 30;
        public const int TYPE_SELL_X_BIRD = 31;
        public const int TYPE_HAVE_X_ADULT_BIRD_Y_SPECIE_Z_CAGE = 32;
        public const int TYPE_HAVE_X_BIRD_Y_SPECIE_CAN_BREED_Z_CAGE = 33;
        public const int TYPE_BUY_X_ITEM_Y_CATEGORY_IN_Z_CAGE = 34;
        public const int TYPE_DECORATE_X_ITEM_Z_CAGE = 35;
        public const int TYPE_SPEED_UP_X_BIRD = 36;
        public const int TYPE_SWITCH_X_DOG_Y_GENE = 37;
        public const int TYPE_SWITCH_X_DOG_Y_SPECIE = 38;
        public const int TYPE_HAVE_X_DOG_Y_GENE_Z_CAGE = 39;
        public const int TYPE_OPEN_PET_PROPERTY_DIALOG = 40;
        public const int TYPE_SELL_X_OF_Y_GENE_DOG = 41;
        public const int TYPE_CLAIM_X_QUEST_Y_RARITY = 42;
        public const int TYPE_START_X_QUEST_Y_RARITY = 43;
        public const int TYPE_SPEND_X_AMOUNT_Y_TOKENS = 44;
        public const int TYPE_UNLOCK_Y_RARITY_X_DOG = 45;
        public const int TYPE_BREED_Y_GENE_X_PAIR_Z_CAGE = 46;
        public const int TYPE_OPEN_X_CHEST_Y_TYPE = 47;
        public const int TYPE_CLAIM_X_BREED = 48;
        public const int TYPE_LEVELUP_X_PET_Y_GENE_P4_LEVEL = 49;
        public const int TYPE_CLAIM_X_COIN_Y_GENE = 50;
        public const int TYPE_CLAIM_X_COIN = 51;
        public const int TYPE_SPEND_X_FOOD = 52;
        public const int TYPE_CLAIM_X_FOOD = 53;
        public const int TYPE_UPGRADE_OVEN_X_LEVEL = 54;
        public const int TYPE_HAVE_X_ROOM_Y_LEVEL = 55;
        public const int TYPE_UPGRADE_X_ROOM_Y_LEVEL = 56;
        public const int TYPE_INVITE_X_FRIENDS = 57;
        public const int TYPE_COMPLETE_X_QUEST_CHAPTER = 58;
        public const int TYPE_COMPLETE_Y_CHAPTER = 59;
        public const int TYPE_SPEND_X_BONES = 60;
        public const int TYPE_USE_X_CARD_FOR_UPGRADE = 61;
        public const int TYPE_USE_X_CARD_FOR_Y_GENE_UPGRADE = 62;
        public const int TYPE_BUY_X_CARD = 63;
        public const int TYPE_BUY_X_CARD_FOR_Y_GENE = 64;
        public const int TYPE_NURTURE_X_CARD = 65;
        public const int TYPE_NURTURE_X_CARD_FOR_Y_GENE = 66;
        public const int TYPE_GET_X_FOOD_FROM_OVEN = 67;
        public const int TYPE_SPEND_X_COIN_FROM_DECOR_INZ_CAGE = 68;
        public const int TYPE_COMPLETE_X_FULL_DAILY_QUEST = 69;
        public const int TYPE_HAVE_X_OF_Y_RARITY = 70;


        /// <summary>
        /// Leaves the lists empty and every property at its default.
        /// </summary>
        public GoalData()
        {
        }

        /// <summary>
        /// Scalar fields fall back to defaults when absent, but "reward" must be a list: a missing
        /// key yields null and the loop's Count access throws. CurCount and Synced are not read
        /// here.
        /// </summary>
        public GoalData(IDictionary json)
        {
            this.newGoal = false;
            Id = Util.OptLong(json, "goal_id", 0);
            Title = Util.OptString(json, "title");
            Description = Util.OptString(json, "description");
            Value = Util.OptInt(json, "value", 0);
            Count = Util.OptInt(json, "count", 0);
            Type = Util.OptInt(json, "goal_type", 0);
            // rewardasJson keeps the raw list so ConvertDataToString can write the rewards back
            // exactly as received.
            List<object> rewardJsonList = (List<object>)json["reward"];
            this.rewardasJson = rewardJsonList;
            RewardData rewardData = null;
            for (int i = 0; i < rewardJsonList.Count; i++)
            {
                rewardData = new RewardData((IDictionary)rewardJsonList[i]);
                rewardData.containerData = this;
                GoalReward.Add(rewardData);
            }
            ImgUrl = Util.OptString(json, "img_url");
            MaxLevel = Util.OptInt(json, "max_level", 0);
            Position = Util.OptInt(json, "position", 0);
            MinLevel = Util.OptInt(json, "min_level", 0);
            Cage = Util.OptInt(json, "cage", 0);
            Hint = Util.OptString(json, "hint");
            this.ShopPath = Util.OptString(json, "shop_path", string.Empty);
            // Released and IsShow are true only when the value is exactly 1.
            this.Released = Util.OptInt(json, "released", 0) == 1;
            this.IsShow = Util.OptInt(json, "show", 0) == 1;
            this.Statistics = Util.OptString(json, "statistics");
            this.AchievementId = Util.OptString(json, "achievement_id", string.Empty);

            // goalParams is built only when OptString on "params" gives something other than an
            // empty string; otherwise it stays null, and ConvertDataToString later writes no
            // params field.
            if (Util.OptString(json, "params", string.Empty) != string.Empty)
            {
                this.goalParams = new GoalParams((IDictionary)json["params"]);
            }
            // adding depending goal ids
            List<object> dependingGoalIds = (List<object>)json["depending_goal_ids"];
            // A null list leaves dependingGoalIds empty; ids go through ToString, so 7 becomes
            // "7".
            if (dependingGoalIds != null)
            {
                for (int i = 0; i < dependingGoalIds.Count; i++)
                {
                    this.dependingGoalIds.Add(dependingGoalIds[i].ToString());
                }
            }

            // Freshly parsed goals start as STATUS_UNDETERMINED, which is 0.
            this.Status = STATUS_UNDETERMINED;
        }

        /// <summary>
        /// Fields are read by position: 0 Id, 1 Title, 2 Description, 3 Value, 4 Count, 5 Type, 6
        /// rewards JSON, 7 ImgUrl, 8 MaxLevel, 9 Position, 10 MinLevel, 11 Cage, 12 Hint, 13
        /// Released, 14 Statistics, 15 CurCount, 16 Status, 17 IsShow, 18 ShopPath, 19
        /// AchievementId, 20 depending ids JSON, 21 optional params JSON. Fewer than 21 fields, or
        /// a non-numeric value in a number field, throws.
        /// </summary>
        public GoalData(string goalStr, string separator)
        {
            // StringSplitOptions.None keeps empty fields so the indexes stay aligned; an empty
            // Hint still occupies index 12. A separator inside any text field would shift every
            // later index.
            string[] separators = { separator };
            string[] goalInfo = goalStr.Split(separators, StringSplitOptions.None);

            Id = long.Parse(goalInfo[0]);
            Title = goalInfo[1];
            Description = goalInfo[2];
            Value = int.Parse(goalInfo[3]);
            Count = int.Parse(goalInfo[4]);
            Type = int.Parse(goalInfo[5]);
            // If index 6 deserializes to null, GoalReward stays empty instead of throwing.
            List<object> rewardJsonList = (List<object>)MiniJSON.Json.Deserialize(goalInfo[6]);
            this.rewardasJson = rewardJsonList;
            if (rewardJsonList != null)
            {
                RewardData rewardData = null;

                for (int i = 0; i < rewardJsonList.Count; i++)
                {
                    rewardData = new RewardData((IDictionary)rewardJsonList[i]);
                    rewardData.containerData = this;
                    GoalReward.Add(rewardData);
                }
            }
            ImgUrl = goalInfo[7];
            MaxLevel = int.Parse(goalInfo[8]);
            Position = int.Parse(goalInfo[9]);
            MinLevel = int.Parse(goalInfo[10]);
            Cage = int.Parse(goalInfo[11]);
            Hint = goalInfo[12];
            // Reads the 1 or 0 that ConvertDataToString writes for booleans.
            Released = int.Parse(goalInfo[13]) == 1 ? true : false;
            Statistics = goalInfo[14];
            // Unlike the JSON constructor, this path restores progress, taking CurCount and Status
            // from the string.
            CurCount = int.Parse(goalInfo[15]);
            Status = int.Parse(goalInfo[16]);
            this.IsShow = int.Parse(goalInfo[17]) == 1 ? true : false;
            this.ShopPath = goalInfo[18];
            this.AchievementId = goalInfo[19];
            List<object> dependingGoalIds = (List<object>)MiniJSON.Json.Deserialize(goalInfo[20]);
            if (dependingGoalIds != null)
            {
                for (int i = 0; i < dependingGoalIds.Count; i++)
                {
                    this.dependingGoalIds.Add(dependingGoalIds[i].ToString());
                }
            }
            
            // Index 21 exists only when params were written, so strings from goals without params
            // still parse; a 21-field string skips this block.
            int paramsIndex = 21;
            if (goalInfo.Length > paramsIndex && goalInfo[paramsIndex] != null)
            {                
                goalParams = new GoalParams((IDictionary)MiniJSON.Json.Deserialize(goalInfo[paramsIndex]));
            }
        }

        /// <summary>
        /// STATUS_UNDETERMINED has no initializer and is therefore 0; the status values named here
        /// run from 0 to 3.
        /// </summary>
        public static readonly int STATUS_UNDETERMINED;
        public static readonly int STATUS_COMPLETED = 1; // complete
        public static readonly int STATUS_CURRENT = 2; // uncomplete but requested and only one
        public static readonly int STATUS_CLAIMED = 3;  // complete and claimed reward

        public long Id { get; set; } //Goal id
        public string Description { get; set; }
        public int Value { get; set; }
        public int Count { get; set; }
        public int Type { get; set; }
        public GoalParams goalParams { get; set; }
        public int MaxLevel { get; set; }
        public int Position { get; set; }
        public int MinLevel { get; set; }
        public int Cage { get; set; }
        public string Hint { get; set; }
        public string ShopPath { get; set; }
        public bool Released { get; set; }
        public bool IsShow { get; set; }
        public string Statistics { get; set; }
        public int Status { get; set; }
        public int CurCount { get; set; }
        public int Synced { get; set; }
        public List<object> rewardasJson { get; set; }
        public bool newGoal { get; set; }
        public string AchievementId { get; set; }

        public bool IsIconNowLoading { get; set; }

        /// <summary>
        /// Writes the fields in the order the string constructor reads them, indexes 0 to 20 joined
        /// by separator, and appends params as index 21 only when goalParams and its JSON exist.
        /// Booleans become 1 or 0, and lists are written as JSON. With separator "|", a goal with
        /// Id 5 and Title "A" begins "5|A|". Text fields are appended raw, so they must not contain
        /// the separator. newGoal and Synced are not written.
        /// </summary>
        public string ConvertDataToString(string separator)
        {
            StringBuilder converter = new StringBuilder();
            converter.Append(Id).Append(separator).Append(Title).Append(separator).Append(Description).Append(separator)
                .Append(Value).Append(separator).Append(Count).Append(separator).Append(Type).Append(separator).Append(MiniJSON.Json.Serialize(rewardasJson)).Append(separator)
                .Append(ImgUrl).Append(separator).Append(MaxLevel).Append(separator).Append(Position).Append(separator)
                .Append(MinLevel).Append(separator).Append(Cage).Append(separator).Append(Hint).Append(separator)
                .Append(Released ? 1 : 0).Append(separator).Append(Statistics).Append(separator).Append(CurCount).Append(separator)
                .Append(Status).Append(separator).Append(IsShow ? 1 : 0).Append(separator).Append(ShopPath).Append(separator).Append(this.AchievementId).Append(separator).Append(MiniJSON.Json.Serialize(dependingGoalIds));
            // asJson is the dictionary GoalParams was built from, so the params round-trip as
            // their original JSON.
            if (goalParams != null && goalParams.asJson != null)
            {
                converter.Append(separator).Append(MiniJSON.Json.Serialize(goalParams.asJson));
            }
            
            return converter.ToString();
        }

        /// <summary>
        /// Pass-level goals use Value alone. Otherwise, Value 0 means Count alone, or Count and
        /// Cage when Cage is non-zero: Count 5 with Cage 3 gives Format(format, 5, 3). Types 1, 2,
        /// 4, 6 and 10 pass Count plus a bird title, an item name or a specie entry looked up by
        /// Value. Types 1, 2 and 10 also pass Cage when it is non-zero. Any other combination
        /// returns null, so callers must handle null.
        /// </summary>
        public string GetSmallDescription(string format)
        {
            if (Type == GoalData.TYPE_PASS_LEVEL)
            {
                return string.Format(format, Value);
            }
            else if (Value == 0 && Cage == 0)
            {
                return string.Format(format, Count);
            }
            else if (Value == 0 && Cage != 0)
            {
                return string.Format(format, Count, Cage);
            }
            else
            {
                if (Type == GoalData.TYPE_HAVE_X_BIRD_Y_ID_Z_CAGE)
                {
                    // Only the non-zero cage branch checks the bird lookup for null; when that
                    // check fails, control falls through to the final return null.
                    if (Cage == 0)
                    {
                        return string.Format(format, Count, ShopDataManager.GetInstance().GetBirdById(Value.ToString()).Title);
                    }
                    else if (ShopDataManager.GetInstance().GetBirdById(Value.ToString()) != null)
                    {
                        return string.Format(format, Count, ShopDataManager.GetInstance().GetBirdById(Value.ToString()).Title, Cage);
                    }
                }
                else if (Type == GoalData.TYPE_HAVE_X_BIRD_Y_SPECIE_Z_CAGE)
                {
                    if (Cage == 0)
                    {
                        return string.Format(format, Count, DataManager.GetInstanse().userData.configData.specie[Value]);
                    }
                    else
                    {
                        return string.Format(format, Count, DataManager.GetInstanse().userData.configData.specie[Value], Cage);
                    }
                }
                else if (Type == GoalData.TYPE_HAVE_X_ITEM_Y_ID_Z_CAGE)
                {
                    // Same pattern as for birds: only the non-zero cage branch checks the item
                    // lookup for null.
                    if (Cage == 0)
                    {
                        return string.Format(format, Count, ShopDataManager.GetInstance().GetItemById(Value.ToString()).Name);
                    }
                    else if (ShopDataManager.GetInstance().GetItemById(Value.ToString()) != null)
                    {
                        return string.Format(format, Count, ShopDataManager.GetInstance().GetItemById(Value.ToString()).Name, Cage);
                    }
                }
                else if (Type == GoalData.TYPE_BREED_EXACT_BIRD)
                {
                    // Both branches pass the same arguments, so Cage never reaches the format
                    // string for this type.
                    if (Cage == 0)
                    {
                        return string.Format(format, Count, DataManager.GetInstanse().userData.configData.specie[Value]);
                    }
                    else
                    {
                        return string.Format(format, Count, DataManager.GetInstanse().userData.configData.specie[Value]);
                    }
                }
                else if (Type == GoalData.TYPE_GET_X_OF_Y_ITEM)
                {
                    return string.Format(format, Count, ShopDataManager.GetInstance().GetItemById(Value.ToString()).Name);
                }
            }
            return null;
        }

        /// <summary>
        /// Copies definition fields from newer goal data, sharing its GoalReward, dependingGoalIds
        /// and goalParams objects rather than copying them. As a result, the shared RewardData
        /// entries keep containerData pointing at curData. Id, Value, Count, Cage, Status, CurCount
        /// and newGoal are left as they are.
        /// </summary>
        public void Update(GoalData curData)
        {
            this.Title = curData.Title;
            this.Description = curData.Description;
            this.Type = curData.Type;
            this.GoalReward = curData.GoalReward;
            this.rewardasJson = curData.rewardasJson;
            this.ImgUrl = curData.ImgUrl;
            this.AchievementId = curData.AchievementId;
            this.dependingGoalIds = curData.dependingGoalIds;
            this.MaxLevel = curData.MaxLevel;
            this.Position = curData.Position;
            this.MinLevel = curData.MinLevel;
            this.goalParams = curData.goalParams;
            this.Hint = curData.Hint;
            this.Released = curData.Released;
            this.Statistics = curData.Statistics;
            this.IsShow = curData.IsShow;
            this.ShopPath = curData.ShopPath;
        }


        /// <summary>
        /// Optional goal parameters: a colour count, colour and base colour name lists, and param4,
        /// each read only when its key exists. The source dictionary is kept in asJson so
        /// ConvertDataToString can write it back.
        /// </summary>
        public class GoalParams
        {

            public IDictionary asJson;
            public int coloursCount;
            public IList colours;
            public IList baseColoursNames;
            public string param4;

            public GoalParams(IDictionary json)
            {
                // coloursCount defaults to 0; colours, baseColoursNames and param4 stay null when
                // their keys are missing.
                coloursCount = Util.OptInt(json, "colours_count", 0);
                if (json.Contains("param4"))
                {
                    param4 = Util.OptString(json, "param4", string.Empty);
                }
                if (json.Contains("colours"))
                {
                    colours = (IList)json["colours"];
                }
                if (json.Contains("base_colour_names"))
                {
                    baseColoursNames = (IList)json["base_colour_names"];
                }
                asJson = json;

            }
        }
    }


}
