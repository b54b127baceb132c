using System;
using System.Collections.Generic;
using UnityEngine;
using manager;

/// <summary>
/// Local notifications of the device. Each type has one pending notification at most: scheduling
/// a type again replaces the one before. Nothing is scheduled while the player has notifications
/// switched off in the settings.
/// </summary>
public class NotificationManager
{
	public static readonly int VISIT_THE_GAME_NOTIFICCATION = 1;
	public static readonly int NURTURE_COMLETED_NOTIFICCATION = 2;
	public static readonly int BREEDING_AVAILABLE_NOTIFICCATION = 3;
	public static readonly int BREEDING_COMLETED_NOTIFICCATION = 4;
	public static readonly int FOOD_MAKING_COMPLETED_NOTIFICCATION = 5;
	public static readonly int OVEN_UPGRADE_COMPLETED_NOTIFICCATION = 6;
	public static readonly int FREE_CHEST_NOTIFICCATION = 7;
	public static readonly int DAILY_CHEST_NOTIFICCATION = 8;
	public static readonly int DAILY_QUEST_REMAINING_TIME_COMPLETED_NOTIFICCATION = 9;
	public static readonly int STORY_QUEST_COMPLETED_NOTIFICCATION = 10;

	public class ScheduledNotification
	{
		public int type;
		public DateTime fireTime;
		public string title;
		public string text;
	}

	private static NotificationManager Instance;

	public static NotificationManager instance
	{
		get
		{
			if (Instance == null)
			{
				Instance = new NotificationManager();
			}
			return Instance;
		}
	}

	public static void ClearInstance()
	{
		Instance = null;
	}

	// Pending notifications, as handed to the device.
	public readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
	private bool enabled;

	private NotificationManager()
	{
		enabled = PreferenceManager.getInstance().IsNotificationsEnabled();
	}

	/// <summary>
	/// On entering the game the setting is read again and notifications already shown are dropped.
	/// </summary>
	public void Init()
	{
		enabled = PreferenceManager.getInstance().IsNotificationsEnabled();
		scheduled.RemoveAll(n => n.fireTime <= DateTime.Now);
	}

	/// <summary>
	/// Switching off cancels every pending notification.
	/// </summary>
	public void SetNotificationsEnabled(bool isEnabled)
	{
		enabled = isEnabled;
		if (!enabled)
		{
			for (int i = 0; i < scheduled.Count; i++)
			{
				Debug.Log("Notification " + scheduled[i].type + " cancelled");
			}
			scheduled.Clear();
		}
	}

	/// <summary>
	/// Shows text (and title, if any) in delaySeconds; the type's earlier notification is replaced.
	/// </summary>
	public void SendScheduleNotification(int delaySeconds, string title, string text, int type)
	{
		if (!enabled || delaySeconds <= 0)
		{
			return;
		}
		scheduled.RemoveAll(n => n.type == type);
		ScheduledNotification notification = new ScheduledNotification();
		notification.type = type;
		notification.fireTime = DateTime.Now.AddSeconds(delaySeconds);
		notification.title = title;
		notification.text = text;
		scheduled.Add(notification);
		Debug.Log("Notification " + type + " scheduled at " + notification.fireTime + ": " + text);
	}
}
