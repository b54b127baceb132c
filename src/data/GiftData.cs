/*
 * Parses a gift record from JSON into identity, timing, sender and message fields, plus a list of
 * RewardData built from the "gift" array. Each reward gets containerData pointing back at this
 * gift. Failures are logged and swallowed, so a bad record can leave later fields and rewards
 * unset without the caller seeing an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using util;

namespace data
{
    public class GiftData : ObjectData
    {
        public List<RewardData> rewardList = new List<RewardData>();

        public GiftData(IDictionary giftsJson)
        {
            try
            {
                Id = Util.OptInt(giftsJson, "id");
                Good_id = Util.OptInt(giftsJson, "good_id");
                Type = Util.OptString(giftsJson, "type");
                ClaimTime = Util.OptInt(giftsJson, "claim_time");
                ExpireTime = Util.OptInt(giftsJson, "expire_time");
                SenderId = Util.OptString(giftsJson, "sender_id");
                // Null results are replaced with empty strings for Message and SenderName, so once
                // parsing passes these steps neither is null.
                this.Message = Util.OptString(giftsJson, "message", string.Empty);
                if (this.Message == null)
                {
                    this.Message = string.Empty;
                }
                this.SenderName = Util.OptString(giftsJson, "sender_name");
                if (this.SenderName == null)
                {
                    this.SenderName = string.Empty;
                }

                // Rewards are added in array order; if an entry fails midway, the rewards already
                // added are kept.
                List<object> rewardJsonList = (List<object>)giftsJson["gift"];
                RewardData rewardData = null;
                for (int i = 0; i < rewardJsonList.Count; i++)
                {
                    rewardData = new RewardData((IDictionary)rewardJsonList[i]);
                    rewardData.containerData = this;
                    rewardList.Add(rewardData);
                }
            }
            catch (Exception exc)
            {
                Debug.Log(exc.Message + " " + exc.StackTrace);
            }
        }

        public int Id { get; set; }
        public int Good_id { get; set; }
        public string Type { get; set; }
        public int ClaimTime { get; set; }
        public int ExpireTime { get; set; }
        public string SenderId { get; set; }
        public string SenderName { get; set; }
        public string Message { get; set; }
    }
}
