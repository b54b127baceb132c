/*
 * Keeps the local clan chat in step with the server through one shared instance. PreloadMessages
 * fetches messages after the lastTimeStamp cursor, SetTimerForEventPooling starts a repeating
 * timer whose handler pulls newer messages, and SendChatMessage posts a message. Each ok response
 * is handed to UpdateMessages through RunOnMainThread. UpdateMessages filters by the cursor,
 * applies membership, role and experience changes through ClanManager, and puts displayable
 * messages at the head of chatItemDataList. Callers that switch clans reset the cursor to "0" and
 * clear the list before preloading, so the first pull accepts every message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using data;
using util;
using UnityEngine;

namespace manager
{

	public class ClanChatManager
	{
		private static ClanChatManager instance;
		private util.Timer pullMessageTimer;
		private int recievedMessagesCount;
		private bool isNewMessageRecieved;
		/// <summary>
		/// Static, so it outlives ClearInstance; GetInstance resets it to false only when it builds
		/// a new instance.
		/// </summary>
		private static bool isChatMessageReceived = false;
		/// <summary>
		/// Batches from UpdateMessages are inserted at the front in response order, while
		/// PreloadMessages appends.
		/// </summary>
		private List<ChatItemData> chatItemDataList = new List<ChatItemData>();
		/// <summary>
		/// Timestamp cursor sent with each pull and send. It is parsed as a double, so it must stay
		/// numeric, and messages at or before it are ignored by UpdateMessages.
		/// </summary>
		private string lastTimeStamp = "0";
		private string acceptedRevengeRequestMessageId = String.Empty;
		public GameScene scene;

		public ClanChatManager()
		{
		}

		#region Getters/Setters

		public static bool showDonateDialog = true;

		public bool GetIsChatMessageReceived()
		{
			return isChatMessageReceived;
		}

		public void SetChatMessageReceived(bool value)
		{
			isChatMessageReceived = value;
		}

		public int GetRecievedMessagesCount()
		{
			return recievedMessagesCount;
		}

		public void SetRecievedMessagesCount(int recievedMessagesCount)
		{
			this.recievedMessagesCount = recievedMessagesCount;
		}

		public bool IsNewMessageRecieved()
		{
			return isNewMessageRecieved;
		}

		public void SetNewMessageRecieved(bool isNewMessageRecieved)
		{
			this.isNewMessageRecieved = isNewMessageRecieved;
		}

		public string GetLastTimeStamp()
		{
			return lastTimeStamp;
		}

		public void SetLastTimeStamp(string lastTimeStamp)
		{
			this.lastTimeStamp = lastTimeStamp;
		}

		public List<ChatItemData> GetChatItemDataList()
		{
			return chatItemDataList;
		}

		public void SsetChatItemDataList(List<ChatItemData> chatItemDataList)
		{
			this.chatItemDataList = chatItemDataList;
		}

		public string GetAcceptedRevengeRequestMessageId()
		{
			return acceptedRevengeRequestMessageId;
		}

		public void SetAcceptedRevengeRequestMessageId(string acceptedRevengeRequestMessageId)
		{
			this.acceptedRevengeRequestMessageId = acceptedRevengeRequestMessageId;
		}

		/// <summary>
		/// Removes only the first entry matching both type and id; with no match the list is
		/// unchanged.
		/// </summary>
		public void RemoveChatItemData(string messageId, string type)
		{
			for (int i = 0; i < chatItemDataList.Count; i++)
			{
				if (chatItemDataList[i].messageType.Equals(type) && chatItemDataList[i].messageId.Equals(messageId))
				{
					chatItemDataList.RemoveAt(i);
					break;
				}
			}
		}

		#endregion

		#region CLAN_CHAT_MANAGER_SINGLETON_CLASS

		/**
	 * Gets instance of this singleton class.
	 */
		public static ClanChatManager GetInstance()
		{
			if (instance == null)
			{
				instance = new ClanChatManager();
				isChatMessageReceived = false;
			}

			return instance;
		}

		public static void ClearInstance()
		{
			instance = null;
		}

		#endregion

		public void SendChatMessage(string message, string messageType)
		{
			string clanId = DataManager.GetInstanse().userData.getClanId();
			string userName = DataManager.GetInstanse().userData.firstName;
			string userId = DataManager.GetInstanse().userData.id;
			string role = DataManager.GetInstanse().userData.clanRole;
			// The callback below reads this field when the response arrives, so the scene is
			// stored before the request is sent.
			scene = GameScene.instance;
			HttpClientManager.RequestObject object1 = new HttpClientManager.RequestObject();
			object1.onSuccess += (object jsonObject) =>
			{
				scene.RunOnMainThread(delegate
				{
					IDictionary response = (IDictionary)jsonObject;
					if (response["status"].ToString().Equals("ok"))
					{
						UpdateMessages(response, false);
					}
				});
			};
			// The message is URL-encoded here and the current cursor goes with it; the ok response
			// is merged by UpdateMessages just as a pull result is.
			HttpClientManager.getInstance().SendChatMessage(messageType, Util.UrlEncode(message), clanId, userName, userId, role,
				lastTimeStamp, String.Empty, object1);
		}

		public void SetTimerForEventPooling()
		{
			GameScene scene = GameScene.instance;
			chatItemDataList.Clear();
			int pullingSeconds = DataManager.GetInstanse().userData.configData.pullingSeconds;
			// A timer left from an earlier call, including one only detached by
			// RemovePullRequests, is disposed before the replacement is made.
			if (pullMessageTimer != null)
			{
				pullMessageTimer.Dispose(scene);
			}

			pullMessageTimer = new util.Timer(pullingSeconds, true, true);
			pullMessageTimer.completeTimerHandler += new TimerCompleteHandler(OnPullMesaageHandler);
			scene.AddUpdateable(pullMessageTimer);
		}

		public void OnPullMesaageHandler()
		{
			// Ticks that fire while the user has no clan or is not in the clan view send nothing;
			// the timer keeps running.
			if (DataManager.GetInstanse().userData.clanData != null
				&& Global.currentViewMode == Global.ViewMode.Clan)
			{
				scene = GameScene.instance;
				HttpClientManager.RequestObject object1 = new HttpClientManager.RequestObject();
				object1.onSuccess += (object jsonObject) =>
				{
					scene.RunOnMainThread(delegate
					{
						IDictionary response = (IDictionary)jsonObject;
						if (response["status"].ToString().Equals("ok"))
						{
							UpdateMessages(response, false);
						}
					});
				};
				HttpClientManager.getInstance().PullMessage(lastTimeStamp, DataManager.GetInstanse().userData.clanData.clanId, object1);

			}
		}

		public void UpdateMessages(IDictionary response, bool updateUI)
		{
			List<ChatItemData> tempArray = new List<ChatItemData>();
			List<System.Object> recievedMessages = (List<System.Object>)response["messages"];
			// Walking from the last index down to 0, then inserting each kept item at the front,
			// leaves the batch at the head in response order: messages [A,B,C] give tempArray
			// [C,B,A], and after three front inserts the list reads A,B,C followed by the older
			// entries.
			for (int i = recievedMessages.Count - 1; i >= 0; i--) //For descending
			{
				IDictionary chatItemDataObject = (IDictionary)recievedMessages[i];
				ChatItemData chatItemData = new ChatItemData(chatItemDataObject);
				// The cursor check runs before any side effect, so a message at or before the
				// cursor never re-adds a member or re-applies experience.
				if (double.Parse(chatItemData.timestamp) <= double.Parse(lastTimeStamp))
				{
					continue;
				}
				// Only the item at index 0 moves the cursor, and only if it passed the check
				// above; with lastTimeStamp 100 and timestamps [105,103], both are kept and the
				// cursor becomes 105.
				if (i == 0)
				{
					lastTimeStamp = chatItemData.timestamp;
				}

				// Join, leave and experience events update membership and level even when
				// checkMessageType does not list their type for display.
				if (chatItemData.messageType.Equals(ChatItemData.TYPE_JOIN))
				{
					ClanManager.GetInstance().addMemberToClan(new ClanMemberData(chatItemData.extraObject));
				}

				if (chatItemData.messageType.Equals(ChatItemData.TYPE_LEAVE))
				{
					ClanManager.GetInstance().removeMemberFromClan(chatItemData.userId);
				}

				if (chatItemData.messageType.Equals(ChatItemData.TYPE_ADD_CLUB_EXP))
				{
					ClanManager.GetInstance().clanInfo.ChangeClanExpAndLevel(chatItemData.extraObject["exp"].ToString());
					scene.SetClubSlider();
				}

				if (checkMessageType(chatItemData.messageType) == true)
				{
					tempArray.Add(chatItemData);
				}
			}

			for (int i = 0; i < tempArray.Count; i++)
			{
				for (int j = 0; j < chatItemDataList.Count; j++)
				{
					// An existing entry with the same non-empty id is removed before the new copy
					// is inserted, so a resent message replaces the old one; empty ids are never
					// matched.
					if (!chatItemDataList[j].messageId.Equals(String.Empty) && !tempArray[i].messageId.Equals(String.Empty)
						&& chatItemDataList[j].messageId.Equals(tempArray[i].messageId))
					{
						chatItemDataList.RemoveAt(j);
					}
				}

				chatItemDataList.Insert(0, tempArray[i]);
				// Kept kick, ban, demote and promote messages also update the roster through
				// UpdateClanDataByMessage.
				UpdateClanDataByMessage(tempArray[i]);
			}

			// The chat view is rebuilt whenever this batch holds at least one kept message.
			int tempChatItemsCount = GetRecievedMessagesCount();
			// IsNewMessageRecieved(int) also raises the static unread flag when a Chat exists but
			// is closed.
			SetNewMessageRecieved(IsNewMessageRecieved(tempArray.Count));
			SetRecievedMessagesCount(tempArray.Count);

			if (tempArray.Count > 0 && Chat.instance != null)
			{
				Chat.instance.InitChat();
			}
		}

		/// <summary>
		/// The timer is only detached from the scene, not disposed or cleared, so a later
		/// SetTimerForEventPooling disposes it before starting a new one.
		/// </summary>
		public void RemovePullRequests()
		{
			scene = GameScene.instance;
			if (pullMessageTimer != null)
			{
				scene.RemoveUpdateable(pullMessageTimer);
			}
		}

		/// <summary>
		/// Returns true for any positive count; the unread flag is set only when a Chat exists and
		/// is not open, and is never cleared here.
		/// </summary>
		public bool IsNewMessageRecieved(int messagesCount)
		{
			if (messagesCount > 0)
			{
				if (Chat.instance != null && !Chat.instance.isOpen)
				{
					isChatMessageReceived = true;
				}

				return true;
			}
			return false;
		}

		public void PreloadMessages()
		{
			scene = GameScene.instance;
			HttpClientManager.RequestObject object1 = new HttpClientManager.RequestObject();
			object1.onSuccess += (object jsonObject) =>
			{
				scene.RunOnMainThread(delegate
				{
					IDictionary response = (IDictionary)jsonObject;
					if (response["status"].ToString().Equals("ok"))
					{
						IList<object> recievedMessages = (List<System.Object>)response["messages"];
						for (int i = 0; i < recievedMessages.Count; i++)
						{
							IDictionary chatItemDataObject = (IDictionary)recievedMessages[i];
							ChatItemData chatItemData = new ChatItemData(chatItemDataObject);
							// Unlike UpdateMessages, the cursor is taken from index 0
							// unconditionally and no timestamp filter applies, so this expects an
							// emptied list and a reset cursor.
							if (i == 0)
							{
								lastTimeStamp = chatItemData.timestamp;
							}
							if (checkMessageType(chatItemData.messageType) == true)
							{
								chatItemDataList.Add(chatItemData);
							}
						}

						// Messages newer than the user's previous last-online value mark the chat
						// as unread and show the notification image unless the chat is open.
						if (double.Parse(DataManager.GetInstanse().userData.oldLastOnline.ToString()) < double.Parse(lastTimeStamp))
						{
							isChatMessageReceived = true;
							if(!scene.chatScript.isOpen)
								scene.notificationImage.gameObject.SetActive(true);
						}
					}
				});
			};
			// Reads clanData.clanId directly, so this must be called only once the user's clan
			// data is set.
			HttpClientManager.getInstance().PullMessage(lastTimeStamp, DataManager.GetInstanse().userData.clanData.clanId, object1);

		}


		/// <summary>
		/// Leave removes the sender, kick and ban remove the target, and demote and promote set the
		/// target to member or co-owner; other types change nothing.
		/// </summary>
		public void UpdateClanDataByMessage(data.ChatItemData chatItemData)
		{

			if (chatItemData.messageType.Equals(ChatItemData.TYPE_LEAVE))
			{
				ClanManager.GetInstance().removeMemberFromClan(chatItemData.userId);
			}
			else if (chatItemData.messageType.Equals(ChatItemData.TYPE_KICK))
			{
				ClanManager.GetInstance().removeMemberFromClan(chatItemData.targetUserId);
			}
			else if (chatItemData.messageType.Equals(ChatItemData.TYPE_BAN))
			{
				ClanManager.GetInstance().removeMemberFromClan(chatItemData.targetUserId);
			}
			else if (chatItemData.messageType.Equals(ChatItemData.TYPE_DEMOTE))
			{
				ClanManager.GetInstance().setMemberRole(chatItemData.targetUserId, ClanMemberData.ROLE_MEMBER);
			}
			else if (chatItemData.messageType.Equals(ChatItemData.TYPE_PROMOTE))
			{
				ClanManager.GetInstance().setMemberRole(chatItemData.targetUserId, ClanMemberData.ROLE_CO_OWNER);
			}
		}

		public void ShowWarriorsRecievedMessage(ChatItemData chatItemData)
		{
		}

		private string GetAskerNameFromChatMessages()
		{
			return String.Empty;
		}

		public void sendClanRevengeResultMessage(string defenderName, string defenderID,
			int wonPercent, int starCount)
		{
		}

		public void SendShareFightReplayMessage(string fightLogData, string userName,
			string userId, string clanId, string role)
		{
		}

		/// <summary>
		/// Whitelist of types shown in chat; an unlisted type is kept out of the list but may still
		/// have effects in UpdateMessages.
		/// </summary>
		private bool checkMessageType(string messageType)
		{
			if (messageType.Equals(ChatItemData.TYPE_ACCEPT_REVENGE)
				|| messageType.Equals(ChatItemData.TYPE_ASK_FOR_REVENGE)
				|| messageType.Equals(ChatItemData.TYPE_ASK_TROOPS)
				|| messageType.Equals(ChatItemData.TYPE_CLAN_REVENGE_RESULT)
				|| messageType.Equals(ChatItemData.TYPE_DEMOTE)
				|| messageType.Equals(ChatItemData.TYPE_DONATE_MONEY)
				|| messageType.Equals(ChatItemData.TYPE_KICK)
				|| messageType.Equals(ChatItemData.TYPE_BAN)
				|| messageType.Equals(ChatItemData.TYPE_MESSAGE)
				|| messageType.Equals(ChatItemData.TYPE_STICKER)
				|| messageType.Equals(ChatItemData.TYPE_PROMOTE)
				|| messageType.Equals(ChatItemData.TYPE_SHARE_FIGHT_RESULT))
			{
				return true;
			}
			return false;
		}
	}
}
