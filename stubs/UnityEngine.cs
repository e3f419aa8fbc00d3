// Stand-in for the Unity engine (UnityEngine), not Unity's code: it runs the scripts without drawing.
// Scenes, frames, timers, coroutines, raycasts, input and prefs; audio is a device, so it prints what would be heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return a + -b; }
		public static Vector3 operator - (Vector3 a) { return a * -1; }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return a * (1 / d); }
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion (); } }
	}

	public struct Bounds { public Vector3 size; }
	public struct Ray { public Vector3 origin; }
	public struct RaycastHit { public Transform transform; }
	public enum KeyCode { None, Escape }
	public class Sprite { public Bounds bounds; }
	public class AudioClip : Object { }

	public static class Mathf { public const float Infinity = float.PositiveInfinity; }
	public static class Screen { public static int width, height; }
	public static class AudioListener { public static bool pause; }

	public static class Time
	{
		public static float deltaTime;
		internal static double time;
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class Random
	{
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) { return random.Next (Math.Min (min, max), Math.Max (min, max)); }
		public static float Range (float min, float max) { return min + (float)random.NextDouble () * (max - min); }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int> ();
		static Dictionary<string, string> strings = new Dictionary<string, string> ();
		public static int GetInt (string key) { return ints.GetValueOrDefault (key); }
		public static void SetInt (string key, int value) { ints [key] = value; }
		public static string GetString (string key) { return strings.GetValueOrDefault (key, ""); }
		public static void SetString (string key, string value) { strings [key] = value; }
		public static void Save () { }
	}

	// The host sets the pointer and keys for each frame; mouse button 0 is also the button "Fire1".
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouse;
		public static KeyCode key;
		static bool wasMouse;

		/// <summary>
		/// The button index is ignored and every index reports the one pointer, unlike Unity, which
		/// tells mouse buttons apart.
		/// </summary>
		public static bool GetMouseButtonDown (int button) { return mouse && !wasMouse; }
		public static bool GetButton (string buttonName) { return mouse; }
		public static bool GetButtonUp (string buttonName) { return wasMouse && !mouse; }
		public static bool GetKeyDown (KeyCode key) { return Input.key == key; }

		internal static void EndFrame ()
		{
			wasMouse = mouse;
			key = KeyCode.None;
		}
	}

	public static class Application
	{
		public static Dictionary<string, Action> levels = new Dictionary<string, Action> ();
		public static bool quit;
		static string loading;

		public static void LoadLevel (string name) { loading = name; }
		public static void Quit () { quit = true; }

		// One frame of the host's loop: Start, Update, timers and coroutines, then a scene change.
		public static void Frame (float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Object[] behaviours = Object.FindObjectsOfType (typeof (MonoBehaviour));
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour && !behaviour.started) {
					behaviour.started = true;
					behaviour.Send ("Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour && behaviour.gameObject.active)
					behaviour.Send ("Update");
			}
			MonoBehaviour.RunJobs ();
			if (loading != null) {
				string level = loading;
				loading = null;
				foreach (GameObject gameObject in GameObject.scene.ToArray ()) {
					if (!gameObject.kept)
						Object.Destroy (gameObject);
				}
				levels [level] ();
			}
			Input.EndFrame ();
		}
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object equals null, as in Unity.
		public static bool operator == (Object a, Object b) { return Dead (a) ? Dead (b) : ReferenceEquals (a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !Dead (o); }
		static bool Dead (Object o) { return (object)o == null || o.destroyed; }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned here, the rotation is ignored and children are not
			// copied; Unity also accepts a component and copies the whole hierarchy.
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject (source.name + "(Clone)");
			copy.tag = source.tag;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.position = position;
			foreach (Component component in source.components) {
				if (!(component is Transform))
					copy.Add ((Component)component.MemberwiseClone ());
			}
			return copy;
		}

		public static void Destroy (Object obj)
		{
			// Destruction is immediate here, so the object leaves the scene and equals null at
			// once, whereas Unity destroys it at the end of the current frame.
			obj.destroyed = true;
			if (obj is GameObject gameObject) {
				GameObject.scene.Remove (gameObject);
				foreach (Component component in gameObject.components)
					component.destroyed = true;
			} else {
				((Component)obj).gameObject.components.Remove ((Component)obj);
			}
		}

		public static void Destroy (Object obj, float t) { MonoBehaviour.Schedule (obj, DestroyLater (obj, t), false); }
		public static void DestroyObject (Object obj) { Destroy (obj); }
		/// <summary>
		/// Only a GameObject is accepted here; Unity also takes a component and keeps its object.
		/// </summary>
		public static void DontDestroyOnLoad (Object target) { ((GameObject)target).kept = true; }

		static IEnumerator DestroyLater (Object obj, float t)
		{
			yield return new WaitForSeconds (t);
			Destroy (obj);
		}

		public static Object FindObjectOfType (Type type)
		{
			Object[] found = FindObjectsOfType (type);
			return found.Length > 0 ? found [0] : null;
		}

		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> found = new List<Object> ();
			foreach (GameObject gameObject in GameObject.scene) {
				if (gameObject.active)
					found.AddRange (gameObject.components.FindAll (type.IsInstanceOfType));
			}
			return found.ToArray ();
		}
	}

	// A prefab is made with prefab set: a template outside the scene, which Find and the frames do not see.
	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		internal bool active = true, kept;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject (string name = "New Game Object", bool prefab = false)
		{
			this.name = name;
			if (!prefab)
				scene.Add (this);
			transform = AddComponent<Transform> ();
		}

		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public static GameObject Find (string name) { return scene.Find (g => g.active && g.name == name); }
		public T GetComponent<T> () where T : Component { return (T)components.Find (c => c is T); }

		public T AddComponent<T> () where T : Component
		{
			T component = (T)Activator.CreateInstance (typeof (T), true);
			Add (component);
			return component;
		}

		internal void Add (Component component)
		{
			component.gameObject = this;
			components.Add (component);
			if (scene.Contains (this))
				component.Send ("Awake");
		}

		internal void Send (string method)
		{
			foreach (Component component in components.ToArray ())
				component.Send (method);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }

		internal void Send (string method)
		{
			MethodInfo m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke (this, null);
		}
	}

	// A child's world position follows its parent's position and scale; a new parent keeps the world position.
	public class Transform : Component
	{
		public Vector3 localPosition, localScale = Vector3.one;
		Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				parentTransform = value;
				position = p;
			}
		}

		public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale (parent.lossyScale, localScale); } }

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + Vector3.Scale (parent.lossyScale, localPosition); }
			set {
				if (parent == null) {
					localPosition = value;
					return;
				}
				Vector3 d = value - parent.position, s = parent.lossyScale;
				localPosition = new Vector3 (d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		public void Translate (Vector3 translation) { position += translation; }
	}

	public class MonoBehaviour : Component
	{
		class Job
		{
			public Object owner;
			public IEnumerator routine;
			public bool invoke;
			public double due;
		}

		static List<Job> jobs = new List<Job> ();
		internal bool started;

		public static void print (object message) { Debug.Log (message); }
		/// <summary>
		/// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) { Schedule (this, routine, false); }
		public void InvokeRepeating (string methodName, float time, float repeatRate) { Schedule (this, Repeat (methodName, time, repeatRate), true); }
		public void CancelInvoke () { jobs.RemoveAll (j => j.owner == this && j.invoke); }

		IEnumerator Repeat (string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds (time);
			while (true) {
				Send (methodName);
				yield return new WaitForSeconds (repeatRate);
			}
		}

		// A job runs on game time while its owner lives.
		internal static void Schedule (Object owner, IEnumerator routine, bool invoke)
		{
			Job job = new Job { owner = owner, routine = routine, invoke = invoke };
			jobs.Add (job);
			Step (job);
		}

		static void Step (Job job)
		{
			if (!job.routine.MoveNext ()) {
				jobs.Remove (job);
				return;
			}
			WaitForSeconds wait = job.routine.Current as WaitForSeconds;
			job.due = Time.time + (wait == null ? 0 : wait.seconds);
		}

		internal static void RunJobs ()
		{
			foreach (Job job in jobs.ToArray ()) {
				if (!job.owner)
					jobs.Remove (job);
				else if (job.due <= Time.time && jobs.Contains (job))
					Step (job);
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	// Orthographic, looking along z.
	public class Camera : Component
	{
		public float orthographicSize = 5;
		public static Camera main { get { return (Camera)FindObjectOfType (typeof (Camera)); } }
		float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Ray ScreenPointToRay (Vector3 position)
		{
			Vector3 c = transform.position;
			return new Ray { origin = new Vector3 (c.x + (2 * position.x / Screen.width - 1) * halfWidth, c.y + (2 * position.y / Screen.height - 1) * orthographicSize, c.z) };
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3 ((d.x / halfWidth + 1) * Screen.width / 2, (d.y / orthographicSize + 1) * Screen.height / 2, d.z);
		}
	}

	public class BoxCollider : Component { public Vector3 size = Vector3.one; }

	public static class Physics
	{
		// The nearest active collider whose box, scaled with its object, holds the ray's point.
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit ();
			// The ray's direction and maxDistance are ignored: a box is hit when it holds the
			// ray's origin in x and y, the smallest z winning, unlike Unity, which casts along the
			// ray.
			foreach (BoxCollider box in Object.FindObjectsOfType (typeof (BoxCollider))) {
				Vector3 p = box.transform.position, s = Vector3.Scale (box.size, box.transform.lossyScale);
				bool inside = Math.Abs (ray.origin.x - p.x) * 2 <= Math.Abs (s.x) && Math.Abs (ray.origin.y - p.y) * 2 <= Math.Abs (s.y);
				if (inside && (hitInfo.transform == null || p.z < hitInfo.transform.position.z))
					hitInfo.transform = box.transform;
			}
			return hitInfo.transform != null;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingLayerID;
	}

	public class SpriteRenderer : Renderer { public Sprite sprite; }
	public class TextMesh : Component { public string text; }

	public class Animator : Component
	{
		public Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		public bool GetBool (string name) { return bools.GetValueOrDefault (name); }
		public void SetBool (string name, bool value) { bools [name] = value; }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public void Play () { Hear ("music " + clip.name + " playing"); }
		public void Pause () { Hear ("music " + clip.name + " paused"); }
		public void Stop () { Hear ("music " + clip.name + " stopped"); }
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) { Hear ("sound " + clip.name); }

		static void Hear (string what)
		{
			if (!AudioListener.pause)
				Debug.Log ("[audio] " + what);
		}
	}
}
