/*
 * Drives clan membership for the current user: searching, creating, editing, joining, leaving and
 * changing other members' roles through HttpClientManager requests. Each success callback runs
 * through scene.RunOnMainThread. It updates the user's clanData and clanRole in DataManager and
 * mirrors the change in the ClanInfo panel. Joining, creating and editing end by resetting
 * ClanChatManager's cursor and list, preloading chat and restarting polling; leaving stops polling
 * and clears the chat view. ClanChatManager calls back into removeMemberFromClan, addMemberToClan
 * and setMemberRole when chat events report roster changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using data;
using UnityEngine;
using util;
using UnityEngine.UI;

namespace manager
{

	public class ClanManager
	{
		private static ClanManager instance;
		private List<ClanData> joinClanList = new List<ClanData>();
		/// <summary>
		/// Static and set by the constructor; ClearInstance leaves it as is, and every callback
		/// here reads it when its response arrives.
		/// </summary>
		public static GameScene scene { get; set; }
		public ClanInfo clanInfo;
		/// <summary>
		/// Looks up GameScene.instance and the ClanInfo component on its clan dialog, so the first
		/// GetInstance call needs both to exist.
		/// </summary>
		private ClanManager()
		{
			scene = GameScene.instance;

			clanInfo = scene.clanDialog.clanInfoPanel.GetComponent<ClanInfo>();
		}

		#region CLAN_MANAGER_SINGLETON_CLASS


		public static ClanManager GetInstance()
		{
			if (instance == null)
			{
				instance = new ClanManager();
			}

			return instance;
		}

		public static void ClearInstance()
		{
			instance = null;
		}

		#endregion

		/// <summary>
		/// Scans the clan's member list for the current user's id and returns true only if that
		/// entry's role is owner; isCoOwner and isMember run the same scan for their roles.
		/// </summary>
		public bool isOwner(ClanData clanData)
		{
			bool result = false;
			for (int i = 0; i < clanData.getMembersDataList().Count; i++)
			{
				if (DataManager.GetInstanse().userData.id.Equals(clanData.getMembersDataList()[i].userId)
					&& ClanMemberData.ROLE_OWNER.Equals(clanData.getMembersDataList()[i].role))
				{
					result = true;
					break;
				}
			}
			return result;
		}

		public bool isCoOwner(ClanData clanData)
		{
			bool result = false;
			for (int i = 0; i < clanData.getMembersDataList().Count; i++)
			{
				if (DataManager.GetInstanse().userData.id.Equals(clanData.getMembersDataList()[i].userId)
					&& ClanMemberData.ROLE_CO_OWNER.Equals(clanData.getMembersDataList()[i].role))
				{
					result = true;
					break;
				}
			}
			return result;
		}

		public bool isMember(ClanData clanData)
		{
			bool result = false;
			for (int i = 0; i < clanData.getMembersDataList().Count; i++)
			{
				if (DataManager.GetInstanse().userData.id.Equals(clanData.getMembersDataList()[i].userId) 
					&& ClanMemberData.ROLE_MEMBER.Equals(clanData.getMembersDataList()[i].role))
				{
					result = true;
					break;
				}
			}
			return result;
		}

		public void searchClansByName(string text)
		{
			HttpClientManager.RequestObject object1 = new HttpClientManager.RequestObject();
			object1.onSuccess += (object jsonObject) =>
			{
				scene.RunOnMainThread(delegate
				{
					try
					{
						// The loading screen is hidden before parsing, so a malformed response
						// still clears it; the catch only logs.
						DialogManager.GetInstance().HideLoadingScreen();
						IDictionary response = (IDictionary)jsonObject;
						ClanData clanData;
						List<ClanData> searchedClanDataList = new List<ClanData>();
						// The parsed list is used only for its count in the search hint;
						// InitSearchList receives the raw response.
						IList<object> searchedClansArray = (List<System.Object>)response["clans"];
						for (int i = 0; i < searchedClansArray.Count; i++)
						{
							
							clanData = new ClanData((IDictionary)searchedClansArray[i]);
							searchedClanDataList.Add(clanData);
						}

						ClanDialog.instance.SetSearchHint(searchedClanDataList.Count);
						ClanDialog.instance.InitSearchList(jsonObject);
					}
					catch (Exception ex)
					{
						UnityEngine.Debug.Log("Exception at searchClansByName" + ex.Message + ex.StackTrace);
					}
				});
			};
			HttpClientManager.getInstance().SearchClansByName(Util.UrlEncode(text), object1);
		}

		private void closeClanDialog(bool editMode)
		{
			if (ClanDialog.instance != null)
			{
				ClanDialog.instance.Hide();
			}

			if (editMode)
			{
				Util.ShowToastMassage(StringsConstants.EDITED_CLAN, Color.white, UtilConstants.TOAST_TIME);
			}
			else
			{
				Util.ShowToastMassage(StringsConstants.CREATED_CLAN, Color.white, UtilConstants.TOAST_TIME);
			}
		}

		/// <summary>
		/// The dialog closes with the "created" toast only when the server returns ok.
		/// </summary>
		public void createClan(string clanName, string clanSymbolId, string clanDescription, string clanTypeId, string requiredTrophies)
		{
			HttpClientManager.RequestObject object1 = new HttpClientManager.RequestObject();
			object1.onSuccess += (object jsonObject) =>
			{
				scene.RunOnMainThread(delegate
				{
					DialogManager.GetInstance().HideLoadingScreen();
					IDictionary response = (IDictionary)jsonObject;
					if (response["status"].ToString().Equals("ok"))
					{
						closeClanDialog(false);
						// The clan comes from the response's clan_data, and the creator's role is
						// set to owner locally without a member lookup.
						DataManager.GetInstanse().userData.clanData = new ClanData((IDictionary)response["clan_data"]);
						DataManager.GetInstanse().userData.clanRole = ClanMemberData.ROLE_OWNER;

						if (ClanDialog.instance != null)
						{
							ClanDialog.instance.InitMyRoomView(false, null);
							ClanDialog.instance.update = true;
						}

						// Resetting the cursor to "0" and clearing the list before preloading lets
						// the new clan's full backlog load; polling then restarts from that
						// cursor.
						ClanChatManager.GetInstance().SetLastTimeStamp("0");
						ClanChatManager.GetInstance().GetChatItemDataList().Clear();
						ClanChatManager.GetInstance().PreloadMessages();
						ClanChatManager.GetInstance().SetTimerForEventPooling();
						GoalManager.getInstance().HandleGoal((int)eGoalType.CLAN_UPDATE, 0, 0, string.Empty);

						//update club update button state.
						scene.InitClubButtonExpBar();
					}
				});
			};

			HttpClientManager.getInstance().AddClanData(clanName, clanSymbolId, clanDescription, clanTypeId, requiredTrophies, object1);
		}

		public void editClan(string clanSymbolId, string clanDescription, int clanTypeId, string requiredTrophies)
		{
			// The icon is stored as ClanData.FLAG followed by the symbol id, both in the request
			// and in the local clan data.
			string clanSymbolName = ClanData.FLAG + clanSymbolId;

			HttpClientManager.RequestObject object1 = new HttpClientManager.RequestObject();
			object1.onSuccess += (object jsonObject) =>
			{
				scene.RunOnMainThread(delegate
				{
					DialogManager.GetInstance().HideLoadingScreen();
					IDictionary response = (IDictionary)jsonObject;
					if (response["status"].ToString().Equals("ok"))
					{
						// Local clan fields change only after an ok response, and requiredTrophies
						// must parse as an int here.
						DataManager.GetInstanse().userData.clanData.clanTypeId = clanTypeId;
						DataManager.GetInstanse().userData.clanData.description = clanDescription;
						DataManager.GetInstanse().userData.clanData.icon = clanSymbolName;
						DataManager.GetInstanse().userData.clanData.requiredRating = int.Parse(requiredTrophies);

						ClanDialog.instance.ResetCreateView();
						// Reuses the join refresh, which rebuilds the room view and reloads chat
						// from a reset cursor.
						updateClanAndChatViewAfterJoin();
					}
				});
			};
			HttpClientManager.getInstance().EditClanData(DataManager.GetInstanse().userData.clanData.clanId,
				clanSymbolName, clanDescription, clanTypeId, requiredTrophies, object1);
		}

		public void joinClan(ClanData clanData)
		{
			string clanId = DataManager.GetInstanse().userData.getClanId();
			// The loading screen is shown only when joining a different clan; every response path
			// hides it again.
			if (!clanId.Equals(clanData.clanId))
			{
				DialogManager.GetInstance().ShowLoadingScreen();
			}
			HttpClientManager.RequestObject object1 = new HttpClientManager.RequestObject();
			object1.onSuccess += (object jsonObject) =>
			{
				scene.RunOnMainThread(delegate
				{
				DialogManager.GetInstance().HideLoadingScreen();
				IDictionary response = (IDictionary)jsonObject;
				if (response["status"].ToString().Equals("ok"))
				{
					// The server's clan_member record is added to the passed clanData, which then
					// becomes the user's clan with role member.
					ClanMemberData clanMemberData = new ClanMemberData((IDictionary)response["clan_member"]);
					clanData.addNewClanMember(clanMemberData);
					clanInfo.AddMemberItem(clanMemberData);

					DataManager.GetInstanse().userData.clanData = clanData;
					DataManager.GetInstanse().userData.clanRole = ClanMemberData.ROLE_MEMBER;

					updateClanAndChatViewAfterJoin();

					DialogManager.GetInstance().HideLoadingScreen();
					GoalManager.getInstance().HandleGoal((int)eGoalType.CLAN_UPDATE, 0, 0, string.Empty);

				}
				else if (response["status"].ToString().Equals("no_clan"))
				{
					// Failure statuses only show a toast and leave clan state unchanged; a status
					// not listed here shows nothing.
					Util.ShowToastMassage(StringsConstants.NO_CLAN_MESSAGE, Color.white, UtilConstants.TOAST_TIME);
				}
				else if (response["status"].ToString().Equals("full_clan"))
				{
					Util.ShowToastMassage(StringsConstants.CLAN_IS_FULL, Color.white, UtilConstants.TOAST_TIME);
				}
				else if (response["status"].ToString().Equals("low_rating"))
				{
					Util.ShowToastMassage(string.Format(StringsConstants.LOW_LEVEL,
					clanData.requiredRating), Color.white, UtilConstants.TOAST_TIME_SLOW);
				}
				else if (response["status"].ToString().Equals("banned_user"))
				{
					Util.ShowToastMassage(StringsConstants.HAVE_BEEN_BANNED, Color.white, UtilConstants.TOAST_TIME_SLOW);
				}
				});
		};
		HttpClientManager.getInstance().JoinClan(clanData.clanId, DataManager.GetInstanse().userData.id,
		DataManager.GetInstanse().userData.firstName, DataManager.GetInstanse().userData.level, "0", object1);
		}

		public void leaveClan(ClanData clanData)
		{
			string clanId = DataManager.GetInstanse().userData.getClanId();

			// Leaving a clan other than the user's current one sends nothing.
			if (clanId.Equals(clanData.clanId))
			{
				HttpClientManager.RequestObject object1 = new HttpClientManager.RequestObject();
				object1.onSuccess += (object jsonObject) =>
				{
					// The response status is not read. Any success callback stops polling and
					// removes the user, which clears clanData and clanRole through
					// removeMemberFromClan.
					scene.RunOnMainThread(delegate
					{
						DialogManager.GetInstance().HideLoadingScreen();
						ClanChatManager.GetInstance().RemovePullRequests();
						removeMemberFromClan(DataManager.GetInstanse().userData.id);
					});
				};
				HttpClientManager.getInstance().LeaveClan(clanData.clanId,
					DataManager.GetInstanse().userData.id, DataManager.GetInstanse().userData.firstName,
					DataManager.GetInstanse().userData.clanRole, object1);
			}
		}

		public void promoteOrDemoteUser(ClanData clanData, ClanMemberData clanMemberData, string role, string messageType, string clanId)
		{

			HttpClientManager.RequestObject object1 = new HttpClientManager.RequestObject();
			object1.onSuccess += (object jsonObject) =>
			{
				scene.RunOnMainThread(delegate
				{
					DialogManager.GetInstance().HideLoadingScreen();
					IDictionary response = (IDictionary)jsonObject;
					if (response["status"].ToString().Equals("ok"))
					{
						// Only the first entry with the member's id is changed, and the break ends
						// the scan.
						for (int i = 0; i < clanData.getMembersDataList().Count; i++)
						{
							if (clanMemberData.userId.Equals(clanData.getMembersDataList()[i].userId))
							{
								// Kick removes the member from the panel and the list, and ban
								// also records the id in bannedUsersList. Any other type sets the
								// given role and, if the member is the current user, updates
								// clanRole.
								if (messageType.Equals(ClanMemberData.ROLE_KICK))
								{
									clanInfo.RemoveMemberItem(clanData.getMembersDataList()[i]);
									clanData.getMembersDataList().RemoveAt(i);
									Util.ShowToastMassage(string.Format(StringsConstants.WAS_KICKED_OUT,
									clanMemberData.name), Color.white, UtilConstants.TOAST_TIME);
								}
								else if (messageType.Equals(ClanMemberData.ROLE_BAN))
								{
									clanInfo.RemoveMemberItem(clanData.getMembersDataList()[i]);
									clanData.bannedUsersList.Add(clanMemberData.userId);
									clanData.getMembersDataList().RemoveAt(i);
									Util.ShowToastMassage(string.Format(StringsConstants.WAS_BANNED,
										clanMemberData.name), Color.white, UtilConstants.TOAST_TIME);
								}
								else
								{
									clanData.getMembersDataList()[i].role = role;
									clanInfo.UpdateItemRole(clanData.getMembersDataList()[i]);
									DataManager.GetInstanse().userData.clanData = clanData;
									if (messageType.Equals(ChatItemData.TYPE_DEMOTE))
									{
										Util.ShowToastMassage(string.Format(StringsConstants.WAS_DEMOTED,
										clanMemberData.name), Color.white, UtilConstants.TOAST_TIME);
									}
									else if (messageType.Equals(ChatItemData.TYPE_PROMOTE))
									{
										Util.ShowToastMassage(string.Format(StringsConstants.WAS_PROMOTED,
										clanMemberData.name), Color.white, UtilConstants.TOAST_TIME);
									}

									if (clanMemberData.userId.Equals(DataManager.GetInstanse().userData.id))
									{
										DataManager.GetInstanse().userData.clanRole = role;
									}

								}
								break;
							}
						}
						// The ok response must carry a messages list, since UpdateMessages reads
						// it to merge the new chat events; the request includes the current chat
						// cursor.
						ClanChatManager.GetInstance().UpdateMessages(response, false);
						ClanDialog.instance.Hide();
					}
				});
			};
			HttpClientManager.getInstance().SetRoleInClan(DataManager.GetInstanse().userData.id, clanMemberData.userId,
				DataManager.GetInstanse().userData.firstName, clanMemberData.name, role, messageType,
				clanId, DataManager.GetInstanse().userData.clanRole, ClanChatManager.GetInstance().GetLastTimeStamp(), object1);
		}

		/// <summary>
		/// Removes only the first member with this id; a missing id or absent clan changes nothing.
		/// </summary>
		public void removeMemberFromClan(string memberId)
		{
			if (DataManager.GetInstanse().userData.clanData != null)
			{
				List<ClanMemberData> clanMemberDataList = DataManager.GetInstanse().userData.clanData.getMembersDataList();
				for (int i = 0; i < clanMemberDataList.Count; i++)
				{
					if (memberId.Equals(clanMemberDataList[i].userId))
					{
						ClanMemberData clanMemberData = clanMemberDataList[i];
						clanMemberDataList.RemoveAt(i);

						// Removing the current user ends their membership: role and clanData are
						// cleared and both views switch to the join state. For anyone else only
						// the panel item is removed.
						if (clanMemberData.userId.Equals(DataManager.GetInstanse().userData.id))
						{
							DataManager.GetInstanse().userData.clanRole = string.Empty;
							DataManager.GetInstanse().userData.clanData = null;

							updateClanAndChatViewAfterLeave();
						}
						else
						{
							clanInfo.RemoveMemberItem(clanMemberData);
						}
						break;
					}
				}
			}
		}

		//Works if you add someone else in clan not you old clan member as they will be added after joining of new clan.
		public void addMemberToClan(ClanMemberData clanMemberData)
		{
			if (!clanMemberData.userId.Equals(DataManager.GetInstanse().userData.id)) //If Event dont come from me
			{
				// Requires the user's clanData to be set, since it is dereferenced without a
				// check.
				DataManager.GetInstanse().userData.clanData.addNewClanMember(clanMemberData);
				clanInfo.AddMemberItem(clanMemberData);
			}
		}

		/// <summary>
		/// Updates the first matching member's role and panel item, and the user's own clanRole
		/// when the id is theirs; no clan or no match changes nothing.
		/// </summary>
		public void setMemberRole(string memberId, string role)
		{
			if (DataManager.GetInstanse().userData.clanData != null)
			{
				List<ClanMemberData> clanMemberDataList = DataManager.GetInstanse().userData.clanData.getMembersDataList();
				for (int i = 0; i < clanMemberDataList.Count; i++)
				{
					if (memberId.Equals(clanMemberDataList[i].userId))
					{
						clanMemberDataList[i].role = role;
						clanInfo.UpdateItemRole(clanMemberDataList[i]);

						if (clanMemberDataList[i].userId.Equals(DataManager.GetInstanse().userData.id))
						{
							DataManager.GetInstanse().userData.clanRole = role;
						}
						break;
					}
				}
			}
		}

		public void updateClanAndChatViewAfterLeave()
		{
			// Each view is updated only if it exists; the club exp bar is refreshed either way.
			if (Chat.instance != null)
			{
				Chat.instance.hideNotificationImage();
				Chat.instance.ClearAllChatItems();
			}

			if (ClanDialog.instance != null)
			{
				ClanDialog.instance.ActivateJoinView(true);
				ClanDialog.instance.RepositionControlButtons();
			}

			//update club update button state.
			scene.InitClubButtonExpBar();
		}

		public void updateClanAndChatViewAfterJoin()
		{
			// ClanDialog.instance is dereferenced without a check, so this needs the clan dialog
			// to exist.
			ClanDialog.instance.InitMyRoomView(false, null);
			ClanDialog.instance.clanInfo.InitClanInfo(DataManager.GetInstanse().userData.clanData, false, false);
			// Same reset order as after creating a clan: cursor to "0", empty list, backlog
			// preload, then a fresh polling timer.
			ClanChatManager.GetInstance().SetLastTimeStamp("0");
			ClanChatManager.GetInstance().GetChatItemDataList().Clear();
			ClanChatManager.GetInstance().PreloadMessages();
			ClanChatManager.GetInstance().SetTimerForEventPooling();
			ClanDialog.instance.RepositionControlButtons();

			//update club update button state.
			scene.InitClubButtonExpBar();
		}

		/// <summary>
		/// Returns 0 when the user has no clan or no level data matches the clan level; otherwise
		/// it returns that level's spin-upgrade boost.
		/// </summary>
		public int getClanBoostForSpinUpgrade()
		{
			int boost = 0;
			string clanId = DataManager.GetInstanse().userData.getClanId();
			if (clanId.Equals(UserData.NO_CLAN_ID))
			{
				return boost;
			}

			ClanLevelData clanLevelData = DataManager.GetInstanse().userData.GetClanLevelDataByLevel(DataManager.GetInstanse().userData.clanData.clanLevel);
			if (clanLevelData != null)
			{
				boost = clanLevelData.getBoostValueByType(ClubBoostData.BOOST_TYPE_SPIN_UPGRADE);
			}
			return boost;
		}
	}
}
