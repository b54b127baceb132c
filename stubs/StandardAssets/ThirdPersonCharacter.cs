// Stand-in for the standard assets' third-person character: walks its transform along the move it is given, no animator.
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
	public class ThirdPersonCharacter : MonoBehaviour
	{
		// one unit a second at full input; crouch and jump change nothing here
		public void Move(Vector3 move, bool crouch, bool jump)
		{
			transform.position += move * Time.deltaTime;
		}
	}
}
