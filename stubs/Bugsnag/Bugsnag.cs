// Stand-in for the Bugsnag crash reporter: a report is written to the log.
using System;
using UnityEngine;

public static class Bugsnag
{
	public static string UserId { get; set; }

	public static void Notify(Exception exception)
	{
		Debug.Log("Bugsnag report (user " + UserId + "): " + exception);
	}
}
