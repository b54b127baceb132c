using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using Firebase.Analytics;
using manager;
using UnityEngine.Purchasing;

namespace util
{
		public class EaseEffects : MonoBehaviour
		{
				public static float ExpOutEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						return (step == 1) ? step : 1 - Mathf.Pow (2, -10 * step);
				}
		
				public static float ExpInEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						return (step == 1) ? step : 1 - Mathf.Pow (2, -10 * step);
				}
		
				public static float CircleInEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						return 1 - Mathf.Sqrt (1 - step * step);
				}
		
				public static float CircleOutEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						return Mathf.Sqrt ((2 - step) * step);
				}
		
				public static float BackOutEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						float f = 1 - step;
						return 1 - (f * f * f - f * Mathf.Sin (f * Mathf.PI));
				}
		
				public static float ElasticOutEffect (float step)
				{
						if (step > 1) {
								step = 1;
						}
						if (step < 0) {
								step = 0;
						}
						return Mathf.Sin (-20.420353f * (step + 1)) * Mathf.Pow (2, -10 * step) + 1;
				}
		}

		public static class Global
		{
				public static string deviceModel;
				public static string osVersion;
				public static long playStartTime;
				public static string themeURL;
				public static ViewMode currentViewMode = ViewMode.viewModeUser;
				public static string sizeString = "medium";
				public static string animQualityString = "high";
				public readonly static float SCREEN_DIAGONAL = Util.GetScreenDiagonal ();
				public readonly static int[] SIZE = new int[2];
				public static float pixelsToUnits = 100f;
		
				public enum ViewMode
				{
						viewModeUser,
						viewModeFriend,
						viewModeScout
				}
		}
}
