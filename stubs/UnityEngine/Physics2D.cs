// Stand-in for the Unity engine's 2D physics objects: colliders with world bounds and overlap queries; nothing is simulated.
using System.Linq;

namespace UnityEngine {
	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Vector2 HalfSize => Vector2.zero;
		public virtual Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(offset), new Vector3(Mathf.Abs(HalfSize.x * s.x) * 2f, Mathf.Abs(HalfSize.y * s.y) * 2f));
			}
		}
		// Distance from a point to the collider's shape (0 inside).
		internal virtual float Distance(Vector2 p) { Bounds b = bounds; return Vector2.Distance(p, b.ClosestPoint(new Vector3(p.x, p.y, b.center.z))); }
	}
	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
		internal override Vector2 HalfSize => size / 2f;
	}
	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		public override Bounds bounds => new Bounds(transform.TransformPoint(offset), new Vector3(WorldRadius * 2f, WorldRadius * 2f));
		internal override float Distance(Vector2 p) => Mathf.Max(0f, Vector2.Distance(p, transform.TransformPoint(offset)) - WorldRadius);
	}
	// What OnCollisionEnter2D receives; nothing simulates contacts, so only a host or test makes one.
	public class Collision2D {
		public Collider2D collider;
		public GameObject gameObject => collider?.gameObject;
	}
	public class MeshCollider : Component {
		public Mesh sharedMesh;
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity, gravityScale = 1f, mass = 1f;
		public bool isKinematic;
		public void Sleep() { }
		public void WakeUp() { }
	}

	public static class Physics2D {
		// The enabled colliders on active objects in the masked layers whose shape lies within radius of the point.
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) {
			return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Distance(point) <= radius).ToArray();
		}
		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) { }
	}
}
