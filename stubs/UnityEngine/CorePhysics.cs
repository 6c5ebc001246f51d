// Stand-in for Unity's physics (the engine is not available here): nothing is hit; triggers and collisions happen only when the player reports one.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool Raycast(Ray p_ray, out RaycastHit p_hitInfo, float p_maxDistance)
		{
			p_hitInfo = default(RaycastHit);
			return false;
		}
	}

	public sealed class SphereCollider : Collider
	{
	}

	public class Collision
	{
		internal Collision(GameObject p_gameObject)
		{
			gameObject = p_gameObject;
		}

		public GameObject gameObject { get; }
	}

	public class Physics
	{
		public static bool Raycast(Ray p_ray, out RaycastHit p_hitInfo)
		{
			p_hitInfo = default(RaycastHit);
			return false;
		}

		public static bool Raycast(Vector3 p_origin, Vector3 p_direction, out RaycastHit p_hitInfo, float p_maxDistance, int p_layerMask)
		{
			p_hitInfo = default(RaycastHit);
			return false;
		}

		// p_a entered p_b's trigger: each side's scripts get OnTriggerEnter with the other side's Collider
		public static void ReportTrigger(GameObject p_a, GameObject p_b)
		{
			Collider colliderA = ColliderOf(p_a), colliderB = ColliderOf(p_b);
			PlayerLoop.SendToScripts(p_b, "OnTriggerEnter", typeof(Collider), colliderA);
			PlayerLoop.SendToScripts(p_a, "OnTriggerEnter", typeof(Collider), colliderB);
		}

		// p_a and p_b collided: each side's scripts get OnCollisionEnter with the other side
		public static void ReportCollision(GameObject p_a, GameObject p_b)
		{
			PlayerLoop.SendToScripts(p_a, "OnCollisionEnter", typeof(Collision), new Collision(p_b));
			PlayerLoop.SendToScripts(p_b, "OnCollisionEnter", typeof(Collision), new Collision(p_a));
		}

		private static Collider ColliderOf(GameObject p_go)
		{
			Collider collider = p_go.GetComponent<Collider>();
			return collider != null ? collider : p_go.AddComponent<Collider>();
		}
	}
}
