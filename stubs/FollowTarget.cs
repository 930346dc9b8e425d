// Stand-in for Unity Standard Assets' FollowTarget: keeps this object at the target's position plus an offset.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	public class FollowTarget : MonoBehaviour
	{
		public Transform target;
		public Vector3 offset = new Vector3(0f, 7.5f, 0f);

		void LateUpdate()
		{
			if (target != null)
				transform.position = target.position + offset;
		}
	}
}
