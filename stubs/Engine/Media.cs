// Stand-in for the Unity engine: Camera (orthographic maths), Physics raycast against box colliders, and media without output (Sprite, Texture2D, SpriteRenderer, AudioClip, AudioSource, ParticleSystem, Animator).
using System;
using System.Linq;

namespace UnityEngine {

	/// <summary>Always orthographic: the view is orthographicSize high (half) and aspect x that wide, looking along the camera's forward.</summary>
	public class Camera : Behaviour {
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public float aspect => (float)Screen.width / Screen.height;
		/// <summary>The enabled camera on the first active object tagged MainCamera.</summary>
		public static Camera main => Engine.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float h = orthographicSize, w = h * aspect;
			var local = new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			float h = orthographicSize, w = h * aspect;
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((l.x / w + 1f) / 2f * Screen.width, (l.y / h + 1f) / 2f * Screen.height, l.z);
		}
		/// <summary>From the screen point on the near plane along the camera's forward.</summary>
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public static class Physics {
		/// <summary>The nearest enabled collider on an active object whose world bounds the ray passes through.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1) {
			hit = default;
			float best = float.PositiveInfinity;
			foreach (GameObject g in Engine.Live())
				if (g.activeInHierarchy)
					foreach (Collider c in g.GetComponents<Collider>())
						if (c.enabled && c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && d < best) {
							best = d; hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
						}
			return hit.collider != null;
		}
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity) => Raycast(ray, out _, maxDistance);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity) => Raycast(new Ray(origin, direction), out hit, maxDistance);
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		/// <summary>Axis-aligned world bounds of a local box.</summary>
		internal static Bounds World(Transform t, Vector3 center, Vector3 size) {
			Vector3 e = Vector3.Scale(size, t.lossyScale) * 0.5f;
			Quaternion r = t.rotation;
			Vector3 a = r * new Vector3(e.x, 0, 0), b = r * new Vector3(0, e.y, 0), c = r * new Vector3(0, 0, e.z);
			var ext = new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
			return new Bounds(t.TransformPoint(center), ext * 2f);
		}
	}
	public class BoxCollider : Collider {
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds => World(transform, center, size);
	}
	public class Collider2D : Behaviour {
		public Vector2 offset { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}
	/// <summary>As in Unity, the bounds have no depth: z is the object's z.</summary>
	public class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = Vector2.one;
		public override Bounds bounds => World(transform, offset, new Vector3(size.x, size.y, 0));
		static Bounds World(Transform t, Vector2 o, Vector3 s) => Collider.World(t, new Vector3(o.x, o.y, 0), s);
	}

	public class Texture : Object {
		public int width { get; set; }
		public int height { get; set; }
	}
	/// <summary>Holds the bytes it was given (no decoding).</summary>
	public class Texture2D : Texture {
		public byte[] data = new byte[0];
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] bytes) {
			data = bytes ?? new byte[0];
			return data.Length > 0;
		}
	}

	/// <summary>An image part; make a blank one with Sprite.Create("name", width, height).</summary>
	public class Sprite : Object {
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
		/// <summary>Stand-in helper: a blank named sprite of that pixel size.</summary>
		public static Sprite Create(string name, int width, int height) =>
			new Sprite { texture = new Texture2D(width, height) { name = name }, rect = new Rect(0, 0, width, height), pivot = new Vector2(0.5f, 0.5f), name = name };
	}

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}
	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public override Bounds bounds => sprite == null ? base.bounds : Collider.World(transform, Vector3.zero, sprite.bounds.size);
	}

	public class AudioClip : Object {
		public float length { get; set; } = 1f;
		/// <summary>Stand-in helper: a silent named clip.</summary>
		public static AudioClip Create(string name, float length = 1f) => new AudioClip { name = name, length = length };
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => Create(name, (float)lengthSamples / frequency);
	}
	/// <summary>Plays nothing: an enabled source on an active object logs "[sound] &lt;clip name&gt;"; with playOnAwake its clip plays when it is enabled.</summary>
	public class AudioSource : MonoBehaviour {
		public AudioClip clip { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }
		bool CanPlay => enabled && gameObject.activeInHierarchy;
		public void Play() { if (!CanPlay || clip == null) return; isPlaying = true; Debug.Log("[sound] " + clip.name); }
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (CanPlay && c != null) Debug.Log("[sound] " + c.name); }
		public void Stop() => isPlaying = false;
		void OnEnable() { if (playOnAwake) Play(); }
		void OnDisable() => isPlaying = false;
		public void Pause() => isPlaying = false;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() => Play(true);
		public void Play(bool withChildren) => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
	/// <summary>Legacy particle value (unused data holder).</summary>
	public struct Particle { public Vector3 position { get; set; } public float energy { get; set; } public Color color { get; set; } }

	/// <summary>Keeps the parameters it is given.</summary>
	public class Animator : Behaviour {
		readonly System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetTrigger(string name) => parameters[name] = true;
	}
}
