/*
 * Property attribute that holds a lower bound, Min, for a field.
 */
using UnityEngine;

namespace Colorful
{
	public sealed class MinAttribute : PropertyAttribute
	{
		public readonly float Min;
		
		public MinAttribute(float min)
		{
			Min = min;
		}
	}
}
