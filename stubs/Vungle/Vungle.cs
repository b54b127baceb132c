// Stand-in for the Vungle video ad SDK: no ad is ever ready, so none plays and no ad event fires.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	public static event Action onAdStartedEvent;
	public static event Action onAdEndedEvent;
	public static event Action onCachedAdAvailableEvent;
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
	public static event Action<bool> adPlayableEvent;

	public static void init(string androidAppId, string iosAppId, string windowsAppId)
	{
		Debug.Log("Vungle: init " + androidAppId + " (no ads available)");
	}

	public static bool isAdvertAvailable() { return false; }

	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		Debug.Log("Vungle: no ad ready to play");
	}

	public static void onPause() { }

	public static void onResume() { }
}
