// Stand-in for UnityEngine's services and built-in components: Time, Screen, Application, Input, Camera, Resources,
// Debug, WWW, Animator, audio, renderers, 2D colliders and Physics2D.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Time moves only when the host calls Advance. In Unity the engine advances time, deltaTime
	/// and frameCount itself every frame.
	/// </summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; }
		internal static void Advance(float dt) { time += dt; deltaTime = dt; frameCount++; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is a fixed 2048 by 1536 that code can assign. In Unity, Screen.width and
		/// height are read-only and report the real display.
		/// </summary>
		public static int width = 2048;
		public static int height = 1536;
	}

	public enum SystemLanguage { English, German, French, Spanish, Italian, Dutch, Danish, Swedish, Norwegian, Finnish, Portuguese, Russian, Polish, Turkish, Japanese, Chinese, Korean, Unknown }

	public static class Application
	{
		/// <summary>
		/// Here this is a settable field under the system temp folder. In Unity it is a read-only
		/// property that names the platform's own data folder.
		/// </summary>
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-save");
		public static bool isEditor = false;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate;
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		/// <summary>The touches of this frame, set by the host; the mouse calls follow the first one, as on a device.</summary>
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get { return touches.Length > 0 ? (Vector3)touches[0].position : Vector3.zero; } }
		/// <summary>
		/// The button argument is ignored, so every button reads the first touch. Unity tells the
		/// mouse buttons apart.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return touches.Length > 0 && touches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return touches.Length > 0 && touches[0].phase == TouchPhase.Ended; }
		public static bool GetMouseButton(int button) { return touches.Length > 0 && touches[0].phase != TouchPhase.Ended && touches[0].phase != TouchPhase.Canceled; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Color backgroundColor;
		/// <summary>The first enabled camera of the scene.</summary>
		public static Camera main
		{
			get
			{
				// No tag is checked here. In Unity, Camera.main is the first enabled camera tagged
				// MainCamera.
				List<Camera> cams = new List<Camera>();
				foreach (GameObject root in Engine.roots.ToArray()) Engine.Collect(root, cams, false);
				return cams.Find(c => c.enabled);
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / unit + Screen.width / 2f, (w.y - c.y) / unit + Screen.height / 2f, w.z - c.z);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public TextAsset(byte[] data) { bytes = data; text = System.Text.Encoding.UTF8.GetString(data); }
		public override string ToString() { return text; }
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
	}

	public static class Resources
	{
		/// <summary>Prefabs by their Resources path, registered by the host.</summary>
		public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static void Register(string path, GameObject prefab)
		{
			Engine.MakeAsset(prefab);
			prefabs[path] = prefab;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			GameObject prefab;
			if (type.IsAssignableFrom(typeof(GameObject)) && prefabs.TryGetValue(path, out prefab)) return prefab;
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".xml", ".txt", ".bytes" })
				{
					string file = Path.Combine(folder, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file));
				}
			// A sprite or texture comes back under any path, even with no file behind it. Unity
			// returns null for an asset it cannot find.
			if (type == typeof(Sprite)) return new Sprite { name = path };
			if (type == typeof(Texture2D)) return new Texture2D(1, 1) { name = path };
			return null;
		}
		public static void UnloadAsset(Object asset) { }
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A web request handed to .NET's HttpClient, which honours the standard proxy settings.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> task;
		string failure;

		public WWW(string url)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage response = await client.GetAsync(url);
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					return await response.Content.ReadAsByteArrayAsync();
				}
				catch (Exception e)
				{
					failure = e.Message;
					return new byte[0];
				}
			});
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? task.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return bytes.Length > 0 ? new Texture2D(1, 1) { name = url } : null; } }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	/// <summary>What a state's clip does when it has played: the message its event sends, and the state it goes on to.</summary>
	public class AnimationClipInfo
	{
		public float length;
		public string message;
		public string next;
	}

	public class Animator : Behaviour
	{
		/// <summary>The clips of this Animator's states, named by the host, with a trigger's target state as "trigger:NAME".</summary>
		public Dictionary<string, AnimationClipInfo> clips = new Dictionary<string, AnimationClipInfo>();
		public bool applyRootMotion;
		public string state = "";
		float stateTime;
		bool played;

		public void Play(string stateName) { state = stateName; stateTime = 0; played = false; }
		/// <summary>
		/// The layer and normalizedTime are ignored, so the state always starts from its beginning.
		/// Unity starts at the normalized time given.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
		public void StopPlayback() { }
		public void SetTrigger(string name)
		{
			AnimationClipInfo target;
			if (clips.TryGetValue("trigger:" + name, out target)) Play(target.next);
		}
		public void ResetTrigger(string name) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }

		internal override void Tick()
		{
			AnimationClipInfo clip;
			if (played || !clips.TryGetValue(state, out clip)) return;
			stateTime += Time.deltaTime;
			if (stateTime < clip.length) return;
			played = true;
			string playing = state;
			if (clip.message != null) gameObject.SendMessage(clip.message, SendMessageOptions.DontRequireReceiver);
			if (clip.next != null && state == playing) Play(clip.next);
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		bool playing;
		/// <summary>
		/// Playing never ends by itself here, because no clip length is kept. In Unity a clip that
		/// does not loop stops at its end.
		/// </summary>
		public bool isPlaying { get { return playing && enabled && gameObject.activeInHierarchy; } }
		public void Play() { if (enabled && gameObject.activeInHierarchy) playing = true; }
		public void Stop() { playing = false; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Bounds bounds
		{
			get
			{
				Vector3 size = sprite == null ? Vector3.zero : sprite.bounds.size;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
			}
		}
	}

	public class TrailRenderer : Renderer { }

	public class Collider : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Rect2 Box() { return new Rect2(); }
	}

	internal struct Rect2
	{
		public float xMin, yMin, xMax, yMax;
		public bool Contains(Vector2 p) { return p.x >= xMin && p.x <= xMax && p.y >= yMin && p.y <= yMax; }
		public bool Overlaps(Rect2 o) { return xMin < o.xMax && o.xMin < xMax && yMin < o.yMax && o.yMin < yMax; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Rect2 Box()
		{
			Vector3 s = transform.lossyScale;
			Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
			float w = Math.Abs(size.x * s.x) / 2, h = Math.Abs(size.y * s.y) / 2;
			return new Rect2 { xMin = c.x - w, xMax = c.x + w, yMin = c.y - h, yMax = c.y + h };
		}
	}

	/// <summary>
	/// This body has no simulation here. Unity moves a Rigidbody2D under gravity and forces.
	/// </summary>
	public class Rigidbody2D : Component
	{
	}

	public struct Ray2D
	{
		public Vector2 origin, direction;
		public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Boxes", "StaticBoxes", "Platform", "Cursor" };
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
		public static int GetMask(params string[] layers) { int m = 0; foreach (string l in layers) m |= 1 << NameToLayer(l); return m; }
	}

	public static class Physics2D
	{
		/// <summary>Every layer but "Ignore Raycast", as in Unity.</summary>
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		internal static void Reset() { touching.Clear(); }

		static List<Collider2D> Colliders(int layerMask)
		{
			List<Collider2D> all = new List<Collider2D>();
			foreach (GameObject root in Engine.roots.ToArray()) Engine.Collect(root, all, false);
			return all.FindAll(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
			return hits.Length > 0 ? hits[0] : new RaycastHit2D();
		}
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }

		/// <summary>The colliders along the ray, nearest first; one the ray starts inside is hit at distance 0.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 d = direction.normalized;
			foreach (Collider2D c in Colliders(layerMask))
			{
				Rect2 r = c.Box();
				float t0 = 0, t1 = distance;
				if (!Slab(origin.x, d.x, r.xMin, r.xMax, ref t0, ref t1) || !Slab(origin.y, d.y, r.yMin, r.yMax, ref t0, ref t1)) continue;
				hits.Add(new RaycastHit2D { collider = c, distance = t0, point = origin + d * t0 });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
		{
			if (Math.Abs(d) < 1e-7f) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			if (a > b) { float s = a; a = b; b = s; }
			t0 = Math.Max(t0, a);
			t1 = Math.Min(t1, b);
			return t0 <= t1;
		}

		/// <summary>Trigger messages between overlapping colliders, one of which is a trigger and one has a Rigidbody2D.</summary>
		internal static void Triggers(List<Behaviour> all)
		{
			List<Collider2D> colliders = all.FindAll(b => b is Collider2D && b.enabled).ConvertAll(b => (Collider2D)b);
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			foreach (Collider2D a in colliders)
			{
				if (a.GetComponent<Rigidbody2D>() == null) continue;
				Rect2 ra = a.Box();
				foreach (Collider2D b in colliders)
				{
					if (a == b || (!a.isTrigger && !b.isTrigger) || !ra.Overlaps(b.Box())) continue;
					now.Add((a, b));
					string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
					a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
				}
			}
			// Pairs that stop overlapping are dropped silently. No OnTriggerExit2D is sent, unlike
			// Unity.
			touching.Clear();
			touching.UnionWith(now);
		}
	}
}
