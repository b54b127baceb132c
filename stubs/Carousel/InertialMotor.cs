// Stand-in for the carousel plug-in's inertial motor, which spins the cards' carousel: Reset
// stops it and turns the carousel back to its start.
using UnityEngine;

namespace Carousel
{
	public class InertialMotor : MonoBehaviour
	{
		public void Reset()
		{
			transform.localRotation = Quaternion.identity;
		}
	}
}
