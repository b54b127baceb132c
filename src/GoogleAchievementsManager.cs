using System;
using UnityEngine;

/// <summary>
/// Mirrors the goals that carry an achievement id to the platform's achievements through Social.
/// </summary>
public class GoogleAchievementsManager
{
	private static GoogleAchievementsManager Instance;

	public static GoogleAchievementsManager instance
	{
		get
		{
			if (Instance == null)
			{
				Instance = new GoogleAchievementsManager();
			}
			return Instance;
		}
	}

	public static void ClearInstance()
	{
		Instance = null;
	}

	private GoogleAchievementsManager()
	{
	}

	/// <summary>
	/// Reports a goal's progress step from oldCount to newCount, as a percentage of maxCount. Goals
	/// without an achievement id, and steps that do not move forward, answer false.
	/// </summary>
	public void HandleAchievement(string achievementId, int oldCount, int newCount, int maxCount, Action<bool> callback)
	{
		if (string.IsNullOrEmpty(achievementId) || maxCount <= 0 || newCount <= oldCount)
		{
			callback(false);
			return;
		}
		double progress = Math.Min(newCount, maxCount) * 100.0 / maxCount;
		Social.ReportProgress(achievementId, progress, callback);
	}

	public void ShowAchievements()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
	}
}
