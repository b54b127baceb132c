/*
 * Parameterless, result-free delegate for code to call when a timer completes.
 */
using UnityEngine;

namespace util
{
	public delegate void TimerCompleteHandler ();
}
