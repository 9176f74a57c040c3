// Stand-in for the Unity engine (UnityEngine, .AI, .UI, .SceneManagement): the members the game calls, and Engine, the frame loop a host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object {
		public string name;
		// Scene loads unload nothing here, so there is nothing to keep.
		public static void DontDestroyOnLoad (Object target) { }
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		public string tag = "Untagged";
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			all.Add (this);
		}

		public static GameObject Find (string name) => all.Find (g => g.activeSelf && g.name == name);
		public static GameObject[] FindGameObjectsWithTag (string tag) => all.FindAll (g => g.activeSelf && g.tag == tag).ToArray ();

		public T AddComponent<T> () where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add (c);
			if (activeSelf && c is MonoBehaviour m) m.Wake ();
			return c;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		public void SetActive (bool value) {
			if (value == activeSelf) return;
			activeSelf = value;
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour> ().ToList ()) {
				if (value) m.Wake ();
				else { m.routines.Clear (); m.Call ("OnDisable"); }
			}
		}

		/// <summary>
		/// A behaviour without the method is skipped silently, whereas Unity by default logs an
		/// error when no receiver exists.
		/// </summary>
		public void SendMessage (string methodName, object value = null) {
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour> ().ToList ()) m.Call (methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal class Routine { public IEnumerator it; public float at; public int frame; }
		internal List<Routine> routines = new List<Routine> ();
		internal bool awoken, started;

		/// <summary>
		/// Returns nothing here, whereas Unity returns a Coroutine handle.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) {
			Routine r = new Routine { it = routine };
			if (Resume (r)) routines.Add (r);
		}

		public void StartCoroutine (string methodName) => StartCoroutine ((IEnumerator)Call (methodName));

		bool Resume (Routine r) {
			if (!r.it.MoveNext ()) return false;
			// Only WaitForSeconds is read. Any other yielded value, a nested IEnumerator included,
			// just waits one frame, unlike Unity, which runs a yielded coroutine to its end first.
			r.at = Time.time + (r.it.Current is WaitForSeconds w ? w.seconds : 0);
			r.frame = Time.frameCount;
			return true;
		}

		internal void RunRoutines () {
			foreach (Routine r in routines.ToList ())
				if (r.frame < Time.frameCount && r.at <= Time.time && routines.Contains (r) && !Resume (r)) routines.Remove (r);
		}

		internal void Wake () {
			if (!awoken) { awoken = true; Call ("Awake"); }
			Call ("OnEnable");
		}

		internal object Call (string method, object value = null) {
			MethodInfo m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return null;
			return m.Invoke (this, m.GetParameters ().Length == 0 ? null : new[] { value });
		}
	}

	// The engine's side: runs frames the way the engine does, and clears the scene for a new one.
	public static class Engine {
		public static void Frame (float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			Each (m => { if (!m.started) { m.started = true; m.Call ("Start"); } });
			Each (m => m.Call ("Update"));
			Each (m => m.RunRoutines ());
			Each (m => m.Call ("LateUpdate"));
			Input.down = false;
		}

		public static void Run (float seconds, float step = 0.1f) {
			for (float t = 0; t < seconds - step / 2; t += step) Frame (step);
		}

		static void Each (Action<MonoBehaviour> call) {
			foreach (MonoBehaviour m in GameObject.all.SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ())
				if (m.gameObject.activeSelf && m.enabled) call (m);
		}

		public static void Reset () {
			foreach (GameObject g in GameObject.all.ToList ()) g.SetActive (false);
			GameObject.all.Clear ();
			PlayerPrefs.ints.Clear ();
			Time.timeScale = 1;
			Time.time = 0;
			Input.down = false;
			SceneManagement.SceneManager.lastLoaded = -1;
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
		Vector3 look = new Vector3 (0, 0, 1);
		public Vector3 forward { get => look; set => look = value.normalized; }
		/// <summary>
		/// Built from look with y dropped, so it never tilts and is zero when looking straight up,
		/// unlike Unity, where right turns with the full rotation.
		/// </summary>
		public Vector3 right => new Vector3 (look.z, 0, -look.x).normalized;
		public void LookAt (Transform target) => LookAt (target.position);
		public void LookAt (Vector3 point) { if (Vector3.Distance (point, position) > 0) forward = point - position; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 one => new Vector3 (1, 1, 1);
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => (float)Math.Sqrt (Dot (this, this));
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
		public static float Dot (Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public override string ToString () => string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Color {
		public float g, a;
		public static Color green => new Color { g = 1, a = 1 };
	}

	public static class Time {
		public static float timeScale = 1, deltaTime, time;
		public static int frameCount;
	}

	public class WaitForSeconds {
		public readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	// Kept in memory only: Save has nowhere to write.
	public static class PlayerPrefs {
		internal static Dictionary<string, int> ints = new Dictionary<string, int> ();
		public static int GetInt (string key) => ints.TryGetValue (key, out int v) ? v : 0;
		public static void SetInt (string key, int value) => ints[key] = value;
		public static void Save () { }
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine (message);
		public static void LogWarning (object message) => Console.WriteLine ("Warning: " + message);
		// Nothing is drawn here.
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Random {
		static System.Random rng = new System.Random ();
		public static int Range (int min, int max) => rng.Next (min, max);
	}

	public class Material : Object {
		public Material (string name) { this.name = name; }
	}

	public class SkinnedMeshRenderer : Component {
		public Material material;
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		public void SetBool (string name, bool value) => bools[name] = value;
		public bool GetBool (string name) => bools.TryGetValue (name, out bool v) && v;
	}

	public class AudioSource : Behaviour {
		public bool isPlaying;
		/// <summary>
		/// Nothing sets isPlaying back to false, unlike Unity, where it drops when the clip ends.
		/// </summary>
		public void Play () => isPlaying = true;
	}

	public class Collider : Component {
		public Vector3 size = new Vector3 (1, 2, 1);
		public Bounds bounds => new Bounds (transform.position, size);
	}

	public class Collider2D : Component {
		public Vector3 size = Vector3.one;
		public Bounds bounds => new Bounds (transform.position, size);
	}

	public struct Bounds {
		public Vector3 center, size;
		public Bounds (Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min => center - size / 2;
		public Vector3 max => center + size / 2;
		public bool Contains (Vector3 p) => Math.Abs (p.x - center.x) <= size.x / 2 && Math.Abs (p.y - center.y) <= size.y / 2 && Math.Abs (p.z - center.z) <= size.z / 2;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60, aspect = 1, nearClipPlane = 0.3f, farClipPlane = 1000;
		/// <summary>
		/// Throws when no active object has the MainCamera tag, where Unity returns null, and it
		/// ignores whether the camera is enabled.
		/// </summary>
		public static Camera main => GameObject.FindGameObjectsWithTag ("MainCamera")[0].GetComponent<Camera> ();
		// A plain mapping: one world unit a pixel, from the camera's position.
		public Vector3 ScreenToWorldPoint (Vector3 position) => transform.position + position;
	}

	public struct Plane {
		public Vector3 normal;
		public float distance;
		public Plane (Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot (normal, inPoint); }
	}

	public static class GeometryUtility {
		// Left, right, bottom, top, near and far, their normals facing in.
		public static Plane[] CalculateFrustumPlanes (Camera cam) {
			Vector3 p = cam.transform.position, f = cam.transform.forward, r = cam.transform.right, u = Vector3.Cross (f, r);
			double v = cam.fieldOfView * Math.PI / 360, h = Math.Atan (Math.Tan (v) * cam.aspect);
			float sv = (float)Math.Sin (v), cv = (float)Math.Cos (v), sh = (float)Math.Sin (h), ch = (float)Math.Cos (h);
			return new[] {
				new Plane (r * ch + f * sh, p), new Plane (f * sh - r * ch, p),
				new Plane (u * cv + f * sv, p), new Plane (f * sv - u * cv, p),
				new Plane (f, p + f * cam.nearClipPlane), new Plane (f * -1, p + f * cam.farClipPlane)
			};
		}

		public static bool TestPlanesAABB (Plane[] planes, Bounds bounds) {
			foreach (Plane pl in planes) {
				Vector3 n = pl.normal, lo = bounds.min, hi = bounds.max;
				Vector3 far = new Vector3 (n.x >= 0 ? hi.x : lo.x, n.y >= 0 ? hi.y : lo.y, n.z >= 0 ? hi.z : lo.z);
				if (Vector3.Dot (n, far) + pl.distance < 0) return false;
			}
			return true;
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
	}

	public static class Physics {
		/// <summary>
		/// A ray that starts inside a box hits it at distance 0 here, while Unity's Raycast ignores
		/// colliders that the ray starts inside.
		/// </summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) {
			hit = new RaycastHit { distance = maxDistance };
			foreach (GameObject g in GameObject.all.Where (g => g.activeSelf)) {
				Collider c = g.GetComponent<Collider> ();
				float d = c == null ? float.PositiveInfinity : Enter (c.bounds, origin, direction);
				if (d <= hit.distance) hit = new RaycastHit { collider = c, distance = d };
			}
			return hit.collider != null;
		}

		// Where the ray enters the box (slab test), or infinity when it misses.
		static float Enter (Bounds b, Vector3 o, Vector3 dir) {
			float near = 0, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (dir[i] == 0) {
					if (o[i] < b.min[i] || o[i] > b.max[i]) return float.PositiveInfinity;
					continue;
				}
				float t1 = (b.min[i] - o[i]) / dir[i], t2 = (b.max[i] - o[i]) / dir[i];
				near = Math.Max (near, Math.Min (t1, t2));
				far = Math.Min (far, Math.Max (t1, t2));
			}
			return near <= far ? near : float.PositiveInfinity;
		}
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static bool down;
		public static bool GetMouseButtonDown (int button) => down && button == 0;
		// The host's side: the mouse (or a touch) goes down at this screen point for the next frame.
		public static void Press (Vector3 screenPoint) { mousePosition = screenPoint; down = true; }
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour { }
	public class Button : Behaviour { }
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour {
		public float speed;
		public bool updatePosition, updateRotation;
		Vector3? destination;
		// No path finding: straight to the destination at the agent's speed.
		public Vector3 desiredVelocity => destination == null ? Vector3.zero : (destination.Value - transform.position).normalized * speed;
		/// <summary>
		/// Only stores the target and always returns true. This agent has no Update, so it never
		/// moves the transform, unlike Unity's agent, which moves itself.
		/// </summary>
		public bool SetDestination (Vector3 target) { destination = target; return true; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager {
		public static int lastLoaded = -1;
		/// <summary>
		/// Only records and logs the index; no scene is loaded or unloaded, unlike Unity.
		/// </summary>
		public static void LoadScene (int sceneBuildIndex) {
			lastLoaded = sceneBuildIndex;
			Debug.Log ("LoadScene " + sceneBuildIndex);
		}
	}
}
