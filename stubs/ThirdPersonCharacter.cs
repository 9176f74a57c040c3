// Stand-in for Standard Assets' ThirdPersonCharacter: Move walks the transform, with no animation.
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
	public class ThirdPersonCharacter : MonoBehaviour {
		public void Move (Vector3 move, bool crouch, bool jump) => transform.position += move * Time.deltaTime;
	}
}
