// Stand-in for Unity's physics components: nothing is simulated, trigger events come from the host; not the real engine.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
	}

	public class BoxCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
		Vector3 linear;
		Vector3 angular;
		bool sleeping;
		public bool isKinematic;

		// Setting a non-zero velocity wakes the body, as in Unity.
		public Vector3 velocity
		{
			get { return linear; }
			set { linear = value; sleeping &= Vector3.SqrMagnitude(value) == 0f; }
		}

		public Vector3 angularVelocity
		{
			get { return angular; }
			set { angular = value; sleeping &= Vector3.SqrMagnitude(value) == 0f; }
		}

		// Stops the body until a non-zero velocity wakes it.
		public void Sleep()
		{
			linear = Vector3.zero;
			angular = Vector3.zero;
			sleeping = true;
		}

		public bool IsSleeping()
		{
			return sleeping;
		}
	}
}
