// A stand-in for Unity's engine (UnityEngine): only the members that the Water Donuts scripts and the start call,
// a fixed 0.02 s frame loop, plain physics, and a text record of what OnGUI drew in place of a renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}
	public struct Quaternion { public Vector3 eulerAngles; }
	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class Object {
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => o != null && !o.destroyed;
		/// <summary>
		/// Destroy only sets the flag that makes the object test false, and Frame drops flagged
		/// GameObjects from the scene at its end; a flagged component stays on its object and keeps
		/// being called, unlike Unity, which removes it.
		/// </summary>
		public static void Destroy(Object o) => o.destroyed = true;
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var prefab = (GameObject)original;
			var clone = new GameObject { name = prefab.name + "(Clone)", tag = prefab.tag };
			clone.transform.position = position;
			clone.transform.eulerAngles = rotation.eulerAngles;
			foreach (var component in prefab.components) clone.components.Add(component.CloneOnto(clone));
			Engine.scene.Add(clone);
			return clone;
		}
	}
	public class GameObject : Object {
		public string tag;
		public Transform transform = new Transform();
		internal List<Component> components = new List<Component>();
		public Component AddComponent(Type type) {
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.Find(g => g.tag == tag);
	}
	public class Transform {
		public Vector3 position, eulerAngles;
		public void Rotate(Vector3 eulers) => eulerAngles += eulers;
	}
	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
		internal Component CloneOnto(GameObject owner) {
			var clone = (Component)MemberwiseClone();
			clone.gameObject = owner;
			return clone;
		}
	}
	public class Behaviour : Component { public bool enabled = true; internal bool started; }
	public class MonoBehaviour : Behaviour { }
	public class Texture2D : Object { }
	public class AudioClip : Object { }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float drag;
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
			var away = transform.position - (explosionPosition - new Vector3(0, upwardsModifier, 0));
			float distance = away.magnitude;
			if (distance > 0 && distance < explosionRadius)
				velocity += away * (explosionForce * (1 - distance / explosionRadius) * Time.deltaTime / distance);
		}
	}
	public class Collider : Component { public float radius = 0.5f; public bool isTrigger; }
	public static class Physics {
		public static Vector3 gravity;
		public static Collider[] OverlapSphere(Vector3 position, float radius) =>
			Engine.Components<Collider>().Where(c => (c.transform.position - position).magnitude <= radius).ToArray();
	}

	public static class Time {
		public static float timeScale = 1;
		/// <summary>
		/// A fixed 0.02 s frame scaled by timeScale, where Unity measures the real time of each
		/// frame.
		/// </summary>
		public static float deltaTime => 0.02f * timeScale;
	}
	/// <summary>
	/// A fixed 800 by 480 screen, where Unity reports the device's size.
	/// </summary>
	public static class Screen { public const int width = 800, height = 480; }
	public static class Input { public static Vector3 acceleration; }
	public static class AudioListener { public static bool pause; }
	public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static Quaternion rotation => new Quaternion { eulerAngles = new Vector3(random.Next(360), random.Next(360), random.Next(360)) };
	}
	/// <summary>
	/// Values live only in memory for the life of the process, where Unity keeps them between runs.
	/// </summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key) => prefs.GetValueOrDefault(key) as int? ?? 0;
		public static string GetString(string key) => prefs.GetValueOrDefault(key) as string ?? "";
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static bool HasKey(string key) => prefs.ContainsKey(key);
	}
	public static class Application {
		public static void LoadLevel(int index) => Engine.level = index;
		public static void Quit() => Engine.quit = true;
		/// <summary>
		/// Only prints the address, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	public class GUIStyle { public int fontSize; }
	public class GUISkin { public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(); }
	public static class GUI {
		public static GUISkin skin = new GUISkin();
		static readonly Stack<Rect> groups = new Stack<Rect>();
		static Rect Draw(string kind, Rect position, string text) {
			foreach (var group in groups) { position.x += group.x; position.y += group.y; }
			Engine.drawn.Add($"{kind} {position.x:0} {position.y:0} {position.width:0} {position.height:0} {text}");
			return position;
		}
		public static void Label(Rect position, string text) => Draw("label", position, text);
		public static void Label(Rect position, Texture2D image) => Draw("label", position, image?.name);
		public static bool Button(Rect position, Texture2D image) => Button(position, image?.name);
		/// <summary>
		/// Pressed only when the pending tap falls inside the drawn rectangle; the tap is then
		/// cleared, so one tap presses at most one button in a frame.
		/// </summary>
		public static bool Button(Rect position, string text) {
			var on = Draw("button", position, text);
			if (Engine.tap is not Vector3 tap || tap.x < on.x || tap.y < on.y || tap.x > on.x + on.width || tap.y > on.y + on.height) return false;
			Engine.tap = null;
			return true;
		}
		public static string TextField(Rect position, string text, int maxLength) {
			if (Engine.typed != null) text = Engine.typed.Length > maxLength ? Engine.typed.Substring(0, maxLength) : Engine.typed;
			Engine.typed = null;
			Draw("textfield", position, text);
			return text;
		}
		public static void BeginGroup(Rect position) => groups.Push(position);
		public static void EndGroup() => groups.Pop();
	}

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}
	public class WWW {
		public bool isDone;
		public string text = "", error;
		/// <summary>
		/// The request runs synchronously in the constructor, so isDone is already true when it
		/// returns, where Unity's WWW downloads in the background.
		/// </summary>
		public WWW(string url, WWWForm form) {
			try {
				using var client = new HttpClient();
				var response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				response.EnsureSuccessStatusCode();
				text = response.Content.ReadAsStringAsync().Result;
			} catch (Exception e) { error = e.GetBaseException().Message; }
			isDone = true;
		}
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}

	// The host's side, which Unity's player keeps to itself: the levels, the scene, the frame loop,
	// and the typed tap and text that wait for the next OnGUI.
	public static class Engine {
		static Func<GameObject[]>[] levels;
		public static List<GameObject> scene;
		public static List<string> drawn = new List<string>();
		public static Vector3? tap;
		public static string typed;
		public static bool quit;
		internal static int level;
		static readonly HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();

		public static void Run(params Func<GameObject[]>[] levelBuilders) {
			levels = levelBuilders;
			quit = false;
			Input.acceleration = default;
			Load(0);
		}
		static void Load(int index) {
			level = -1;
			inside.Clear();
			scene = levels[index]().ToList();
		}
		internal static List<T> Components<T>() => scene.SelectMany(g => g.components).OfType<T>().ToList();
		static void Call(Component component, string method, params object[] arguments) =>
			component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, arguments);

		public static void Frame() {
			var behaviours = Components<MonoBehaviour>().Where(b => b.enabled).ToList();
			foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
			foreach (var b in behaviours) Call(b, "Update");
			float dt = Time.deltaTime;
			foreach (var body in Components<Rigidbody>()) {
				body.velocity = (body.velocity + Physics.gravity * dt) * (1 - body.drag * dt);
				body.transform.position += body.velocity * dt;
			}
			var colliders = Components<Collider>();
			foreach (var trigger in colliders.Where(c => c.isTrigger))
				foreach (var other in colliders.Where(c => c.rigidbody)) {
					bool within = (other.transform.position - trigger.transform.position).magnitude < trigger.radius;
					if (within ? inside.Add((trigger, other)) : inside.Remove((trigger, other)))
						foreach (var b in trigger.gameObject.components.OfType<MonoBehaviour>()) Call(b, within ? "OnTriggerEnter" : "OnTriggerExit", other);
				}
			drawn.Clear();
			foreach (var b in behaviours) Call(b, "OnGUI");
			tap = null;
			typed = null;
			scene.RemoveAll(g => g.destroyed);
			if (level >= 0) Load(level);
		}
	}
}

// A stand-in for Unity's Standard Assets image effect BlurEffect: it only keeps enabled; no picture is drawn here.
public class BlurEffect : UnityEngine.MonoBehaviour { }
