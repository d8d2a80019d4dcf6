// A plain stand-in for the Unity engine, which is the game's host and is not rebuilt here: only the
// members that src/ and example/ call, and the engine's loop of Start, Update, Invokes and animation
// events, run by hand in frames of 1/30 s. Art is blank, and a sound is its clip's name printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// Unity's objects are false in a condition once destroyed.
		public static implicit operator bool (Object o) {
			return (object)o != null && !o.destroyed;
		}

		public static void Destroy (Object o) {
			if (!o) return;
			o.destroyed = true;
			GameObject g = o as GameObject;
			if (g == null) {
				((Component)o).gameObject.components.Remove ((Component)o);
				return;
			}
			foreach (Transform child in g.transform) Destroy (child.gameObject);
			foreach (Component c in g.components) c.destroyed = true;
			g.transform.Siblings ().Remove (g.transform);
		}

		// A prefab keeps the code that builds it, so each copy is fresh and points into itself.
		public static Object Instantiate (Object original) {
			GameObject prefab = (GameObject)original;
			GameObject copy = prefab.build ();
			copy.name = prefab.name + "(Clone)";
			return copy;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		internal Func<GameObject> build;
		public Transform transform;
		public bool activeSelf { get; private set; }

		// A new object goes into the running scene.
		public GameObject (string name) {
			this.name = name;
			activeSelf = true;
			transform = new Transform ();
			transform.gameObject = this;
			Engine.roots.Add (transform);
		}

		// A prefab stays out of the running scene; Instantiate runs build for each copy.
		public GameObject (string name, Func<GameObject> build) {
			this.name = name;
			this.build = build;
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public AudioSource audio { get { return GetComponent<AudioSource> (); } }

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T GetComponent<T> () where T : Component {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T ();
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		// Calls the method on each behaviour of a showing object, as a click or an animation event does.
		public void SendMessage (string methodName, object value = null) {
			if (!this || !activeInHierarchy) return;
			foreach (Component c in components.ToArray ()) Engine.Call (c, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool started;

		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return gameObject.audio; } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component {
		public void Invoke (string methodName, float time) {
			Engine.Later (this, methodName, time);
		}

		public void CancelInvoke (string methodName) {
			Engine.pending.RemoveAll (p => p.owner == this && p.methodName == methodName);
		}

		public static void print (object message) {
			Console.WriteLine (message);
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation;

		public Transform parent {
			get { return parentTransform; }
			set {
				Siblings ().Remove (this);
				parentTransform = value;
				Siblings ().Add (this);
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		internal List<Transform> Siblings () {
			return parent == null ? Engine.roots : parent.children;
		}

		public void SetParent (Transform p) {
			parent = p;
		}

		// Children, hidden ones too; a copy, so that the loop may destroy them.
		public IEnumerator GetEnumerator () {
			return children.ToArray ().GetEnumerator ();
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public struct Quaternion {
		public Vector3 eulerAngles;

		// Angles are kept from 0 to 360, as Unity reads them back.
		public static Quaternion Euler (float x, float y, float z) {
			Quaternion q;
			q.eulerAngles = new Vector3 ((x % 360 + 360) % 360, (y % 360 + 360) % 360, (z % 360 + 360) % 360);
			return q;
		}
	}

	public static class Time {
		public static float deltaTime = 1f / 30f;
	}

	public static class Random {
		static System.Random random = new System.Random ();

		public static int Range (int min, int max) {
			return random.Next (min, max);
		}
	}

	public static class Application {
		// The build's scenes: each name with the code that builds it.
		public static Dictionary<string, Action> levels = new Dictionary<string, Action> ();

		public static void LoadLevel (string name) {
			foreach (Transform root in Engine.roots.ToArray ()) Object.Destroy (root.gameObject);
			Engine.pending.Clear ();
			levels [name] ();
		}
	}

	public class Animator : Component {
		class AnimationEvent {
			public string clip, functionName;
			public float time;
		}

		List<AnimationEvent> events = new List<AnimationEvent> ();
		Dictionary<string, bool> parameters = new Dictionary<string, bool> ();

		// A clip is named by the trigger that plays it; "Entry" is the default state's, played at start.
		public void AddEvent (string clip, float time, string functionName) {
			events.Add (new AnimationEvent { clip = clip, time = time, functionName = functionName });
		}

		public void SetBool (string name, bool value) {
			parameters [name] = value;
		}

		public bool GetBool (string name) {
			bool value;
			parameters.TryGetValue (name, out value);
			return value;
		}

		public void SetTrigger (string name) {
			parameters [name] = true;
			Play (name);
		}

		internal void Play (string clip) {
			foreach (AnimationEvent e in events) {
				if (e.clip == clip) Engine.Later (this, e.functionName, e.time);
			}
		}
	}

	public class AudioSource : Component {
		public void PlayOneShot (AudioClip clip) {
			Console.WriteLine ("sound: " + clip.name);
		}
	}

	public class AudioClip : Object {
		public AudioClip (string name) {
			this.name = name;
		}
	}

	public class SpriteRenderer : Component {
		public int sortingOrder;
	}

	/// <summary>
	/// The host's loop, run by hand: Run plays the scene for some seconds of frames.
	/// </summary>
	public static class Engine {
		internal class Pending {
			public Component owner;
			public string methodName;
			public int frame;
		}

		internal static List<Transform> roots = new List<Transform> ();
		internal static List<Pending> pending = new List<Pending> ();
		static int frame;

		// An Invoke of a behaviour, or an animation event sent to the animator's object.
		internal static void Later (Component owner, string methodName, float seconds) {
			pending.Add (new Pending { owner = owner, methodName = methodName, frame = frame + (int)Math.Round (seconds / Time.deltaTime) });
		}

		public static void Run (float seconds) {
			for (int n = (int)Math.Round (seconds / Time.deltaTime); n > 0; n--) {
				frame++;
				List<Component> showing = new List<Component> ();
				foreach (Transform root in roots.ToArray ()) Collect (root, showing);
				foreach (Component c in showing) {
					if (c.started) continue;
					c.started = true;
					if (c is Animator) ((Animator)c).Play ("Entry");
					else Call (c, "Start", null);
				}
				foreach (Component c in showing) Call (c, "Update", null);
				Pending p;
				while ((p = pending.Where (x => x.frame <= frame).OrderBy (x => x.frame).FirstOrDefault ()) != null) {
					pending.Remove (p);
					if (p.owner is Animator) p.owner.gameObject.SendMessage (p.methodName);
					else Call (p.owner, p.methodName, null);
				}
			}
		}

		static void Collect (Transform t, List<Component> showing) {
			if (!t.gameObject.activeSelf) return;
			showing.AddRange (t.gameObject.components);
			foreach (Transform child in t) Collect (child, showing);
		}

		// Nothing runs for a destroyed object; an exception is logged and the game goes on, as in Unity.
		internal static void Call (Component c, string methodName, object value) {
			MethodInfo m = c ? c.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
			if (m == null) return;
			try {
				m.Invoke (c, m.GetParameters ().Length == 0 ? null : new object[] { value });
			} catch (TargetInvocationException e) {
				Console.WriteLine (e.InnerException.GetType ().Name + ": " + e.InnerException.Message);
			}
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
	}
}
