/*
 * Small math and colour-space helpers for the effects.
 */
using UnityEngine;

namespace Colorful
{
	public static class CLib
	{
		public const float PI_2 = Mathf.PI * 0.5f;
		public const float PI2 = Mathf.PI * 2f;

		/// <summary>
		/// Floor-based, so Frac(-1.25) is 0.75.
		/// </summary>
		public static float Frac(float f)
		{
			return f - Mathf.Floor(f);
		}

		public static bool IsLinearColorSpace()
		{
			return QualitySettings.activeColorSpace == ColorSpace.Linear;
		}

		/// <summary>
		/// Strict: a difference exactly equal to range is not approximate.
		/// </summary>
		public static bool Approximately(float source, float about, float range = 0.0001f)
		{
			return Mathf.Abs(source - about) < range;
		}
	}
}
