// Stand-in for the Unity engine (UnityEngine, 4.x API), which no registry serves: only the members
// that src/ calls, and Engine, the frame loop that the host (example/) runs in the engine's place.
// It draws, sounds and simulates nothing: components hold the state that the scripts set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine {

	/// <summary>
	/// The host's side of the engine: the running scene, the scene builder and the frame.
	/// </summary>
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject> ();
		public static Action<string> build;
		internal static string level;

		public static void Reset () {
			scene.Clear ();
			level = null;
			PlayerPrefs.saved.Clear ();
			Time.now = 0;
			Time.timeScale = 1;
			Input.acceleration = new Vector3 ();
			AudioListener.pause = false;
			Advertisement.result = ShowResult.Finished;
			JoysticketSDK.Instance = new JoysticketSDK ();
		}

		/// <summary>
		/// Takes an object and its children out of the running scene, to serve as a prefab.
		/// </summary>
		public static GameObject Prefab (GameObject prefab) {
			scene.Remove (prefab);
			foreach (var child in prefab.transform.children)
				Prefab (child.gameObject);
			return prefab;
		}

		public static void Step (float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			Time.now += Time.deltaTime;
			var all = scene.SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ();
			foreach (var b in all.Where (b => !b.awoken && Live (b))) {
				b.awoken = true;
				Call (b, "Awake", null);
			}
			// Start runs even for a disabled behaviour here, unlike Unity, which calls Start only
			// once the behaviour is enabled.
			foreach (var b in all.Where (b => !b.started && Live (b))) {
				b.started = true;
				Call (b, "Start", null);
			}
			// FixedUpdate runs exactly once per Step whatever Time.timeScale is, unlike Unity,
			// where the number of fixed steps per frame follows scaled time.
			foreach (var message in new[] { "FixedUpdate", "Update" })
				foreach (var b in all.Where (b => b.enabled && Live (b)))
					Call (b, message, null);
			foreach (var b in all) {
				if (!Live (b))
					b.routines.Clear ();
				foreach (var routine in b.routines.ToList ()) {
					var wait = routine.Current as WaitForSeconds;
					if ((wait == null || wait.until <= Time.now) && !routine.MoveNext ())
						b.routines.Remove (routine);
				}
			}
			if (level != null) {
				var name = level;
				level = null;
				foreach (var g in scene.ToList ())
					Object.Destroy (g);
				build (name);
			}
		}

		static bool Live (MonoBehaviour b) {
			return !b.destroyed && b.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Calls a message or method by name, private ones included; null where there is none.
		/// </summary>
		public static object Call (Object target, string method, object value) {
			var m = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m == null ? null : m.Invoke (target, BindingFlags.DoNotWrapExceptions, null, value == null ? null : new[] { value }, null);
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Copies an object with its children and components; public references to parts of the
		/// original point to the copy's own parts.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var parts = new Dictionary<Object, Object> ();
			// The cast throws for anything but a GameObject, unlike Unity, which also accepts
			// components and assets.
			var copy = Copy ((GameObject)original, null, parts);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var part in parts.Values.OfType<Component> ())
				foreach (var field in part.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public)) {
					var value = field.GetValue (part) as Object;
					if (value != null && parts.ContainsKey (value))
						field.SetValue (part, parts [value]);
				}
			return copy;
		}

		static GameObject Copy (GameObject original, Transform parent, Dictionary<Object, Object> parts) {
			var copy = new GameObject (original.name);
			copy.tag = original.tag;
			// A copied root is always active, unlike Unity, where a clone of an inactive object
			// stays inactive.
			copy.SetActive (original.activeSelf || parent == null);
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			parts [original] = copy;
			parts [original.transform] = copy.transform;
			foreach (var part in original.components.Skip (1)) {
				var clone = (Component)part.MemberwiseClone ();
				clone.gameObject = copy;
				var b = clone as MonoBehaviour;
				if (b != null) {
					b.awoken = b.started = false;
					b.routines = new List<IEnumerator> ();
				}
				copy.components.Add (clone);
				parts [part] = clone;
			}
			foreach (var child in original.transform.children)
				Copy (child.gameObject, copy.transform, parts);
			return copy;
		}

		/// <summary>
		/// Takes effect at once: the object gets no more messages and leaves the scene.
		/// </summary>
		public static void Destroy (Object obj) {
			// Unity, unlike this, destroys only after the current Update loop.
			obj.destroyed = true;
			var part = obj as Component;
			if (part != null)
				part.gameObject.components.Remove (part);
			var g = obj as GameObject;
			if (g == null)
				return;
			Engine.scene.Remove (g);
			foreach (var c in g.components.ToList ())
				Destroy (c);
			foreach (var child in g.transform.children)
				Destroy (child.gameObject);
		}

		public static T[] FindObjectsOfType<T> () where T : Component {
			// Components on inactive objects are returned too, unlike Unity, which leaves out
			// objects that are not active.
			return Engine.scene.SelectMany (g => g.components.OfType<T> ()).ToArray ();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform> ();
			Engine.scene.Add (this);
		}

		public GameObject gameObject { get { return this; } }
		public Collider collider { get { return GetComponent<Collider> (); } }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// No OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive (bool value) {
			activeSelf = value;
		}

		public bool CompareTag (string tag) {
			return this.tag == tag;
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent (typeof(T));
		}

		/// <summary>
		/// Awake waits for the next Engine.Step, unlike Unity, which calls it inside AddComponent
		/// on an active object.
		/// </summary>
		public Component AddComponent (Type type) {
			var part = (Component)Activator.CreateInstance (type);
			part.gameObject = this;
			components.Add (part);
			return part;
		}

		public T GetComponent<T> () where T : Component {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () where T : Component {
			return components.OfType<T> ().ToArray ();
		}

		public void SendMessage (string methodName, object value) {
			foreach (var b in GetComponents<MonoBehaviour> ())
				Engine.Call (b, methodName, value);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			// A tag nobody uses gives an empty array here, unlike Unity, which throws for a tag
			// that is not defined.
			return Engine.scene.Where (g => g.tag == tag && g.activeInHierarchy).ToArray ();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public Animation animation { get { return GetComponent<Animation> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInParent<T> () where T : Component {
			var found = GetComponent<T> ();
			return found != null || transform.parent == null ? found : transform.parent.GetComponentInParent<T> ();
		}

		public T GetComponentInChildren<T> () where T : Component {
			var found = GetComponent<T> ();
			foreach (var child in transform.children)
				found = found ?? child.GetComponentInChildren<T> ();
			return found;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public List<Transform> children = new List<Transform> ();
		Transform up;

		public Transform parent {
			get { return up; }
			set {
				if (up != null)
					up.children.Remove (this);
				up = value;
				if (up != null)
					up.children.Add (this);
			}
		}

		public Vector3 position {
			get { return up == null ? localPosition : up.position + up.rotation * localPosition; }
			set { localPosition = up == null ? value : Quaternion.Inverse (up.rotation) * (value - up.position); }
		}

		public Quaternion rotation {
			get { return up == null ? localRotation : up.rotation * localRotation; }
			set { localRotation = up == null ? value : Quaternion.Inverse (up.rotation) * value; }
		}

		public void Translate (Vector3 translation) {
			position = position + rotation * translation;
		}

		public void Translate (float x, float y, float z) {
			Translate (new Vector3 (x, y, z));
		}

		public void Rotate (float xAngle, float yAngle, float zAngle) {
			localRotation = localRotation * Quaternion.Euler (xAngle, yAngle, zAngle);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal List<IEnumerator> routines = new List<IEnumerator> ();

		/// <summary>
		/// Runs the routine to its first yield, then on in the frames when its wait is over.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext ())
				routines.Add (routine);
		}

		public void StartCoroutine (string methodName) {
			StartCoroutine ((IEnumerator)Engine.Call (this, methodName, null));
		}

		public void Invoke (string methodName, float time) {
			StartCoroutine (CallLater (methodName, time));
		}

		IEnumerator CallLater (string methodName, float time) {
			yield return new WaitForSeconds (time);
			Engine.Call (this, methodName, null);
		}
	}

	public class WaitForSeconds {
		internal double until;

		public WaitForSeconds (float seconds) {
			until = Time.now + seconds;
		}
	}

	public static class Time {
		internal static double now;
		public static float deltaTime;
		public static float timeScale = 1;
		public static float time { get { return (float)now; } }
	}

	public static class Application {
		/// <summary>
		/// The scene changes at the end of the frame.
		/// </summary>
		public static void LoadLevel (string name) {
			Engine.level = name;
		}
	}

	public static class PlayerPrefs {
		public static SortedDictionary<string, object> saved = new SortedDictionary<string, object> ();

		public static int GetInt (string key) {
			object value;
			return saved.TryGetValue (key, out value) && value is int ? (int)value : 0;
		}

		public static float GetFloat (string key) {
			object value;
			return saved.TryGetValue (key, out value) && value is float ? (float)value : 0;
		}

		public static void SetInt (string key, int value) {
			saved [key] = value;
		}

		public static void SetFloat (string key, float value) {
			saved [key] = value;
		}

		public static bool HasKey (string key) {
			return saved.ContainsKey (key);
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		public static float Range (float min, float max) {
			return min + (float)random.NextDouble () * (max - min);
		}
	}

	public static class Input {
		public static Vector3 acceleration;
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class AudioListener {
		public static bool pause;
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public class Renderer : Component {
		public Material material = new Material ();
	}

	public class Material {
		public Vector2 mainTextureOffset;
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class AudioClip : Object {
	}

	public class Sprite : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool isPlaying;
		public bool mute;
		public float pitch = 1;

		public void Play () {
			// isPlaying stays true until Stop, unlike Unity, where it turns false when a clip that
			// does not loop ends.
			isPlaying = true;
		}

		public void Stop () {
			isPlaying = false;
		}

		/// <summary>
		/// Nothing is recorded, unlike Unity, which plays the clip; Report cannot see a one-shot
		/// sound.
		/// </summary>
		public void PlayOneShot (AudioClip clip) {
		}
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> flags = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value) {
			flags [name] = value;
		}

		public bool GetBool (string name) {
			bool value;
			return flags.TryGetValue (name, out value) && value;
		}
	}

	public class Animation : Behaviour {
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public bool enableEmission = true;

		public void Play () {
			isPlaying = true;
		}
	}

	public struct Vector2 {
		public float x, y;

		public static implicit operator Vector2 (Vector3 v) {
			return new Vector2 { x = v.x, y = v.y };
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }

		public static Vector3 operator * (Vector3 v, float f) {
			return new Vector3 (v.x * f, v.y * f, v.z * f);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public struct Quaternion {
		System.Numerics.Quaternion q;

		public static Quaternion identity { get { return new Quaternion { q = System.Numerics.Quaternion.Identity }; } }

		/// <summary>
		/// Degrees about z, then x, then y, as in Unity.
		/// </summary>
		public static Quaternion Euler (float x, float y, float z) {
			const float radians = (float)Math.PI / 180;
			return new Quaternion { q = System.Numerics.Quaternion.CreateFromYawPitchRoll (y * radians, x * radians, z * radians) };
		}

		public static Quaternion Inverse (Quaternion rotation) {
			return new Quaternion { q = System.Numerics.Quaternion.Inverse (rotation.q) };
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion { q = a.q * b.q };
		}

		public static Vector3 operator * (Quaternion rotation, Vector3 v) {
			var r = System.Numerics.Vector3.Transform (new System.Numerics.Vector3 (v.x, v.y, v.z), rotation.q);
			return new Vector3 (r.X, r.Y, r.Z);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}
}
