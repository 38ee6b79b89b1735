// Stand-in for the Unity engine: Application, Screen, Debug, PlayerPrefs, SystemInfo, Resources,
// Physics, Android bridge classes, enums and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } public RequireComponent(Type a, Type b) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }

	public static class Application
	{
		static string persistent, cache;
		public static string persistentDataPath
		{
			get { return persistent ??= Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? "PlayerData"); }
			set { persistent = value; PlayerPrefs.Unload(); }
		}
		public static string temporaryCachePath
		{
			get { string p = cache ?? Path.Combine(persistentDataPath, "Cache"); Directory.CreateDirectory(p); return p; }
			set { cache = value; }
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string unityVersion { get { return "4.6.9f1"; } }
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void OpenURL(string url) { Host.Print("open: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); }

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static void RegisterLogCallback(LogCallback handler) { legacyCallback = handler; }
		static LogCallback legacyCallback;
		internal static void RaiseLog(string message, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(message, stackTrace, type);
			legacyCallback?.Invoke(message, stackTrace, type);
		}
	}

	public static class Screen
	{
		const int W = 720, H = 1280; const float Dpi = 320f;
		public static int width { get; private set; } = W;
		public static int height { get; private set; } = H;
		public static float dpi { get; private set; } = Dpi;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool fullScreen { get; set; } = true;
		internal static void Set(int w, int h, float d) { width = w; height = h; dpi = d; }
		internal static void Reset() { Set(W, H, Dpi); sleepTimeout = SleepTimeout.SystemSetting; orientation = ScreenOrientation.Portrait; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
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
		public static void SetFloat(string key, float value) { Set(key, new Dictionary<string, float> { ["f"] = value }); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return TryGet(key, JsonValueKind.Number, out var e) && e.TryGetInt32(out int v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return TryGet(key, JsonValueKind.Object, out var e) && e.TryGetProperty("f", out var f) ? f.GetSingle() : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return TryGet(key, JsonValueKind.String, out var e) ? e.GetString() : defaultValue; }
		public static bool HasKey(string key) { lock (gate) return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (gate) Prefs.Remove(key); }
		public static void DeleteAll() { lock (gate) Prefs.Clear(); }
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
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0"; } }
		public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int systemMemorySize { get { return 2048; } }
		public static string deviceModel { get { return "Stand-in Phone"; } }
		public static string deviceName { get { return "phone"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static string deviceUniqueIdentifier { get { return "0123456789abcdef"; } }
		public static bool supportsGyroscope { get { return true; } }
		public static bool supportsLocationService { get { return true; } }
	}

	// No asset bundle here: a texture path loads as an empty 8x8 texture of that name.
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (type.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(8, 8) { name = System.IO.Path.GetFileName(path) };
			return null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static void UnloadUnusedAssets() { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Vector2 textureCoord { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	// There is no physics scene: rays hit nothing.
	public static class Physics
	{
		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Ray ray, float distance) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default; return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = default; return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { hit = default; return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { hit = default; return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return new RaycastHit[0]; }
	}

	// Android bridge: nothing to call; calls are logged, kept in Host.AndroidCalls and return defaults.
	public class AndroidJavaObject : IDisposable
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
		public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return Default<T>(className + "." + methodName); }
		public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + className + "." + methodName + "() (static)"); }
		public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return Default<T>(className + "." + methodName); }
		public T Get<T>(string fieldName) { return Default<T>(className + "." + fieldName); }
		public T GetStatic<T>(string fieldName) { return Default<T>(className + "." + fieldName); }
		public void Set<T>(string fieldName, T value) { }
		public void SetStatic<T>(string fieldName, T value) { }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
