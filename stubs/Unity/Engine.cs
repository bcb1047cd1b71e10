// Stand-in for the Unity engine's player loop and its static services (Time, Application, Input, Screen,
// Handheld, Debug, Random, Mathf) and value types. Not Unity: Engine.Frame is what the player and the
// tests call with a frame time; devices print what they would do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The engine's frame: Start for behaviours new to it, Update, due Invoke calls and coroutines, then
	/// deferred destroys and the level load.
	/// </summary>
	public static class Engine
	{
		public static Action<int> sceneLoader;
		public static bool quit;
		internal static double time;
		internal static int frameCount;
		internal static int levelToLoad = -1;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public int frame;
			public double at;
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			time += deltaTime;
			++frameCount;

			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (Runs(b) && !b.started)
				{
					b.started = true;
					Call(b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Runs(b) && b.started) Call(b, "Update", null);
			foreach (Routine r in routines.ToArray())
				if (routines.Contains(r) && frameCount >= r.frame && time >= r.at) Resume(r);

			foreach (GameObject go in doomed)
			{
				if (go.destroyed) continue;
				go.transform.SetParent(null);
				Kill(go);
			}
			doomed.Clear();

			if (levelToLoad >= 0)
			{
				int level = levelToLoad;
				levelToLoad = -1;
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && !go.kept) Kill(go);
				sceneLoader(level);
			}
			behaviours.RemoveAll(b => b.destroyed);
		}

		static bool Runs(MonoBehaviour b)
		{
			return b && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			go.transform.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children) Kill(child.gameObject);
		}

		/// <summary>
		/// Empties the world for a fresh start: no objects, no pending work, PlayerPrefs read anew.
		/// </summary>
		public static void Reset()
		{
			objects.Clear();
			behaviours.Clear();
			doomed.Clear();
			routines.Clear();
			levelToLoad = -1;
			quit = false;
			time = 0;
			frameCount = 0;
			PlayerPrefs.Reload();
		}

		/// <summary>
		/// The live object of that name, inactive ones too; the newest where several share it.
		/// </summary>
		public static GameObject Find(string name)
		{
			return objects.LastOrDefault(go => go.name == name);
		}

		/// <summary>
		/// Awake for every component of the object and its children that is active in the hierarchy for
		/// the first time.
		/// </summary>
		internal static void Wake(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour b && !b.awoken)
				{
					b.awoken = true;
					behaviours.Add(b);
					Call(b, "Awake", null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
		}

		internal static object Call(object target, string name, object arg)
		{
			var key = (target.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = key.Item1; method == null && t != null; t = t.BaseType)
					method = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				methods[key] = method;
			}
			object[] args = method?.GetParameters().Length == 1 ? new[] { arg } : null;
			return method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void StartRoutine(MonoBehaviour owner, string name, IEnumerator body)
		{
			var r = new Routine { owner = owner, name = name, body = body };
			routines.Add(r);
			Resume(r);
		}

		internal static void StopRoutine(MonoBehaviour owner, string name)
		{
			routines.RemoveAll(r => r.owner == owner && r.name == name);
		}

		/// <summary>
		/// Runs the coroutine to its next yield: 0 or null waits a frame, WaitForSeconds that much game time.
		/// </summary>
		static void Resume(Routine r)
		{
			if (!r.owner || !r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.frame = frameCount + 1;
			r.at = r.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		/// <summary>
		/// Set by the environment variable NETWORK_REACHABILITY (a NetworkReachability name); NotReachable
		/// when unset.
		/// </summary>
		public static NetworkReachability internetReachability
		{
			get
			{
				return Enum.TryParse(Environment.GetEnvironmentVariable("NETWORK_REACHABILITY"), out NetworkReachability r) ? r : NetworkReachability.NotReachable;
			}
		}

		/// <summary>
		/// At the end of the frame every root object not kept by DontDestroyOnLoad is destroyed and the
		/// scene of that index is built by the registered loader.
		/// </summary>
		public static void LoadLevel(int index)
		{
			Engine.levelToLoad = index;
		}

		public static void Quit()
		{
			foreach (MonoBehaviour b in Engine.behaviours.ToArray()) Engine.Call(b, "OnApplicationQuit", null);
			PlayerPrefs.Save();
			Engine.quit = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[open url] " + url);
		}
	}

	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public Vector2 position;
	}

	/// <summary>
	/// Fed by the player: the key down in this frame and the fingers on the screen.
	/// </summary>
	public static class Input
	{
		public static KeyCode keyDown;
		public static Touch[] touches = new Touch[0];

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key == keyDown;
		}
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Console.WriteLine("[vibrate]");
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max)
		{
			return Math.Clamp(value, min, max);
		}
	}

	public record struct Vector2(float x, float y)
	{
		public static Vector2 zero
		{
			get { return default; }
		}

		public static float Distance(Vector2 a, Vector2 b)
		{
			return MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}
	}

	public record struct Vector3(float x, float y, float z = 0)
	{
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public override string ToString()
		{
			return $"({x}, {y}, {z})";
		}
	}

	public record struct Color(float r, float g, float b, float a = 1)
	{
		public static Color black
		{
			get { return new Color(0, 0, 0); }
		}
	}
}
