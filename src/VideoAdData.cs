/*
 * Parses one entry of the "video_ads" list into fields. Each field falls back to the given
 * default: probability 1, a "feather" reward of 1, and a per-network limit of 5 read from the key
 * "view_conut".
 */
using System.Collections;
using System.Collections.Generic;
using util;
public class VideoAdData
{
    public string adID;
    public string adName;
    public int adProbability;
    public string rewardType;
    public int rewardValue;
    public int viewCount;
    public VideoAdData(IDictionary data)
    {
        this.adID = Util.OptString(data, "ad_id", string.Empty);
        this.adName = Util.OptString(data, "name", string.Empty);
        this.adProbability = Util.OptInt(data, "probability", 1);
        this.rewardType = Util.OptString(data, "reward_type", "feather");
        this.rewardValue = Util.OptInt(data, "reward_value", 1);
        // This limit is compared by AdvertManager with the persisted per-network count to decide
        // whether the network is still offered.
        this.viewCount = Util.OptInt(data, "view_conut", 5);
    }
}
