// Stand-in for UnityEngine, the engine that runs the game on the phone; Unity is not on this machine.
// It keeps the scene's objects, sends the scripts' messages as Unity does (Awake, OnEnable, Start, Update,
// OnDisable, OnTriggerEnter), finds the overlaps of box colliders and loads the scenes that the host registers.
// It draws nothing and has no physics beyond box overlaps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		internal virtual bool Gone => destroyed;

		// A destroyed or unloaded object compares equal to null, as in Unity
		public static bool operator ==(Object a, Object b) => a is null || a.Gone ? b is null || b.Gone : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => base.Equals(other);
		public override int GetHashCode() => base.GetHashCode();

		// A copy of the object with its components' field values, woken at once when active
		public static GameObject Instantiate(GameObject original)
		{
			var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
			copy.transform.position = original.transform.position;
			// Skipping components[0] keeps the copy's own Transform. Children are not copied, and
			// MemberwiseClone copies fields shallowly, unlike Unity, which clones the whole
			// hierarchy.
			foreach (Component component in original.components.Skip(1))
			{
				copy.Attach(component.Clone());
			}
			copy.SetActive(original.activeSelf);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Destruction happens at once and accepts only a GameObject; passing a component
			// throws InvalidCastException. Unity destroys at the end of the frame and accepts
			// components.
			var gameObject = (GameObject)obj;
			foreach (Transform child in gameObject.transform)
			{
				Destroy(child.gameObject);
			}
			gameObject.destroyed = true;
			Engine.scene.Remove(gameObject);
			Engine.Sync(gameObject);
		}

		public static void DontDestroyOnLoad(Object obj) => ((GameObject)obj).kept = true;
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.scene.Add(this);
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Sync(this);
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			Attach(component);
			return component;
		}

		public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		internal bool awoken, started, running;
		internal override bool Gone => gameObject.Gone;

		internal Component Clone()
		{
			var copy = (Component)MemberwiseClone();
			copy.awoken = copy.started = copy.running = false;
			return copy;
		}
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 position;
		readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		// Calls the script's message when it has one; an exception is printed and the game goes on, as in Unity
		internal void Send(string message, params object[] args)
		{
			if (!messages.TryGetValue((GetType(), message), out MethodInfo method))
			{
				method = messages[(GetType(), message)] = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			try
			{
				method?.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
			}
		}
	}

	// The host's side of the engine: scenes, frames and the objects on them
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static string pending;
		static bool loading;

		public static IReadOnlyList<GameObject> Objects => scene;

		public static void Register(string sceneName, Action build) => builders[sceneName] = build;

		// A template that the scene never runs
		public static GameObject Prefab(string name)
		{
			var prefab = new GameObject(name);
			scene.Remove(prefab);
			return prefab;
		}

		// The game's launch: nothing kept from before, saved data read anew, the first scene loaded
		public static void Start(string sceneName)
		{
			scene.ForEach(g => g.kept = false);
			PlayerPrefs.values = null;
			Load(sceneName);
		}

		internal static void Request(string sceneName)
		{
			if (builders.ContainsKey(sceneName))
			{
				pending = sceneName;
			}
			else
			{
				Console.WriteLine("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			}
		}

		static void Load(string sceneName)
		{
			// Unload all but what is kept across scenes, build the new scene, then wake what is active
			foreach (GameObject gameObject in scene.Where(g => !g.kept).ToList())
			{
				Object.Destroy(gameObject);
			}
			pending = null;
			loading = true;
			builders[sceneName]();
			loading = false;
			foreach (GameObject gameObject in scene.ToList())
			{
				Sync(gameObject);
			}
		}

		// Awake, OnEnable or OnDisable for the scripts whose object became active or inactive, and its children
		internal static void Sync(GameObject gameObject)
		{
			bool live = !loading && gameObject.activeInHierarchy && scene.Contains(gameObject);
			foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList())
			{
				if (live && !script.awoken)
				{
					script.awoken = true;
					script.Send("Awake");
				}
				// Destroyed scripts receive only OnDisable here; Unity also sends OnDestroy.
				bool running = live && script.enabled && !gameObject.destroyed;
				if (running != script.running)
				{
					script.running = running;
					script.Send(running ? "OnEnable" : "OnDisable");
				}
			}
			foreach (Transform child in gameObject.transform)
			{
				Sync(child.gameObject);
			}
		}

		// One frame: the scene asked for, trigger overlaps, Start once, then Update
		public static void Frame()
		{
			if (pending != null)
			{
				Load(pending);
			}
			Triggers();
			List<MonoBehaviour> scripts = scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour script in scripts.Where(s => s.running && !s.started))
			{
				script.started = true;
				script.Send("Start");
			}
			foreach (MonoBehaviour script in scripts.Where(s => s.running && s.started))
			{
				script.Send("Update");
			}
			Input.keysDown.Clear();
		}

		// OnTriggerEnter on both objects when two boxes, one of them a trigger, start to overlap
		static void Triggers()
		{
			List<BoxCollider> boxes = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					// No Rigidbody is needed, and OnTriggerStay and OnTriggerExit are never sent.
					// Unity sends trigger messages only when one of the pair has a Rigidbody.
					if ((a.isTrigger || b.isTrigger) && a.bounds.Intersects(b.bounds) && now.Add((a, b)) && !touching.Contains((a, b)))
					{
						Enter(a, b);
						Enter(b, a);
					}
				}
			}
			touching = now;
		}

		static void Enter(Collider collider, Collider other)
		{
			foreach (MonoBehaviour script in collider.gameObject.components.OfType<MonoBehaviour>().Where(s => s.running).ToList())
			{
				script.Send("OnTriggerEnter", other);
			}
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

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public bool Intersects(Bounds other) => Math.Abs(center.x - other.center.x) * 2 <= size.x + other.size.x
			&& Math.Abs(center.y - other.center.y) * 2 <= size.y + other.size.y
			&& Math.Abs(center.z - other.center.z) * 2 <= size.z + other.size.z;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
		/// <summary>
		/// Only position and size count, with no collider center, rotation or scale, unlike Unity's
		/// world-space bounds.
		/// </summary>
		public Bounds bounds => new Bounds { center = transform.position, size = size };
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public bool mute, isPlaying;
		public float volume = 1, pitch = 1;

		/// <summary>
		/// Play and Pause only set the flag; no sound is produced.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Debug.Log("Sound: " + clip.name + " at " + position + ", volume " + volume.ToString(CultureInfo.InvariantCulture));
	}

	// Saved data: a text file, one key a line, read at the game's launch and written on each change
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;
		static string path;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
					values = File.Exists(path) ? File.ReadLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
		}

		static string Get(string key) => Values.TryGetValue(key, out string value) ? value : null;

		public static int GetInt(string key, int defaultValue) => Get(key) is string value ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
		public static float GetFloat(string key, float defaultValue) => Get(key) is string value ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
		public static string GetString(string key, string defaultValue) => Get(key) ?? defaultValue;
		public static void SetString(string key, string value) => Set(key, value);
	}

	public static class Time
	{
		/// <summary>
		/// A fixed step of 1/60 s per frame, so 60 frames equal one second of movement. Unity
		/// measures the real time between frames.
		/// </summary>
		public static float deltaTime = 1f / 60f;
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) => random = new System.Random(seed);
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>
		/// Never returns max, unlike Unity's float Range, which can return max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Min(float a, float b) => Math.Min(a, b);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public enum KeyCode
	{
		Escape
	}

	// The phone's input, set by the host
	public static class Input
	{
		public static Vector3 acceleration, mousePosition;
		public static bool mouseHeld;
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		/// <summary>
		/// The button number is ignored, so any button reads as held. Unity tracks each button
		/// separately.
		/// </summary>
		public static bool GetMouseButton(int button) => mouseHeld;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1080, where Unity gives the device's actual screen width.
		/// </summary>
		public static int width = 1080;
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer,
		OSXPlayer
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>
		/// Always reports Android here.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public class HideInInspector : Attribute
	{
	}

	public class ExecuteInEditMode : Attribute
	{
	}

	public class Header : Attribute
	{
		public Header(string header)
		{
		}
	}

	// The phone's Java side: prints each call it gets
	public class AndroidJavaObject : IDisposable
	{
		readonly string javaName;

		public AndroidJavaObject(string javaName) => this.javaName = javaName;

		public T Call<T>(string method, params object[] args)
		{
			// Logs the call and returns default instead of calling into Java.
			Debug.Log("Android: " + javaName + "." + method + "(" + string.Join(", ", args) + ")");
			return default;
		}

		/// <summary>
		/// Returns a new logging object named after the field. A T other than AndroidJavaObject or
		/// one of its bases throws InvalidCastException.
		/// </summary>
		public T GetStatic<T>(string field) => (T)(object)new AndroidJavaObject(javaName + "." + field);
		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	// Unity's Social API, over the platform that is active
	public static class Social
	{
		public static SocialPlatforms.Local Active = new SocialPlatforms.Local();
		public static SocialPlatforms.LocalUser localUser => Active.localUser;

		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ReportProgress(string achievementId, double progress, Action<bool> callback) => Active.ReportProgress(achievementId, progress, callback);
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
	}
}

namespace UnityEngine.SocialPlatforms
{
	// The platform active until another is activated: keeps scores and achievements while its user is signed in
	public class Local
	{
		public readonly LocalUser localUser = new LocalUser();
		readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		readonly HashSet<string> achievements = new HashSet<string>();

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated)
			{
				scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
			}
			callback(localUser.authenticated);
		}

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			if (localUser.authenticated)
			{
				achievements.Add(achievementId);
			}
			callback(localUser.authenticated);
		}

		public void ShowLeaderboardUI() => Debug.Log("Leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
		public void ShowAchievementsUI() => Debug.Log("Achievements: " + string.Join(", ", achievements));
	}

	public class LocalUser
	{
		public bool authenticated;

		public void Authenticate(Action<bool> callback)
		{
			// Sign-in always succeeds at once here.
			authenticated = true;
			callback(true);
		}
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>
		/// Prints the event instead of sending it anywhere.
		/// </summary>
		public static void CustomEvent(string eventName, IDictionary<string, object> eventData) => Debug.Log("Analytics: " + eventName + " " + string.Join(", ", eventData.Select(p => p.Key + " " + p.Value)));
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.Request(sceneName);
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		Action listeners;

		public void AddListener(Action call) => listeners += call;
		public void Invoke() => listeners?.Invoke();
	}

	public class UnityEvent<T>
	{
		Action<T> listeners;

		public void AddListener(Action<T> call) => listeners += call;
		public void Invoke(T value) => listeners?.Invoke(value);
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public readonly UnityEvent onClick = new UnityEvent();
	}

	// Setting the value tells the listeners when it changes, as in Unity
	public class Toggle : Behaviour
	{
		bool on = true;
		public readonly UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get => on;
			set
			{
				if (on != value)
				{
					on = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}

	public class Slider : Behaviour
	{
		float current;
		public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();

		public float value
		{
			get => current;
			set
			{
				// The value is not clamped, unlike Unity's Slider, which keeps it between its min
				// and max, 0 to 1 by default.
				if (current != value)
				{
					current = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}
}
