/*
 * Achievement record with its reward, built either from a server JSON dictionary or from a
 * separator-joined string, and written back to that string form by ConvertDataToString. The string
 * form holds fifteen fields in a fixed order that the string constructor reads by position, so the
 * two must change together. Update copies descriptive fields from a newer record while keeping
 * this record's id, counts, cage, status and image URL.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using util;
using System.Text;

namespace data
{
public class AchievementData
{
    /// <summary>
    /// Reward amounts and unlock names are read from a JSON dictionary with capitalised keys. The
    /// dictionary is kept so ConvertDataToString can serialize it again.
    /// </summary>
    public class Reward
    {
        public int coin;
        public int exp;
        public int feather;
        public string bird;
        public string item;
        public string unlockBird;
        public string unlockItem;
        public IDictionary asJson;

        public Reward(IDictionary json)
        {
            coin = Util.OptInt(json, "Coin");
            exp = Util.OptInt(json, "Exp");
            feather = Util.OptInt(json, "Feather");
            bird = Util.OptString(json, "Bird");
            item = Util.OptString(json, "Item");
            unlockBird = Util.OptString(json, "UnlockBird");
            unlockItem = Util.OptString(json, "UnlockItem");
            asJson = json;
        }

        public override string ToString()
        {
            return asJson.ToString();
        }
    }

    public long id { get; set;}
    public int type { get; set;}
    public int currontCount { get; set;}
    public int maxCount { get; set;}
    public string description { get; set;}
    public string title { get; set;}
    public Reward achievementReward { get; set;}
	public string imgUrl {	get; set; }
    public string hint { get; set; }
    public bool released { get; set;}
    public int cage { get; set;}
    public int status { get; set;}
    public int minLevel { get; set;}
    public int position { get; set; }
    public string statistics { get; set; }
    public int synced { get; set; }

    /// <summary>
    /// Status codes for status. The JSON constructor always starts at STATUS_UNDETERMINED, while
    /// the string form restores whatever status was written.
    /// </summary>
    public static readonly int STATUS_UNDETERMINED = 0;
    public static readonly int STATUS_COMPLETED = 1;
    public static readonly int STATUS_CURRENT = 2;
    public static readonly int STATUS_CLAIMED = 3;

    public AchievementData()
    {
    }

    /// <summary>
    /// maxCount and synced stay at zero here. The "reward" value is itself JSON text and is
    /// deserialized a second time, so a missing "reward" key throws.
    /// </summary>
    public AchievementData(IDictionary json)
    {
        id = Util.OptLong(json, "achievement_id");
        title = Util.OptString(json, "title");
        description = Util.OptString(json, "description");
        currontCount = Util.OptInt(json, "currontCount");
        type = Util.OptInt(json, "achievement_type");
        achievementReward = new Reward((IDictionary)MiniJSON.Json.Deserialize(json["reward"].ToString()));
        imgUrl = Util.OptString(json, "img_url");
        position = Util.OptInt(json, "position");
        minLevel = Util.OptInt(json, "min_level");
        cage = Util.OptInt(json, "cage");
        hint = Util.OptString(json, "hint");
        // released is true only for the integer 1.
        released = Util.OptInt(json, "released") == 1;
        statistics = Util.OptString(json, "statistics");
        status = STATUS_UNDETERMINED;
    }

    /// <summary>
    /// Fields are read by position 0..14. The separator must not occur inside any text field, or
    /// the positions shift. Short or non-numeric input throws.
    /// </summary>
    public AchievementData(string achievementStr, string separator)
    {
        // StringSplitOptions.None keeps empty fields, so an empty title or hint still holds its
        // position.
        var arr = achievementStr.Split(new string[]{separator}, StringSplitOptions.None);
        id = long.Parse (arr [0]);
        title = arr [1];
        description = arr [2];
        currontCount = int.Parse (arr [3]);
        maxCount = int.Parse (arr [4]);
        type = int.Parse (arr [5]);
        // arr[6] is the reward JSON that ConvertDataToString writes with MiniJSON.Json.Serialize.
        achievementReward = new Reward((IDictionary)MiniJSON.Json.Deserialize(arr[6]));
        imgUrl = arr [7];
        position = int.Parse (arr [8]);
        minLevel = int.Parse ( arr [9]);
        cage = int.Parse ( arr [10]);
        hint = arr [11];
        released = int.Parse (arr [12]) == 1 ? true : false;
        statistics = arr [13];
        status = int.Parse ( arr [14] );
    }

    /// <summary>
    /// Writes the fields in the order the string constructor reads them: released becomes 1 or 0,
    /// and the reward dictionary becomes JSON text. synced is not written.
    /// </summary>
    public string ConvertDataToString(string separator)
    {
        var str = new StringBuilder();
        str.Append(id).Append(separator)
            .Append(title).Append(separator)
            .Append(description).Append(separator)
            .Append(currontCount).Append(separator)
            .Append(maxCount).Append(separator)
            .Append(type).Append(separator)
            .Append(MiniJSON.Json.Serialize(achievementReward.asJson)).Append(separator)
            .Append(imgUrl).Append(separator)
            .Append(position).Append(separator)
            .Append(minLevel).Append(separator)
            .Append(cage).Append(separator)
            .Append(hint).Append(separator)
            .Append(released ? 1 : 0).Append(separator)
            .Append(statistics).Append(separator)
            .Append(status);

        return str.ToString();
    }

    public void Update(AchievementData curData)
    {
        this.title = curData.title;
        this.description = curData.description;
        this.type = curData.type;
        this.achievementReward = curData.achievementReward;
        this.position = curData.position;
        this.minLevel = curData.minLevel;
        this.hint = curData.hint;
        this.released = curData.released;
        this.statistics = curData.statistics;
    }
}
}
