// Stand-in for the Unity engine: Application, Screen, Debug, PlayerPrefs, SystemInfo, Resources,
// Physics, Android bridge classes, enums and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public static class Application
	{
		static string persistent, cache;
		public static string persistentDataPath
		{
			// Comes from the UNITY_PERSISTENT_DATA_PATH variable or ./PlayerData and can be set,
			// unlike Unity, where it is read-only. A new path drops the loaded PlayerPrefs so they
			// reload from there.
			get { return persistent ??= Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? "PlayerData"); }
			set { persistent = value; PlayerPrefs.Unload(); }
		}
		public static string temporaryCachePath
		{
			get { string p = cache ?? Path.Combine(persistentDataPath, "Cache"); Directory.CreateDirectory(p); return p; }
			set { cache = value; }
		}
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Only prints the URL through Host.Print, unlike Unity, which opens it in the system's
		/// browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Host.Print("open: " + url); }

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string message, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(message, stackTrace, type);
		}
	}

	public static class Screen
	{
		const int W = 720, H = 1280; const float Dpi = 320f;
		public static int width { get; private set; } = W;
		public static int height { get; private set; } = H;
		public static float dpi { get; private set; } = Dpi;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		internal static void Set(int w, int h, float d) { width = w; height = h; dpi = d; }
		internal static void Reset() { Set(W, H, Dpi); sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here, unlike Unity, where it is true in the Editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}
	}

	// Kept in playerprefs.json under Application.persistentDataPath; loaded on first use.
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> prefs;
		static readonly object gate = new object();
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		static Dictionary<string, JsonElement> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, JsonElement>();
				try
				{
					if (File.Exists(FilePath)) prefs = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? prefs;
				}
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message); }
				return prefs;
			}
		}
		internal static void Unload() { lock (gate) prefs = null; }

		static void Set(string key, object value) { lock (gate) Prefs[key] = JsonSerializer.SerializeToElement(value); }
		static bool TryGet(string key, JsonValueKind kind, out JsonElement e)
		{
			lock (gate) return Prefs.TryGetValue(key, out e) && e.ValueKind == kind;
		}
		// ints are stored as JSON numbers, floats as {"f": number}, strings as JSON strings
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return TryGet(key, JsonValueKind.Number, out var e) && e.TryGetInt32(out int v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return TryGet(key, JsonValueKind.String, out var e) ? e.GetString() : defaultValue; }
		public static bool HasKey(string key) { lock (gate) return Prefs.ContainsKey(key); }
		public static void Save()
		{
			lock (gate)
			{
				if (prefs == null) return;
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs, new JsonSerializerOptions { WriteIndented = true }));
			}
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed values here, unlike Unity, which reports the device's own graphics and memory.
		/// </summary>
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0"; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	// No asset bundle here: a texture path loads as an empty 8x8 texture of that name.
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			// Any path yields a texture, even one with no asset, whereas Unity returns null when
			// nothing is found there. Other types give null.
			if (type.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(8, 8) { name = System.IO.Path.GetFileName(path) };
			return null;
		}
	}

	public class Collider : Component { }
	public class BoxCollider : Collider { }

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
	}

	public struct RaycastHit
	{
		public Collider collider { get; }
	}

	// There is no physics scene: rays hit nothing.
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default; return false; }
	}

	// Android bridge: nothing to call; calls are logged, kept in Host.AndroidCalls and return defaults.
	public class AndroidJavaObject
	{
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; Debug.Log("AndroidJavaObject: new " + className); }
		static T Default<T>(string what)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(what);
			return default;
		}
		public void Call(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject: " + className + "." + methodName + "()");
			Host.AndroidCalls.Add((className + "." + methodName, args));
		}
		public T GetStatic<T>(string fieldName) { return Default<T>(className + "." + fieldName); }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
