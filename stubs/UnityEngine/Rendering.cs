// Stand-in for the Unity engine's rendering and audio objects (nothing draws or sounds): Camera, Renderer, Mesh, Texture, Material, Sprite, AudioSource.
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		Matrix4x4? projection;
		// The enabled camera tagged MainCamera on an active object.
		public static Camera main => EngineHost.Live().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public float aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;
		public Matrix4x4 projectionMatrix {
			get { return projection ?? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, 0.3f, 1000f); }
			set { projection = value; }
		}
		// Orthographic, full screen: the screen's half-height spans orthographicSize world units around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w) {
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width, ((w.y - c.y) / orthographicSize + 1f) / 2f * Screen.height, w.z - c.z);
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		// Seen when enabled on an active object and inside the main camera's view.
		public bool isVisible {
			get {
				Camera cam = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || cam == null) return false;
				Vector3 a = cam.ScreenToWorldPoint(Vector3.zero), b = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)), min = bounds.min, max = bounds.max;
				return min.x <= b.x && max.x >= a.x && min.y <= b.y && max.y >= a.y;
			}
		}
	}
	public class MeshRenderer : Renderer {
		public override Bounds bounds {
			get {
				Mesh m = GetComponent<MeshFilter>()?.sharedMesh;
				if (m == null || m.vertices.Length == 0) return base.bounds;
				var b = new Bounds(transform.TransformPoint(m.vertices[0]), Vector3.zero);
				foreach (Vector3 v in m.vertices) b.Encapsulate(transform.TransformPoint(v));
				return b;
			}
		}
	}
	public class MeshFilter : Component {
		public Mesh sharedMesh;
		/// <summary>
		/// Returns the shared mesh itself, and creates an empty one only when none is set. Unity's
		/// mesh property instead gives the filter its own copy of the shared mesh the first time it
		/// is read.
		/// </summary>
		public Mesh mesh { get => sharedMesh ?? (sharedMesh = new Mesh()); set => sharedMesh = value; }
	}

	public class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public Vector3[] vertices { get { return verts; } set { verts = value ?? new Vector3[0]; RecalculateBounds(); } }
		public void RecalculateBounds() {
			bounds = verts.Length == 0 ? new Bounds() : new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) bounds.Encapsulate(v);
		}
		// Normals are not kept: nothing reads them.
		public void RecalculateNormals() { }
	}

	public class Texture : Object {
		public int width = 1, height = 1;
	}
	public class Texture2D : Texture { }
	public class Material : Object { }
	public class Sprite : Object { }

	public class AudioClip : Object { }
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, playOnAwake = true;
		/// <summary>
		/// Nothing plays in this stub, so isPlaying is always false, even right after Play. In
		/// Unity it stays true while the clip is sounding.
		/// </summary>
		public bool isPlaying => false;
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}
}
