/*
 * Holds one chat line: the sender, the text, its kind (one of the TYPE_ strings for messages,
 * stickers, role changes, donations, revenge and troop requests) and any target user. It is built
 * either from a server map or from separate strings. In both cases, names and text are URL-decoded
 * when possible and kept raw when decoding throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;

namespace data
{
    public class ChatItemData
    {
        public static readonly string TYPE_MESSAGE = "message";
        public static readonly string TYPE_STICKER = "sticker";
        public static readonly string TYPE_PROMOTE = "promote";
        public static readonly string TYPE_DEMOTE = "demote";
        public static readonly string TYPE_KICK = "kick";
        public static readonly string TYPE_JOIN = "join";
        public static readonly string TYPE_LEAVE = "leave";
        public static readonly string TYPE_BAN = "ban";
        public static readonly string TYPE_DONATE_MONEY = "donate_money";
        public static readonly string TYPE_ASK_FOR_REVENGE = "ask_for_revenge";
        public static readonly string TYPE_ACCEPT_REVENGE = "accept_revenge";
        public static readonly string TYPE_CLAN_REVENGE_RESULT = "clan_revenge_result";
        public static readonly string TYPE_ASK_TROOPS = "ask_troops";
        public static readonly string TYPE_SHARE_FIGHT_RESULT = "share_fight_log";
        public static readonly string TYPE_ADD_CLUB_EXP = "add_club_exp";

        /// <summary>
        /// Fields that the string constructor does not set keep this empty value.
        /// </summary>
        public string timestamp = string.Empty;
        public string userName = string.Empty;
        public string message = string.Empty;
        public string userId = string.Empty;
        public string messageType = string.Empty;
        public string targetName = string.Empty;
        public string targetUserId = string.Empty;
        public string role = string.Empty;
        public string messageId = string.Empty;

        public string askerName = string.Empty;

        /// <summary>
        /// Neither constructor sets these counts, so they stay 0 unless assigned elsewhere.
        /// </summary>
        public int starCount;
        public int wonPercent;
        public int curClanCapacity;
        public int maxClanCapacity;

        public IDictionary extraObject;

        public ChatItemData(IDictionary curJsonObj)
        {
            // A missing timestamp becomes "0".
            timestamp = Util.OptString(curJsonObj, "timestamp", "0");
            // Each decode has its own try, so one malformed value falls back to its raw text
            // without affecting the others.
            try
            {
                userName = Util.URLDecode(Util.OptString(curJsonObj, "sender_name", string.Empty));
            }
            catch (Exception e) {
                userName = Util.OptString(curJsonObj, "sender_name", string.Empty);
            }
            try
            {
                message = Util.URLDecode(Util.OptString(curJsonObj, "message", string.Empty));
            }
            catch(Exception e)
            {
                message = Util.OptString(curJsonObj, "message", string.Empty);
            }
            userId = Util.OptString(curJsonObj, "sender_user_id", string.Empty);
            messageType = Util.OptString(curJsonObj, "type", string.Empty);
            try
            {
                targetName = Util.URLDecode(Util.OptString(curJsonObj, "target_name", string.Empty));
            }
            catch(Exception e)
            {
                targetName = Util.OptString(curJsonObj, "target_name", string.Empty);
            }
            targetUserId = Util.OptString(curJsonObj, "target_user_id", string.Empty);
            role = Util.OptString(curJsonObj, "role", string.Empty);
            messageId = Util.OptString(curJsonObj, "message_id", string.Empty);

            // extraObject is kept only when the key exists with a non-null value, and that value
            // must then be a map or the cast throws.
            if (curJsonObj.Contains("extra_object") && curJsonObj["extra_object"] != null)
            {
                extraObject = (IDictionary) curJsonObj["extra_object"];
            }
        }

        /// <summary>
        /// Builds a line from separate values. Only the sender name and the message are decoded;
        /// the target fields, message id and extra object keep their initial values.
        /// </summary>
        public ChatItemData(string timeString, string userName, string message, string userId, string messageType, string role)
        {
            timestamp = timeString;
            try
            {
                this.userName = Util.URLDecode(userName);
            }
            catch (Exception e)
            {
                this.userName = userName;
            }
            try
            {
                this.message = Util.URLDecode(message);
            }
            catch (Exception e)
            {
                this.message = message;
            }
            this.userId = userId;
            this.messageType = messageType;
            this.role = role;
        }
    }
}
