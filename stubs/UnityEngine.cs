// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Rendering): not Unity, only a plain
// scene of objects and components with frames, moving bodies, one perspective camera and PlayerPrefs, so that
// the game's scripts run outside Unity. Engine, Application.levels, Random.InitState and the host-set sizes
// and lengths are for the host (the example and the tests) to play Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

		internal static Vector3 zero => new Vector3(0, 0, 0);
		internal static Vector3 one => new Vector3(1, 1, 1);
		internal float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
		public override bool Equals(object o) => o is Vector3 v && this == v;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	}

	public struct Rect
	{
		/// <summary>
		/// The arguments are dropped here; Unity's Rect keeps position and size.
		/// </summary>
		public Rect(float x, float y, float width, float height) { }
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 extents => size * 0.5f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;

		// The share (0..1) of the way from a to b at which the segment enters the box, or -1.
		internal float Enter(Vector3 a, Vector3 b)
		{
			float near = 0, far = 1;
			Vector3 d = b - a, lo = min, hi = max;
			for (int i = 0; i < 3; i++) {
				float from = Axis(a, i), step = Axis(d, i);
				if (Math.Abs(step) < 1e-9f) {
					if (from < Axis(lo, i) || from > Axis(hi, i)) return -1;
					continue;
				}
				float t1 = (Axis(lo, i) - from) / step, t2 = (Axis(hi, i) - from) / step;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return -1;
			}
			return near;
		}

		static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

		internal float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
	}

	public static class Mathf
	{
		public static float Floor(float f) => (float)Math.Floor(f);
		public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
		/// <summary>
		/// At odd multiples of 180 this gives -180 where Unity gives 180: target 180 and current 0
		/// give (180 + 540) % 360 - 180 = -180.
		/// </summary>
		public static float DeltaAngle(float current, float target) => ((target - current) % 360 + 540) % 360 - 180;
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) => random = new System.Random(seed);
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float fixedTime => time;
		internal static float fixedDeltaTime => 0.02f;
		/// <summary>
		/// Never read here, so setting it to 0 does not pause time or FixedUpdate as it does in
		/// Unity.
		/// </summary>
		public static float timeScale = 1f;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static int sleepTimeout;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool up;

		public static bool GetMouseButtonUp(int button) => button == 0 && up;
	}

	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values => values ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		public static int GetInt(string key) => int.TryParse(GetString(key), out var i) ? i : 0;
		public static void SetInt(string key, int value) => Values[key] = value.ToString();
		public static string GetString(string key) => Values.TryGetValue(key, out var s) ? s : string.Empty;
		public static void SetString(string key, string value) => Values[key] = value;
		public static void DeleteAll() => Values.Clear();
		/// <summary>
		/// The file changes only on Save; Unity also saves PlayerPrefs when the application quits.
		/// </summary>
		public static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
	}

	public static class Application
	{
		public static bool isWebPlayer;
		public static bool quitting;
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();

		public static void ExternalCall(string functionName, params object[] args) => Console.WriteLine("ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

		public static void Quit()
		{
			quitting = true;
			Console.WriteLine("Quit");
		}

		/// <summary>
		/// Builds the level within the call and keeps no object; Unity loads it only after the
		/// current frame and keeps DontDestroyOnLoad objects.
		/// </summary>
		public static void LoadLevel(string name)
		{
			foreach (var o in GameObject.all.ToArray()) Object.Destroy(o);
			levels[name]();
		}
	}

	// The host's side of the engine: one frame at a time, and the player's click.
	public static class Engine
	{
		static Vector3? click;

		public static void Click(float x, float y) => click = new Vector3(x, y);

		/// <summary>
		/// One FixedUpdate and one physics step per frame, 0.02 s each; Unity runs as many fixed
		/// steps as real time needs.
		/// </summary>
		public static void Frame()
		{
			foreach (var p in Live<ParticleSystem>()) if (p.startTime < 0) p.startTime = Time.time;
			Send("Start");
			Send("FixedUpdate");
			var boxes = Boxes();
			foreach (var rb in Live<Rigidbody>()) rb.Move(boxes);
			if (click is Vector3 at) {
				click = null;
				Input.mousePosition = at;
				Input.up = true;
				var cam = Camera.main;
				Vector3 from = cam.transform.position, to = from + (cam.ScreenToWorldPoint(new Vector3(at.x, at.y, 1)) - from) * Camera.farClipPlane;
				var hit = FirstCrossed(Boxes(), from, to, null);
				if (hit) hit.gameObject.Send("OnMouseDown", null);
			}
			Send("Update");
			Input.up = false;
			Time.time += Time.fixedDeltaTime;
		}

		// The nearest renderer that the segment from a to b crosses, outside the hierarchy of skip.
		internal static Renderer FirstCrossed((Renderer, Bounds)[] boxes, Vector3 a, Vector3 b, Transform skip)
		{
			Renderer first = null;
			float nearest = 2;
			foreach (var (r, box) in boxes) {
				var t = box.Enter(a, b);
				if (t >= 0 && t < nearest && r && (skip == null || r.transform.root != skip.root)) {
					nearest = t;
					first = r;
				}
			}
			return first;
		}

		static (Renderer, Bounds)[] Boxes() => Live<Renderer>().Select(r => (r, r.bounds)).ToArray();

		internal static T[] Live<T>() where T : Component =>
			GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

		static void Send(string message)
		{
			foreach (var b in Live<MonoBehaviour>())
				if (b && b.gameObject.activeInHierarchy && b.enabled) {
					if (!b.started) {
						b.started = true;
						b.Call("Start", null);
					}
					if (message != "Start") b.Call(message, null);
				}
		}
	}

	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get => objectName; set => objectName = value; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		/// <summary>
		/// MemberwiseClone leaves List and Dictionary fields shared with the copy unless Copied
		/// replaces them; Unity's copy gets its own serialized lists.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = Copy(source, null, map);
			copy.name = source.name + "(Clone)";
			// Always active here; Unity's clone keeps the original's active state.
			copy.active = true;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						var v = f.GetValue(c);
						if (v is Object o && map.TryGetValue(o, out var m)) f.SetValue(c, m);
						else if (v is Object[] a && a.Any(e => e != null && map.ContainsKey(e))) {
							var b = (Object[])a.Clone();
							for (int i = 0; i < b.Length; i++) if (b[i] != null && map.TryGetValue(b[i], out var e)) b[i] = e;
							f.SetValue(c, b);
						}
					}
			return map[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = (GameObject)source.MemberwiseClone();
			map[source] = copy;
			copy.components = source.components.Select(c => {
				var cc = (Component)c.MemberwiseClone();
				cc.gameObject = copy;
				map[c] = cc;
				return cc;
			}).ToList();
			copy.transform = (Transform)map[source.transform];
			copy.transform.parentTransform = parent;
			copy.transform.children = source.transform.children.Select(ch => Copy(ch.gameObject, copy.transform, map).transform).ToList();
			foreach (var c in copy.components) c.Copied();
			GameObject.all.Add(copy);
			return copy;
		}

		/// <summary>
		/// Takes effect at once; Unity destroys the object only after the current Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (!o) return;
			o.destroyed = true;
			if (o is Component c) c.gameObject.components.Remove(c);
			if (o is GameObject g) {
				foreach (var part in g.components) part.destroyed = true;
				foreach (var child in g.transform.children.ToArray()) Destroy(child.gameObject);
				g.transform.parentTransform?.children.Remove(g.transform);
				GameObject.all.Remove(g);
			}
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
			var result = Array.CreateInstance(type, found.Length);
			found.CopyTo(result, 0);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		/// <summary>
		/// A tag that was never set finds nothing here, where Unity throws for an undefined tag.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public Transform transform { get; internal set; }
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) => active = value;

		/// <summary>
		/// No Awake is called here; Unity calls it before AddComponent returns on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			if (c is Transform t && transform != null) {
				t.SetParent(transform.parent);
				components.Remove(transform);
				transform = t;
			}
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();

		public static GameObject Find(string name) => all.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

		public void SendMessage(string methodName, object value = null)
		{
			if (!Send(methodName, value)) Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		internal bool Send(string methodName, object value) => components.OfType<MonoBehaviour>().ToArray().Select(b => b.Call(methodName, value)).ToArray().Contains(true);

		public void SendMessageUpwards(string methodName, object value = null)
		{
			for (var t = transform; t; t = t.parent)
				t.gameObject.Send(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public Component[] GetComponentsInChildren(Type type) =>
			gameObject.activeInHierarchy ? gameObject.GetComponents(type).Concat(transform.children.SelectMany(c => c.GetComponentsInChildren(type))).ToArray() : new Component[0];

		internal virtual void Copied() { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal bool started;

		internal override void Copied() => started = false;

		/// <summary>
		/// Runs to the end within this call, each yield resuming at once; Unity resumes a coroutine
		/// on later frames or when the yielded request completes.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			while (routine.MoveNext()) { }
		}

		// Calls a message of this script by name, private ones too; false when it has none. As in Unity, an exception
		// that the script throws is logged and play goes on.
		internal bool Call(string methodName, object value)
		{
			if (!messages.TryGetValue((GetType(), methodName), out var m))
				messages[(GetType(), methodName)] = m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
			if (m == null) return false;
			var p = m.GetParameters();
			try {
				m.Invoke(this, p.Length == 0 ? null : new[] { value == null || p[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p[0].ParameterType) });
			} catch (Exception e) {
				Console.Error.WriteLine((e.InnerException ?? e).ToString());
			}
			return true;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		/// <summary>
		/// Rotation, Euler angles and scale are only stored: a child's position adds its parent's
		/// position alone and forward is a separate field, while Unity derives both from rotation
		/// and scale.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		Vector3 eulerAngles;
		public Vector3 localScale = Vector3.one;
		public Vector3 forward = new Vector3(0, 0, 1);

		// Read back from 0 to 360, as Unity gives them.
		public Vector3 localEulerAngles
		{
			get => eulerAngles;
			set => eulerAngles = new Vector3(Degrees(value.x), Degrees(value.y), Degrees(value.z));
		}

		static float Degrees(float angle) => (angle % 360 + 360) % 360;

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public Transform root => parent == null ? this : parent.root;

		public void SetParent(Transform newParent)
		{
			var keep = position;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			position = keep;
		}

		/// <summary>
		/// Sets only forward; Unity's LookAt sets the rotation.
		/// </summary>
		public void LookAt(Vector3 target)
		{
			if (target != position) forward = (target - position).normalized;
		}

		public void LookAt(Transform target) => LookAt(target.position);

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
				if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
			return t;
		}

		public Transform FindChild(string name) => Find(name);

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	public class RectTransform : Transform
	{
	}

	public class Camera : Behaviour
	{
		internal const float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;

		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
		public float aspect => Screen.width / (float)Screen.height;
		float tan => (float)Math.Tan(fieldOfView * Math.PI / 360);

		/// <summary>
		/// This camera faces +z from its position with a 60 degree view whatever its rotation,
		/// unlike Unity's.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) =>
			transform.position + new Vector3((p.x / Screen.width * 2 - 1) * tan * aspect * p.z, (p.y / Screen.height * 2 - 1) * tan * p.z, p.z);

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var d = p - transform.position;
			return new Vector3((d.x / (d.z * tan * aspect) + 1) / 2 * Screen.width, (d.y / (d.z * tan) + 1) / 2 * Screen.height, d.z);
		}
	}

	public static class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			var c = camera.transform.position;
			var tanV = (float)Math.Tan(Camera.fieldOfView * Math.PI / 360);
			var tanH = tanV * camera.aspect;
			return new[] {
				new Plane(new Vector3(1, 0, tanH), c), new Plane(new Vector3(-1, 0, tanH), c),
				new Plane(new Vector3(0, 1, tanV), c), new Plane(new Vector3(0, -1, tanV), c),
				new Plane(new Vector3(0, 0, 1), c + new Vector3(0, 0, Camera.nearClipPlane)),
				new Plane(new Vector3(0, 0, -1), c + new Vector3(0, 0, Camera.farClipPlane)),
			};
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) =>
			planes.All(p => p.GetDistanceToPoint(new Vector3(p.normal.x >= 0 ? bounds.max.x : bounds.min.x, p.normal.y >= 0 ? bounds.max.y : bounds.min.y, p.normal.z >= 0 ? bounds.max.z : bounds.min.z)) >= 0);
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		/// <summary>
		/// No gravity acts here, though Unity's Rigidbody uses it by default.
		/// </summary>
		internal Vector3 velocity;

		// Every body weighs 1.
		public void AddForce(Vector3 force) => velocity = velocity + force * Time.fixedDeltaTime;

		// One fixed step: moves, and tells its object of the first renderer outside its hierarchy that it crossed.
		internal void Move((Renderer, Bounds)[] boxes)
		{
			if (isKinematic || velocity == Vector3.zero) return;
			var from = transform.position;
			var to = from + velocity * Time.fixedDeltaTime;
			transform.position = to;
			var hit = Engine.FirstCrossed(boxes, from, to, transform);
			// Sent on each step whose path crosses or starts inside a renderer's box, and the body
			// keeps moving through it; Unity sends it once when contact begins.
			if (hit) gameObject.Send("OnCollisionEnter", new Collision { gameObject = hit.gameObject });
		}
	}

	public class Renderer : Component
	{
		public Vector3 size = Vector3.one;
		public Material material = new Material();

		/// <summary>
		/// A box of the set size around the position, ignoring mesh, rotation and scale, unlike
		/// Unity's bounds of the rendered mesh.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, size);

		internal override void Copied() => material = new Material(material);
	}

	public class Material : Object
	{
		public Texture mainTexture;

		public Material() { }
		public Material(Material source) => mainTexture = source.mainTexture;
	}

	public class Texture : Object
	{
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Texture
	{
		readonly int width, height;
		byte[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 3];
		}

		// Nothing is rendered here: the screen read is blank.
		public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(pixels);
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
				for (int y = 0; y < height; y++) {
					z.WriteByte(0);
					z.Write(pixels, (height - 1 - y) * width * 3, width * 3);
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

		static void Chunk(Stream s, string type, byte[] data)
		{
			var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xffffffff;
			foreach (var b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian(data.Length));
			s.Write(body);
			s.Write(BigEndian((int)~crc));
		}
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public class Animator : Behaviour
	{
		public Dictionary<string, object> parameters = new Dictionary<string, object>();
		public string state = string.Empty;

		internal override void Copied() => parameters = new Dictionary<string, object>(parameters);

		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public void Play(string stateName) => state = stateName;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		float playedAt = float.NaN;
		AudioClip played;

		public bool isPlaying => played != null && Time.time < playedAt + played.length;

		public void Play()
		{
			played = clip;
			playedAt = Time.time;
		}
	}

	public class ParticleSystem : Component
	{
		public float startLifetime = 1f;
		const int maxParticles = 10;
		internal float startTime = -1;

		internal override void Copied() => startTime = -1;

		/// <summary>
		/// A fixed 10 for startLifetime seconds after the system goes live, then 0, unlike Unity's
		/// count, which follows emission.
		/// </summary>
		public int particleCount => startTime >= 0 && Time.time < startTime + startLifetime ? maxParticles : 0;
	}

	public class WaitForEndOfFrame
	{
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) => files[fieldName] = contents;
	}

	// Posts its form over HTTP at once; on a failure text stays empty.
	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text = string.Empty;

		/// <summary>
		/// Only fields are sent, so AddBinaryData files are dropped, and no error is kept; Unity's
		/// WWW loads in the background, sends files as multipart data and sets error on failure.
		/// </summary>
		public WWW(string url, WWWForm form)
		{
			try {
				text = http.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result.Content.ReadAsStringAsync().Result;
			} catch (Exception) {
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = string.Empty;
	}
}

namespace UnityEngine.Rendering
{
}
