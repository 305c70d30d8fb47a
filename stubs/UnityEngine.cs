// Stand-in for the Unity engine: the members the game calls, doing their work and rendering nothing.
// Engine is the host side of it: reset, step one frame (with a tap's input); Input.touches is set by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class HideInInspector : Attribute {
	}

	public class Object {
		public string name;

		/// <summary>
		/// The copy keeps the original's name, unlike Unity, which appends (Clone) to the top
		/// copy's name.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject g = ((GameObject)original).Copy (null);
			g._prefab = false;
			g.transform.localPosition = position;
			Engine.Wake ();
			return g;
		}

		/// <summary>
		/// With t of 0 the object is detached and deactivated at once, unlike Unity, which destroys
		/// it after the current Update loop.
		/// </summary>
		public static void Destroy (Object obj, float t = 0) {
			Engine.Run (null, Kill ((GameObject)obj, t));
		}

		static IEnumerator Kill (GameObject g, float t) {
			if (t > 0) {
				yield return new WaitForSeconds (t);
			}
			g.transform.parent = null;
			g.SetActive (false);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		internal bool _prefab;
		bool _active = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.all.Add (this);
		}

		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (transform.parent == null ? !_prefab : transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value) {
			_active = value;
			Engine.Wake ();
		}

		public T GetComponent<T> () where T : class => components.OfType<T> ().FirstOrDefault ();

		/// <summary>
		/// Awake waits for the first Engine.Step, unlike Unity, which calls it as soon as the
		/// component is added to an active object.
		/// </summary>
		public T AddComponent<T> () where T : Component, new () {
			T c = new T ();
			c.gameObject = this;
			components.Add (c);
			Engine.Wake ();
			return c;
		}

		/// <summary>
		/// A message that no component has a method for is dropped quietly, unlike Unity's default,
		/// which logs a no-receiver error.
		/// </summary>
		public void SendMessage (string methodName, object value = null) {
			foreach (Component c in components.ToArray ()) {
				c.Call (methodName, value);
			}
		}

		public static GameObject Find (string name) => Engine.Live ().FirstOrDefault (g => g.name == name);
		public static GameObject FindGameObjectWithTag (string tag) => FindGameObjectsWithTag (tag).FirstOrDefault ();
		public static GameObject[] FindGameObjectsWithTag (string tag) => Engine.Live ().Where (g => g.tag == tag).ToArray ();

		internal GameObject Copy (Transform parent) {
			GameObject g = (GameObject)MemberwiseClone ();
			g.components = components.Select (c => c.Copy (g)).ToList ();
			g.transform = g.GetComponent<Transform> ();
			g.transform.children = new List<Transform> ();
			g.transform.parent = parent;
			foreach (Transform t in transform) {
				t.gameObject.Copy (g.transform);
			}
			Engine.all.Add (g);
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool _awoken;
		internal bool _started;
		public Transform transform => gameObject.transform;

		internal void Call (string methodName, object value = null) {
			MethodInfo m = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke (this, m.GetParameters ().Length == 0 ? null : new[] { value });
		}

		internal Component Copy (GameObject g) {
			Component c = (Component)MemberwiseClone ();
			c.gameObject = g;
			return c;
		}
	}

	public class MonoBehaviour : Component {
		public void StartCoroutine (IEnumerator routine) {
			Engine.Run (this, routine);
		}
	}

	public class Transform : Component, IEnumerable {
		Transform _parent;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return _parent; }
			set {
				_parent?.children.Remove (this);
				_parent = value;
				value?.children.Add (this);
			}
		}

		public float lossyScale => (_parent == null ? 1 : _parent.lossyScale) * localScale.x;
		public Vector3 position => _parent == null ? localPosition : _parent.position + localPosition * _parent.lossyScale;
		public Transform GetChild (int index) => children[index];
		public IEnumerator GetEnumerator () => children.ToArray ().GetEnumerator ();
	}

	public class Collider2D : Component {
		public Vector2 size;

		/// <summary>
		/// Any two overlapping boxes touch here, unlike Unity, which sends trigger messages only
		/// when one side has a Rigidbody2D.
		/// </summary>
		internal bool Overlaps (Collider2D other) {
			Vector3 a = transform.position, b = other.transform.position;
			float s = transform.lossyScale, o = other.transform.lossyScale;
			return Math.Abs (a.x - b.x) * 2 < size.x * s + other.size.x * o && Math.Abs (a.y - b.y) * 2 < size.y * s + other.size.y * o;
		}
	}

	public class AudioSource : Component {
		public void Play () {
			Debug.Log ("[sound] " + gameObject.name);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 one => new Vector3 (1, 1, 1);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => a * (1 / d);
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp (t, 0, 1);
		public static float Distance (Vector3 a, Vector3 b) => (float)Math.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
	}

	public struct Quaternion {
		public static Quaternion identity => new Quaternion ();
	}

	public struct Touch {
		public Vector2 position;
	}

	public static class Input {
		public static Touch[] touches = new Touch[0];
	}

	public static class Mathf {
		public static int RoundToInt (float f) => (int)Math.Round (f);
		public static int CeilToInt (float f) => (int)Math.Ceiling (f);
		public static float Pow (float f, float p) => (float)Math.Pow (f, p);
		public static float Abs (float f) => Math.Abs (f);
		public static float Clamp (float value, float min, float max) => Math.Clamp (value, min, max);
		public static float MoveTowards (float current, float target, float maxDelta) => current + Clamp (target - current, -maxDelta, maxDelta);
	}

	public static class Random {
		static System.Random _random = new System.Random ();

		public static float Range (float min, float max) => min + (float)_random.NextDouble () * (max - min);
		public static int Range (int min, int max) => _random.Next (min, max);
	}

	public static class Time {
		/// <summary>
		/// Each frame lasts exactly 1/60 s and realtimeSinceStartup counts frames, unlike Unity,
		/// where both follow the real clock.
		/// </summary>
		public static float deltaTime => 1f / 60;
		public static float realtimeSinceStartup => Engine.frame / 60f;
	}

	public static class Screen {
		public static int width => 1080;
		public static int height => 1920;
	}

	public static class PlayerPrefs {
		public static string path = "PlayerPrefs.txt";
		internal static Dictionary<string, string> _prefs;

		static Dictionary<string, string> Prefs => _prefs ??= File.Exists (path) ? File.ReadLines (path).Select (l => l.Split ('=', 2)).ToDictionary (a => a[0], a => a[1]) : new Dictionary<string, string> ();

		public static string GetString (string key) => Prefs.GetValueOrDefault (key, "");

		public static int GetInt (string key) {
			int.TryParse (GetString (key), out int i);
			return i;
		}

		/// <summary>
		/// The file is rewritten on every set, unlike Unity, which writes to disk on
		/// PlayerPrefs.Save or on quit.
		/// </summary>
		public static void SetString (string key, string value) {
			Prefs[key] = value;
			File.WriteAllLines (path, Prefs.Select (p => p.Key + "=" + p.Value));
		}

		public static void SetInt (string key, int value) => SetString (key, value.ToString ());
	}

	public enum TextAnchor {
		UpperLeft
	}

	public struct Color {
		public Color (float r, float g, float b, float a) {
		}
	}

	public struct Rect {
		public Rect (float x, float y, float width, float height) {
		}
	}

	public class GUIStyleState {
		public Color textColor;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState ();
	}

	public static class GUI {
		public static List<string> texts = new List<string> ();

		/// <summary>
		/// Only records the text, unlike Unity, which draws it.
		/// </summary>
		public static void Label (Rect position, string text, GUIStyle style) {
			texts.Add (text);
		}
	}

	public static class Social {
		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			Debug.Log ("[social] achievement " + achievementID + " " + progress);
		}

		public static void ReportScore (long score, string board, Action<bool> callback) {
			Debug.Log ("[social] score " + score + " " + board);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public static class Engine {
		public static List<GameObject> all = new List<GameObject> ();
		public static int frame;
		static bool _loaded;
		static List<(MonoBehaviour owner, IEnumerator routine, float wake)> _routines = new ();
		static HashSet<(Collider2D, Collider2D)> _touching = new ();

		public static void Reset () {
			all.Clear ();
			_routines.Clear ();
			_touching.Clear ();
			frame = 0;
			_loaded = false;
			Input.touches = new Touch[0];
			PlayerPrefs._prefs = null;
		}

		public static GameObject Prefab (string name) {
			GameObject g = new GameObject (name);
			g._prefab = true;
			return g;
		}

		/// <summary>
		/// Triggers are checked after Update and due coroutines, unlike Unity, which runs physics
		/// and trigger messages before Update.
		/// </summary>
		public static void Step (Action input = null) {
			frame++;
			if (!_loaded) {
				_loaded = true;
				Wake ();
			}
			foreach (MonoBehaviour b in Behaviours ()) {
				if (!b._started && b.gameObject.activeInHierarchy) {
					b._started = true;
					b.Call ("Start");
				}
			}
			input?.Invoke ();
			Each ("Update");
			var routines = _routines;
			_routines = new ();
			foreach (var r in routines) {
				if (r.owner != null && !r.owner.gameObject.activeInHierarchy) {
					continue;
				}
				if (r.wake > Time.realtimeSinceStartup) {
					_routines.Add (r);
				} else {
					Run (r.owner, r.routine);
				}
			}
			List<Collider2D> colliders = Live ().SelectMany (g => g.components).OfType<Collider2D> ().ToList ();
			HashSet<(Collider2D, Collider2D)> touching = new ();
			foreach (Collider2D a in colliders) {
				foreach (Collider2D b in colliders) {
					if (a != b && a.Overlaps (b) && touching.Add ((a, b)) && !_touching.Contains ((a, b))) {
						a.gameObject.SendMessage ("OnTriggerEnter2D", b);
					}
				}
			}
			_touching = touching;
			GUI.texts.Clear ();
			Each ("OnGUI");
		}

		internal static void Run (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ()) {
				_routines.Add ((owner, routine, Time.realtimeSinceStartup + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
			}
		}

		internal static void Wake () {
			if (_loaded) {
				foreach (Component c in Live ().SelectMany (g => g.components).ToList ()) {
					if (!c._awoken) {
						c._awoken = true;
						c.Call ("Awake");
					}
				}
			}
		}

		internal static List<GameObject> Live () => all.Where (g => g.activeInHierarchy).ToList ();

		static List<MonoBehaviour> Behaviours () => Live ().SelectMany (g => g.components).OfType<MonoBehaviour> ().ToList ();

		static void Each (string message) {
			foreach (MonoBehaviour b in Behaviours ()) {
				if (b.gameObject.activeInHierarchy) {
					b.Call (message);
				}
			}
		}
	}
}
