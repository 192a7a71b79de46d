// Plain stand-in of the Unity engine, not Unity: only the members that the scripts of src/ call,
// a UI-only scene (every object carries a RectTransform) and the frame loop, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static Object Instantiate (Object original)
		{
			return ((GameObject)original).copy (null);
		}

		public static void Destroy (Object obj)
		{
			// Unity defers destruction to the end of the frame and can also destroy a component.
			// This stub removes the object and everything under it from the scene at once, and
			// throws on anything but a GameObject.
			GameObject o = (GameObject)obj;
			o.transform.SetParent (null);
			foreach (Transform t in o.transform.tree ())
				Engine.scene.Remove (t.gameObject);
		}
	}

	public class GameObject : Object
	{
		bool active = true;
		readonly List<Component> components = new List<Component> ();
		public Transform transform;

		public GameObject (string name)
		{
			this.name = name;
			transform = new RectTransform { gameObject = this };
			Engine.scene.Add (this);
		}

		// Like Unity's, sees only objects active in the hierarchy.
		public static GameObject Find (string name)
		{
			return Engine.scene.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			// Only the flag changes here. Unity would also call OnEnable or OnDisable on the
			// object's behaviours.
			active = value;
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default (T);
		}

		public T AddComponent<T> () where T : Component, new()
		{
			// Unlike Unity, no Awake is ever called. The first call a behaviour gets is Start,
			// from Engine.frame.
			T c = new T { gameObject = this };
			components.Add (c);
			return c;
		}

		internal IEnumerable<MonoBehaviour> behaviours ()
		{
			return components.OfType<MonoBehaviour> ();
		}

		// An independent copy: its own components, listeners left out, and its own children.
		internal GameObject copy (Transform parent)
		{
			GameObject c = new GameObject (name) { active = active };
			foreach (Component k in components) {
				Component n = k.copy ();
				n.gameObject = c;
				c.components.Add (n);
			}
			c.transform.localPosition = transform.localPosition;
			c.transform.localScale = transform.localScale;
			c.transform.SetParent (parent);
			foreach (Transform child in transform)
				child.gameObject.copy (c.transform);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		internal virtual Component copy ()
		{
			return (Component)MemberwiseClone ();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine (IEnumerator routine)
		{
			Engine.coroutines.Add (new Engine.Routine { owner = this, routine = routine });
			Engine.step (Engine.coroutines [Engine.coroutines.Count - 1]);
		}
	}

	public class Transform : Component, IEnumerable
	{
		public Transform parent;
		readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public int childCount { get { return children.Count; } }

		public Transform Find (string name)
		{
			return children.FirstOrDefault (c => c.gameObject.name == name);
		}

		public void SetParent (Transform p)
		{
			if (parent != null)
				parent.children.Remove (this);
			parent = p;
			if (p != null)
				p.children.Add (this);
		}

		// A copy of the list, so that children can be destroyed while it is enumerated.
		public IEnumerator GetEnumerator ()
		{
			return children.ToList ().GetEnumerator ();
		}

		// This transform and all below it.
		internal IEnumerable<Transform> tree ()
		{
			return new[] { this }.Concat (children.SelectMany (c => c.tree ()));
		}
	}

	public class RectTransform : Transform
	{
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color green { get { return new Color (0, 1, 0); } }
		public static Color red { get { return new Color (1, 0, 0); } }
		public static Color white { get { return new Color (1, 1, 1); } }

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	// Kept in a file, as a phone keeps them: the host names it before the first frame.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object> ();
		static string path;

		public static string file {
			get { return path; }
			set {
				path = value;
				prefs.Clear ();
				if (File.Exists (path))
					foreach (string[] p in File.ReadAllLines (path).Select (l => l.Split ('\t')))
						prefs [p [0]] = p [1] == "s" ? p [2] : p [1] == "i" ? int.Parse (p [2]) : (object)float.Parse (p [2], CultureInfo.InvariantCulture);
			}
		}

		static T get<T> (string key, T value)
		{
			return prefs.TryGetValue (key, out object v) && v is T t ? t : value;
		}

		public static string GetString (string key) { return get (key, ""); }
		public static int GetInt (string key) { return get (key, 0); }
		public static float GetFloat (string key) { return get (key, 0f); }
		public static void SetString (string key, string value) { prefs [key] = value; }
		public static void SetInt (string key, int value) { prefs [key] = value; }
		public static void SetFloat (string key, float value) { prefs [key] = value; }

		public static void Save ()
		{
			File.WriteAllLines (path, prefs.Select (p => p.Key + "\t" + (p.Value is string ? "s" : p.Value is int ? "i" : "f") + "\t" + Convert.ToString (p.Value, CultureInfo.InvariantCulture)));
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4 }

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }

	public enum KeyCode { Escape = 27 }

	public static class Screen
	{
		public static int sleepTimeout;
		/// <summary>
		/// Assigning this only stores the value, while in Unity it rotates the screen.
		/// </summary>
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait = true;
		public static bool autorotateToPortraitUpsideDown = true;
	}

	// The host sets the device's orientation; there is no keyboard.
	public static class Input
	{
		public static DeviceOrientation deviceOrientation;

		public static bool GetKeyUp (KeyCode key)
		{
			return false;
		}
	}

	public static class Application
	{
		/// <summary>
		/// This is always LinuxPlayer, whatever the host runs on. Unity reports the actual
		/// platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static void Quit ()
		{
			Environment.Exit (0);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew ();

		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	// The host registers the prefabs that the scripts load; a registered one leaves the scene.
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> ();

		public static void register (GameObject prefab)
		{
			foreach (Transform t in prefab.transform.tree ())
				Engine.scene.Remove (t.gameObject);
			assets [prefab.name] = prefab;
		}

		public static Object Load (string path)
		{
			return assets.TryGetValue (path, out Object o) ? o : null;
		}

		/// <summary>
		/// This does nothing, unlike Unity, which frees assets that are no longer referenced.
		/// </summary>
		public static void UnloadUnusedAssets ()
		{
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	// Reached on Android only: off Android every call throws.
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject (string className, params object[] args)
		{
		}

		public T GetStatic<T> (string fieldName) { throw new NotSupportedException ("Android only"); }
		public T CallStatic<T> (string methodName, params object[] args) { throw new NotSupportedException ("Android only"); }
		public void Dispose () { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className)
		{
		}
	}

	// The frame loop: Start once before a behaviour's first Update, while its object is active and it is
	// enabled; then Update, the coroutines and LateUpdate every frame.
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public float until;
		}

		public static readonly List<GameObject> scene = new List<GameObject> ();
		internal static readonly List<Routine> coroutines = new List<Routine> ();

		public static void clear ()
		{
			scene.Clear ();
			coroutines.Clear ();
		}

		public static void frame ()
		{
			call ("Start");
			call ("Update");
			foreach (Routine r in coroutines.ToList ())
				if (!r.owner.gameObject.activeInHierarchy)
					coroutines.Remove (r);
				else if (Time.realtimeSinceStartup >= r.until)
					step (r);
			call ("LateUpdate");
		}

		// On each enabled behaviour of an active object, after its Start if it has not started.
		static void call (string name)
		{
			foreach (MonoBehaviour b in scene.ToList ().SelectMany (o => o.behaviours ()))
				if (b.enabled && b.gameObject.activeInHierarchy) {
					if (!b.started) {
						b.started = true;
						invoke (b, "Start");
					}
					if (name != "Start")
						invoke (b, name);
				}
		}

		internal static void step (Routine r)
		{
			try {
				if (!r.routine.MoveNext ())
					coroutines.Remove (r);
				else
					r.until = Time.realtimeSinceStartup + ((r.routine.Current as WaitForSeconds)?.seconds ?? 0);
			} catch (Exception e) {
				coroutines.Remove (r);
				Console.Error.WriteLine (e);
			}
		}

		// Like Unity, an exception in a script is logged and the frame goes on.
		static void invoke (MonoBehaviour b, string name)
		{
			try {
				b.GetType ().GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (b, null);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine (e.InnerException);
			}
		}
	}
}
