// Stand-in for the BitBenderGames touch camera controller: keeps its settings, moves no camera.
using UnityEngine;

namespace BitBenderGames
{
	public class MobileTouchCamera : MonoBehaviour
	{
		public bool EnableRotation { get; set; }
	}
}
