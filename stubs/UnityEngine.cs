// Stand-in for the game engine (UnityEngine): only the members the game's scripts call, plus Engine,
// the player loop that a real engine runs (wake, frames, coroutines, Invoke, triggers). No renderer,
// no physics engine: colliders are circles, rotation is about z only, audio sources only log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEditor { }
namespace UnityEngine.SceneManagement { }

namespace UnityEngine
{
	public class SerializeField : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float)Math.Sqrt(Dot(this, this));
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) =>
			new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Angle(Vector3 a, Vector3 b) {
			double m = a.magnitude * b.magnitude;
			return m == 0 ? 0 : (float)(Math.Acos(Math.Clamp(Dot(a, b) / m, -1, 1)) * 180 / Math.PI);
		}
		// Rotated by degrees about z, counter-clockwise.
		internal Vector3 RotateZ(float degrees) {
			double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
			return new Vector3((float)(x * c - y * s), (float)(x * s + y * c), z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
	}

	public static class Random
	{
		internal static System.Random source = new System.Random();
		public static int Range(int min, int max) => source.Next(min, max);
		public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Equals the game clock here, so it advances only with Engine frames; Unity's counts real
		/// time since startup.
		/// </summary>
		public static float realtimeSinceStartup => time;
	}

	public static class Input
	{
		internal static bool fire;
		/// <summary>
		/// Any name but Fire1 gives false here; Unity throws an ArgumentException for a button that
		/// is not set up.
		/// </summary>
		public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && fire;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size here; Unity reports the actual screen.
		/// </summary>
		public static int width = 720, height = 1280;
	}

	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public readonly Transform transform;
		readonly List<Component> components = new List<Component>();

		/// <summary>
		/// Unity's constructor takes component types after the name; here the second argument is
		/// the parent transform.
		/// </summary>
		public GameObject(string name, Transform parent = null) {
			this.name = name;
			transform = AddComponent<Transform>();
			transform.parent = parent;
			Engine.objects.Add(this);
		}
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes here: no OnEnable, OnDisable or Awake is called, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public override string ToString() => $"{name} active={activeSelf}";
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		Vector3 euler;
		// Read back in 0 to 360, as the engine does.
		public Vector3 localEulerAngles {
			get { return euler; }
			set { euler = new Vector3(value.x, value.y, ((value.z % 360) + 360) % 360); }
		}
		float angle => euler.z + (parent == null ? 0 : parent.angle);
		public Vector3 up => Vector3.up.RotateZ(angle);
		public Vector3 position => parent == null ? localPosition : parent.position + localPosition.RotateZ(parent.angle);
	}

	// A circle of the given radius round its object's world position.
	public class Collider : Component
	{
		public bool enabled = true;
		public float radius = 0.5f;
	}

	public class Camera : Component
	{
		public Color backgroundColor;
	}

	public class AudioClip
	{
		public string name;
	}

	// A device: keeps its state and says what it plays.
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		string who => gameObject.name + "#" + (Array.IndexOf(gameObject.GetComponents<AudioSource>(), this) + 1);
		public void Play() { isPlaying = true; Debug.Log($"[audio] {who} plays {clip?.name} loop={loop}"); }
		public void Stop() { isPlaying = false; Debug.Log($"[audio] {who} stops {clip?.name}"); }
		public void PlayOneShot(AudioClip clip) { Debug.Log($"[audio] {who} one-shot {clip?.name}"); }
		public override string ToString() => $"{who} clip={clip?.name} playing={isPlaying} loop={loop} volume={volume}";
	}

	public class Texture2D
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public override string ToString() => $"Texture2D {width}x{height}";
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	// Reads file:// and http:// addresses; the request is done when the constructor returns.
	public class WWW : IDisposable
	{
		public string error;
		byte[] data;

		public WWW(string url) {
			try {
				if (string.IsNullOrEmpty(url))
					error = "Empty URL";
				else if (url.StartsWith("file://"))
					data = File.ReadAllBytes(new Uri(url).LocalPath);
				else
					using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
						data = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
			} catch (Exception e) {
				error = e.Message;
			}
		}

		// Sized from the PNG header; null when the data is no PNG.
		public Texture2D texture {
			get {
				if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
					return null;
				Func<int, int> be = i => data[i] << 24 | data[i + 1] << 16 | data[i + 2] << 8 | data[i + 3];
				return new Texture2D(be(16), be(20));
			}
		}

		public void Dispose() { data = null; }
	}

	public class MonoBehaviour : Component
	{
		class Routine { public IEnumerator body; public string name; public object wait; public float until; public int frame; }
		readonly List<Routine> routines = new List<Routine>();
		readonly List<KeyValuePair<float, string>> invokes = new List<KeyValuePair<float, string>>();

		public void StartCoroutine(IEnumerator routine) { Step(new Routine { body = routine }); }
		public void StartCoroutine(string methodName) {
			Step(new Routine { body = (IEnumerator)Engine.Call(this, methodName), name = methodName });
		}
		public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.name == methodName); }
		public void Invoke(string methodName, float time) {
			invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName));
		}

		void Step(Routine r) {
			routines.Remove(r);
			if (!r.body.MoveNext())
				return;
			r.wait = r.body.Current;
			r.until = Time.time + (r.wait is WaitForSeconds w ? w.seconds : 0);
			r.frame = Engine.frame;
			routines.Add(r);
		}

		// Resumes what is due this frame: coroutines after a frame or their seconds, then Invoke calls.
		internal void Tick() {
			foreach (Routine r in routines.ToArray())
				if (routines.Contains(r) && (r.wait is WaitForSeconds ? Time.time >= r.until : Engine.frame > r.frame))
					Step(r);
			foreach (var call in invokes.Where(i => Time.time >= i.Key).ToArray()) {
				invokes.Remove(call);
				Engine.Call(this, call.Value);
			}
		}
	}

	// The engine's player loop for a loaded scene: what a real engine does between the scripts.
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		const float frameTime = 1 / 60f;
		public static int frame { get; private set; }
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<MonoBehaviour> Behaviours(bool activeOnly) =>
			objects.Where(o => !activeOnly || o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();

		// Calls a script's method by name, if it has one.
		internal static object Call(MonoBehaviour target, string name, params object[] args) {
			MethodInfo m = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, args.Select(a => a.GetType()).ToArray(), null);
			return m?.Invoke(target, args);
		}

		// Awake and OnEnable of each object in scene order, then Start of each.
		public static void Wake() {
			foreach (MonoBehaviour b in Behaviours(true)) {
				Call(b, "Awake");
				Call(b, "OnEnable");
			}
			// An IEnumerator Start runs as a coroutine.
			foreach (MonoBehaviour b in Behaviours(true))
				if (Call(b, "Start") is IEnumerator start)
					b.StartCoroutine(start);
		}

		public static void Frame(bool tap = false) {
			frame++;
			Time.deltaTime = frameTime;
			Time.time += frameTime;
			Input.fire = tap;
			Triggers();
			foreach (MonoBehaviour b in Behaviours(true))
				Call(b, "Update");
			// Coroutines and Invoke calls are ticked on inactive objects too; in Unity,
			// deactivating an object stops its coroutines.
			foreach (MonoBehaviour b in Behaviours(false))
				b.Tick();
			Input.fire = false;
		}

		public static void Run(float seconds) {
			for (float end = Time.time + seconds - frameTime / 2; Time.time < end;)
				Frame();
		}

		// OnDisable of every script, then an empty scene and a clock at 0, as when the program ends.
		public static void Unload() {
			foreach (MonoBehaviour b in Behaviours(false))
				Call(b, "OnDisable");
			objects.Clear();
			touching.Clear();
			Time.time = 0;
			frame = 0;
		}

		// Enabled colliders on active objects that start or stop overlapping get OnTriggerEnter or
		// OnTriggerExit; a pair is dropped without a call when one of them is disabled.
		static void Triggers() {
			Collider[] live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider>())
				.Where(c => c.enabled).ToArray();
			touching.RemoveWhere(p => !live.Contains(p.Item1) || !live.Contains(p.Item2));
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length; j++) {
					Collider a = live[i], b = live[j];
					// Any two enabled colliders trigger here, with no trigger flag and no
					// Rigidbody needed, unlike Unity's trigger messages.
					bool overlap = (a.transform.position - b.transform.position).magnitude < a.radius + b.radius;
					if (overlap == touching.Contains((a, b)))
						continue;
					string message = overlap ? "OnTriggerEnter" : "OnTriggerExit";
					if (overlap) touching.Add((a, b)); else touching.Remove((a, b));
					foreach (MonoBehaviour s in a.gameObject.GetComponents<MonoBehaviour>()) Call(s, message, b);
					foreach (MonoBehaviour s in b.gameObject.GetComponents<MonoBehaviour>()) Call(s, message, a);
				}
		}
	}
}
