// Stand-in for the part of Unity's engine (UnityEngine, UnityEngine.UI) that the game's scripts call,
// not Unity itself: objects, components, tags and messages, plus Engine, the frame loop that the start
// and the tests step in Unity's place. Nothing is drawn and no sound is heard: playing a clip logs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public string name { get; set; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b)); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Copies only this object and its own components, not its children, and does not remap
		/// references between the copies. Unity instead clones the whole hierarchy and points
		/// references within it at the clones.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject o = (GameObject)original;
			return o.Copy(o.transform.position, o.transform.rotation);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return ((GameObject)original).Copy(position, rotation); }
		/// <summary>
		/// Removes the object and its children at once, so it compares equal to null on the very
		/// next line. Unity defers the destruction until later in the frame.
		/// </summary>
		public static void Destroy(Object obj) { obj.Remove(); }
		public static void Destroy(Object obj, float t) { Engine.After(obj, t, obj.Remove); }
		internal virtual void Remove() { destroyed = true; }

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.Live().SelectMany(o => o.components).OfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly bool inScene;
		public string tag = "Untagged";
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			transform = new Transform { gameObject = this };
			if (inScene) Engine.scene.Add(this);
		}

		internal bool activeInHierarchy => inScene && !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only runs Awake on components that have not woken yet; unlike Unity, there is no
		/// OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			Wake();
		}

		// Awake for each component here and below that is now active and has not woken yet.
		void Wake()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) c.Wake();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Wake();
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T));
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) c.Wake();
			return c;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
				received |= Engine.Call(b, methodName, value);
			if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, where Unity throws; any
		/// string is also accepted as a tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(o => o.tag == tag).ToArray(); }

		internal GameObject Copy(Vector3 position, Quaternion rotation)
		{
			GameObject copy = new GameObject(name + "(Clone)") { tag = tag, activeSelf = activeSelf };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = transform.localScale;
			copy.transform.localEulerAngles = transform.localEulerAngles;
			foreach (Component c in components) copy.components.Add(c.CopyTo(copy));
			copy.Wake();
			return copy;
		}

		internal override void Remove()
		{
			transform.parent = null;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Remove();
			foreach (Component c in components) c.Remove();
			transform.Remove();
			base.Remove();
			Engine.scene.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

		internal virtual void Wake() { }
		internal virtual Component CopyTo(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal override void Wake()
		{
			if (awoken) return;
			awoken = true;
			Engine.Call(this, "Awake", null);
		}
		internal override Component CopyTo(GameObject owner)
		{
			MonoBehaviour b = (MonoBehaviour)base.CopyTo(owner);
			b.awoken = b.started = false;
			return b;
		}

		public void StartCoroutine(IEnumerator routine) { Engine.Advance(this, routine); }
		public void Invoke(string methodName, float time) { Engine.After(this, time, () => Engine.Call(this, methodName, null)); }
		public static void print(object message) { Debug.Log(message); }
	}

	// Positions are kept local to the parent, so a child moves with it; rotations are not combined.
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation;
		public Vector3 localScale = new Vector3(1, 1, 1);
		/// <summary>
		/// Unlike Unity, rotation and localEulerAngles are separate fields that never update each
		/// other.
		/// </summary>
		public Vector3 localEulerAngles;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		// Setting the parent keeps the world position, as in Unity.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		/// <summary>
		/// Takes the first object tagged MainCamera even if its camera is disabled, where Unity
		/// returns only an enabled camera.
		/// </summary>
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public void Play() { Debug.Log(gameObject.name + " plays " + clip.name + (loop ? ", looped" : "")); }
		public void PlayOneShot(AudioClip clip) { Debug.Log(gameObject.name + " plays " + clip.name); }
	}

	public class HideInInspector : Attribute { }

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float length = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
			if (length <= maxDistanceDelta || length == 0) return target;
			float k = maxDistanceDelta / length;
			return new Vector3(current.x + d.x * k, current.y + d.y * k, current.z + d.z * k);
		}

		public override string ToString() { return FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})"); }
	}

	public struct Quaternion { }

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color green => new Color(0, 1, 0, 1);
		public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public override string ToString() { return FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})"); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		internal static float time;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Resources
	{
		// The asset shipped at Resources/path (any extension) beside the program, as a prefab, or null.
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			bool shipped = Directory.Exists(dir) && Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Length > 0;
			return shipped ? new GameObject(Path.GetFileName(path), false) : null;
		}
	}

	/// <summary>
	/// Kept in memory only and emptied by Engine.Clear, unlike Unity, which saves the values to
	/// disk between runs.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
	}

	// The engine's part, not Unity API: the scene, the frame loop and the timers behind Invoke,
	// coroutines and delayed Destroy, all on scaled time.
	public static class Engine
	{
		public const float frameTime = 0.02f;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<(Object owner, float due, Action action)> timers = new List<(Object, float, Action)>();

		// An object kept out of the scene, as a prefab is: not updated, not found, copied by Instantiate.
		public static GameObject Prefab(string name) { return new GameObject(name, false); }

		// One frame: pending Starts, then Updates, then the timers that are due.
		public static void Step()
		{
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Running().Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start", null);
			}
			foreach (MonoBehaviour b in Running().Where(b => b.started && b)) Call(b, "Update", null);
			foreach (var t in timers.ToArray())
				if (!t.owner || t.due <= Time.time)
				{
					timers.Remove(t);
					if (t.owner) t.action();
				}
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / frameTime); i > 0; i--) Step();
		}

		// Destroys the whole scene and resets time and PlayerPrefs, as a new run of the game.
		public static void Clear()
		{
			foreach (GameObject o in scene.ToArray()) o.Remove();
			timers.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			PlayerPrefs.values.Clear();
		}

		internal static GameObject[] Live() { return scene.Where(o => o.activeInHierarchy).ToArray(); }
		static MonoBehaviour[] Running() { return Live().SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToArray(); }

		internal static void After(Object owner, float delay, Action action) { timers.Add((owner, Time.time + delay, action)); }

		// Runs a coroutine up to its next yield, and on from there when its wait is over.
		internal static void Advance(MonoBehaviour owner, IEnumerator routine)
		{
			// A coroutine stops here only when its owner is destroyed, not when its object is
			// deactivated as in Unity. Any yield other than WaitForSeconds resumes after no delay.
			if (owner && routine.MoveNext())
				After(owner, routine.Current is WaitForSeconds w ? w.seconds : 0, () => Advance(owner, routine));
		}

		internal static bool Call(MonoBehaviour b, string methodName, object value)
		{
			MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return false;
			m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public float fillAmount = 1;
		public Color color = new Color(1, 1, 1, 1);
	}
}
