/*
 * Handles clan-related inbox messages. It sends clan invitations to friends, accepts an invitation
 * by joining the invited clan, and deletes messages from the server-side inbox. Every request goes
 * through HttpClientManager with a RequestObject whose onSuccess callback is marshalled to the
 * main thread through scene.RunOnMainThread. The local user and clan state it reads and updates
 * lives in DataManager. The scene is captured from GameScene.instance when the singleton is first
 * created.
 */
using data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;

namespace manager
{
    public class MessageLogManager
    {
        /// <summary>
        /// Action and message-type strings used in inbox messages; TYPE_INVITE_TO_CLAN is the type
        /// sent by SendInviteToCLubMessage.
        /// </summary>
        public static readonly string ACTION_ACCEPT = "accept";
        public static readonly string ACTION_REJECT = "reject";

        public static readonly string TYPE_INVITE_TO_CLAN = "invite_to_clan";
        public static readonly string TYPE_KICK_FROM_CLAN = "kick_from_clan";

        private static MessageLogManager instance = null;

        public GameScene scene { get; set; }

        /// <summary>
        /// Friend ids are appended on every invite, before the server answers, so the list can
        /// contain duplicates and ids whose invite request failed.
        /// </summary>
        public List<string> invitedPlayers = new List<string>();

        private MessageLogManager()
        {
            scene = GameScene.instance;
        }

        public static MessageLogManager GetInstance()
        {
            if (instance == null)
            {
                instance = new MessageLogManager();
            }

            return instance;
        }

        public static void ClearInstance()
        {
            instance = null;
        }

        public void SendInviteToCLubMessage(string friendID)
        {
            // The current user's clan details are serialized with MiniJSON into a JSON string that
            // travels as the message payload.
            IDictionary extra = new Dictionary<string, object>(); 
            extra.Add("clan_id", DataManager.GetInstanse().userData.clanData.clanId);
            extra.Add("clan_name", DataManager.GetInstanse().userData.clanData.name);
            extra.Add("icon", DataManager.GetInstanse().userData.clanData.icon);
            extra.Add("requiredRating", DataManager.GetInstanse().userData.clanData.requiredRating);
            extra.Add("banned_users", DataManager.GetInstanse().userData.clanData.bannedUsersList);
            string str = MiniJSON.Json.Serialize(extra);
            UnityEngine.Debug.Log("--------string-----------" + str);
            invitedPlayers.Add(friendID);

            HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
            request.onSuccess += delegate(object jsonObject)
            {
                scene.RunOnMainThread(delegate
                {
                });
            };
            // The message is sent under the user's first name with the clan-invite type.
            HttpClientManager.getInstance().SendInboxMessage(friendID,
                DataManager.GetInstanse().userData.firstName,
                TYPE_INVITE_TO_CLAN,
                str, request);

        }

        public void AcceptInvitation(MessageLogData logData)
        {
            HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
            request.onSuccess += delegate(object jsonObject)
            {
                scene.RunOnMainThread(delegate
                {
                    IDictionary jsonDict = (IDictionary)jsonObject;

                    // The response must be a dictionary with a "status" entry. Statuses other than
                    // the five handled below produce no effect.
                    if (jsonDict["status"].ToString().Equals("ok"))
                    {
                        // The clan data and member role are replaced only when the response
                        // carries a "clan" object; the message is removed and the clan and chat
                        // views refreshed either way.
                        if (jsonDict["clan"] != null)
                        {
                            DataManager.GetInstanse().userData.clanData = new ClanData((IDictionary)jsonDict["clan"]);
                            DataManager.GetInstanse().userData.clanRole = ClanMemberData.ROLE_MEMBER;
                        }

                        RemoveMessage(logData);
                        ClanManager.GetInstance().updateClanAndChatViewAfterJoin();
                    }
                    else if (jsonDict["status"].ToString().Equals("no_clan"))
                    {
                        // An invitation to a clan that no longer exists or is full cannot succeed
                        // later, so the message is deleted before the toast is shown.
                        RemoveMessage(logData);
                        Util.ShowToastMassage(StringsConstants.NO_CLAN_MESSAGE, Color.white, UtilConstants.TOAST_TIME);
                    }
                    else if (jsonDict["status"].ToString().Equals("full_clan"))
                    {
                        RemoveMessage(logData);
                        Util.ShowToastMassage(StringsConstants.CLAN_IS_FULL, Color.white, UtilConstants.TOAST_TIME);
                    }
                    else if (jsonDict["status"].ToString().Equals("low_rating"))
                    {
                        // For low rating and banned users the message is kept, so the invitation
                        // stays in the inbox. The required rating is read from the response and
                        // formatted into the toast text.
                        Util.ShowToastMassage(string.Format(StringsConstants.REQUIRED_INVITE_LEVEL,
                            Util.OptString(jsonDict, "required_rating", null)), Color.white, UtilConstants.TOAST_TIME_SLOW);
                    }
                    else if (jsonDict["status"].ToString().Equals("banned_user"))
                    {
                        Util.ShowToastMassage(StringsConstants.HAVE_BEEN_BANNED, Color.white, UtilConstants.TOAST_TIME_SLOW);
                    }
                });
            };

            // The clan id is taken from the invitation's extra data, together with the user's id,
            // first name and level.
            HttpClientManager.getInstance().JoinClan(logData.extra.clanId,
                DataManager.GetInstanse().userData.id,
                DataManager.GetInstanse().userData.firstName,
                DataManager.GetInstanse().userData.level,
                "1",
                request);
        }

        /// <summary>
        /// Local removal happens only after the server confirms the deletion, so a failed request
        /// leaves the message in the user's list.
        /// </summary>
        public void RemoveMessage(MessageLogData data)
        {
            HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
            request.onSuccess += delegate(object jsonObject)
            {
                scene.RunOnMainThread(delegate
                {
                    DataManager.GetInstanse().userData.messageLogData.Remove(data);
                });
            };
            HttpClientManager.getInstance().RemoveInboxMessage(data.id, request);
        }
    }
}
