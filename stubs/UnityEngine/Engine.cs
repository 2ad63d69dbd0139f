// A plain stand-in of the Unity engine, which these machines lack. It is not the engine: it holds
// only the types and members that the scripts call, and of the engine's work only what they rely
// on. The host's side (scenes, Run, Input.down and Input.axes) is driven by play/Program.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		// Sees only active objects, as the engine does.
		public static T FindObjectOfType<T>()
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>()
		{
			return GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		/// <summary>
		/// Copies only name, tag, position and active state, with no components or children, and
		/// keeps the name unchanged. Unity clones the whole object with its components and children
		/// and adds "(Clone)" to the name.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.transform.position = original.transform.position;
			copy.SetActive(original.activeSelf);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		/// <summary>
		/// Any tag string is accepted here, while Unity throws when a tag not defined in the
		/// project is set or searched for.
		/// </summary>
		public string name, tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Only stores the flag, whereas Unity also calls OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public static GameObject Find(string name)
		{
			return scene.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return scene.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string name { get { return gameObject.name; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		Vector3 localPosition;
		public Vector3 eulerAngles;

		public Vector3 position
		{
			// A child's world position is its parent's plus the stored offset, ignoring the
			// parent's rotation and scale, which Unity applies.
			get { return (parentTransform == null) ? (localPosition) : (parentTransform.position + localPosition); }
			set { localPosition = (parentTransform == null) ? (value) : (value - parentTransform.position); }
		}

		// Keeps the world position, as the engine does.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				parentTransform = value;
				position = world;
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Timer.list.Add(new Timer { owner = this, name = methodName, wait = time });
		}

		public void StartCoroutine(string methodName)
		{
			Timer timer = new Timer { owner = this, name = methodName, routine = (IEnumerator)Timer.Call(this, methodName) };
			Timer.list.Add(timer);
			timer.Step();
		}

		public void StopCoroutine(string methodName)
		{
			Timer.list.RemoveAll(t => t.owner == this && t.name == methodName && t.routine != null);
		}
	}

	// A pending Invoke, or a coroutine waiting for its next step, counted in scaled time.
	class Timer
	{
		internal static List<Timer> list = new List<Timer>();
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator routine;
		internal float wait;

		internal static object Call(object target, string method)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
		}

		internal void Tick(float time)
		{
			wait -= time;
			if(wait > 0f) return;
			if(routine != null) Step();
			else
			{
				list.Remove(this);
				Call(owner, name);
			}
		}

		internal void Step()
		{
			if(routine.MoveNext()) wait += (routine.Current as WaitForSeconds)?.seconds ?? 0f;
			else list.Remove(this);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Application
	{
		// The host's side: the build's scenes, each with the code that builds it.
		public static (string name, Action build)[] scenes;
		public static int loadedLevel;
		public static event Action quitting;
		static int nextLevel = -1;

		public static void LoadLevel(string name)
		{
			LoadLevel(Array.FindIndex(scenes, s => s.name == name));
		}

		public static void LoadLevel(int index)
		{
			nextLevel = index;
		}

		public static void Quit()
		{
			quitting?.Invoke();
		}

		public static void OpenURL(string url)
		{
			// Prints the URL instead of opening it.
			Console.WriteLine(url);
		}

		// The host's side: runs that much game time in frames of at most a fiftieth of a second.
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds * 50f));
			for(int i = 0; i < frames; i++) Frame(seconds / frames);
		}

		static void Frame(float time)
		{
			Time.deltaTime = time * Time.timeScale;
			foreach(Component component in Object.FindObjectsOfType<Component>())
			{
				if(component is MonoBehaviour behaviour && !behaviour.started)
				{
					behaviour.started = true;
					Timer.Call(behaviour, "Start");
				}
				Timer.Call(component, "Update");
			}
			Input.down.Clear();
			foreach(Timer timer in Timer.list.ToArray())
				if(Timer.list.Contains(timer)) timer.Tick(Time.deltaTime);

			if(nextLevel < 0) return;
			// Replaces the scene, wakes all of its components once they all exist, then runs its
			// first frame.
			loadedLevel = nextLevel;
			nextLevel = -1;
			GameObject.scene.Clear();
			Timer.list.Clear();
			scenes[loadedLevel].build();
			foreach(Component component in GameObject.scene.SelectMany(o => o.components).ToArray())
				Timer.Call(component, "Awake");
			Frame(0f);
		}
	}

	public static class Time
	{
		public static float deltaTime, timeScale = 1f;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		// The host's side: the keys pressed for the next frame and the axes held.
		public static HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			// Returns the set value at once, with no smoothing, and 0 for an unknown axis, where
			// Unity throws for an axis not set up in the input settings.
			return axes.GetValueOrDefault(axisName);
		}
	}

	// Ints kept in memory for the run.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static bool HasKey(string key)
		{
			return ints.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			return ints.GetValueOrDefault(key);
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}

		public static void DeleteAll()
		{
			ints.Clear();
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public override string ToString()
		{
			return FormattableString.Invariant($"({x:0.0}, {y:0.0}, {z:0.0})");
		}
	}

	// No sound device here: playing makes no sound.
	public class AudioSource : Component
	{
		public void Play()
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	public class AudioClip : Object
	{
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class Camera : Component
	{
		public static Camera main
		{
			get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); }
		}
	}

	// Plays a triggered state for one frame, then goes back to the base state, whose behaviours
	// hear OnStateEnter.
	public class Animator : Component
	{
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		string state;

		public void SetTrigger(string name)
		{
			state = name;
		}

		void Awake()
		{
			foreach(StateMachineBehaviour behaviour in behaviours) Timer.Call(behaviour, "Awake");
		}

		void Update()
		{
			if(state == null) return;
			state = null;
			foreach(StateMachineBehaviour behaviour in behaviours) behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
		}
	}

	public struct AnimatorStateInfo
	{
	}

	public class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height)
		{
		}
	}
}
