// Stand-in for the Unity engine: Input (location service, compass, gyro, pointer as mouse and
// touch, keys), with values the host sets through Host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

	public struct LocationInfo
	{
		internal float lat, lon, alt, hAcc, vAcc;
		internal double time;
		public float latitude { get { return lat; } }
		public float longitude { get { return lon; } }
		public float altitude { get { return alt; } }
		public float horizontalAccuracy { get { return hAcc; } }
		public float verticalAccuracy { get { return vAcc; } }
		public double timestamp { get { return time; } }
	}

	public class LocationService
	{
		LocationServiceStatus state = LocationServiceStatus.Stopped;
		LocationInfo fix;
		bool hasFix, warned;
		internal void SetFix(float lat, float lon, float accuracy)
		{
			fix = new LocationInfo { lat = lat, lon = lon, hAcc = accuracy, vAcc = accuracy, time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0 };
			hasFix = true;
		}
		internal void Reset() { state = LocationServiceStatus.Stopped; hasFix = false; fix = new LocationInfo(); }
		internal void BeginFrame() { if (state == LocationServiceStatus.Initializing && hasFix) state = LocationServiceStatus.Running; }

		public bool isEnabledByUser { get { return true; } }
		public LocationServiceStatus status { get { return state; } }
		public LocationInfo lastData
		{
			get
			{
				if (state != LocationServiceStatus.Running)
				{
					if (!warned) Debug.Log("Location service updates are not enabled. Check LocationService.status before querying last location.");
					warned = true;
					return new LocationInfo();
				}
				warned = false;
				return fix;
			}
		}
		public void Start() { Start(10f, 10f); }
		public void Start(float desiredAccuracyInMeters) { Start(desiredAccuracyInMeters, 10f); }
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { if (state != LocationServiceStatus.Running) state = LocationServiceStatus.Initializing; }
		public void Stop() { state = LocationServiceStatus.Stopped; }
	}

	public class Compass
	{
		internal float heading;
		public bool enabled { get; set; }
		public float trueHeading { get { return heading; } }
		public float magneticHeading { get { return heading; } }
		public float headingAccuracy { get { return 5f; } }
		public Vector3 rawVector { get { return Quaternion.Euler(0, -heading, 0) * Vector3.forward; } }
		public double timestamp { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0; } }
	}

	public class Gyroscope
	{
		internal Quaternion att = Quaternion.identity;
		public bool enabled { get; set; }
		public float updateInterval { get; set; } = 0.1f;
		public Quaternion attitude { get { return att; } }
		public Vector3 rotationRate { get { return Vector3.zero; } }
		public Vector3 rotationRateUnbiased { get { return Vector3.zero; } }
		public Vector3 gravity { get { return new Vector3(0, -1, 0); } }
		public Vector3 userAcceleration { get { return Vector3.zero; } }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static readonly LocationService location = new LocationService();
		public static readonly Compass compass = new Compass();
		public static readonly Gyroscope gyro = new Gyroscope();

		static Vector3 pointer, lastPointer;
		static bool pointerDown, pendingDown, pendingUp, downThisFrame, upThisFrame;
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		internal static void SetPointer(Vector3 pos, bool down)
		{
			pointer = pos;
			if (down && !pointerDown) pendingDown = true;
			if (!down && pointerDown) pendingUp = true;
			pointerDown = down;
		}
		internal static void PressKey(KeyCode key) { pendingKeys.Add(key); }

		internal static void BeginFrame()
		{
			location.BeginFrame();
			downThisFrame = pendingDown; upThisFrame = pendingUp;
			pendingDown = pendingUp = false;
			keysUp.Clear(); keysUp.UnionWith(keysDown);
			keysDown.Clear(); keysDown.UnionWith(pendingKeys);
			pendingKeys.Clear();
		}
		internal static void EndFrame() { lastPointer = pointer; }
		internal static IEnumerable<KeyCode> KeysDown { get { return keysDown; } }
		internal static IEnumerable<KeyCode> KeysUp { get { return keysUp; } }
		internal static bool PointerDownThisFrame { get { return downThisFrame; } }
		internal static bool PointerUpThisFrame { get { return upThisFrame; } }

		internal static void Reset()
		{
			location.Reset();
			compass.heading = 0f; compass.enabled = false;
			gyro.att = Quaternion.identity; gyro.enabled = false;
			pointer = lastPointer = Vector3.zero;
			pointerDown = pendingDown = pendingUp = downThisFrame = upThisFrame = false;
			pendingKeys.Clear(); keysDown.Clear(); keysUp.Clear();
		}

		public static Vector3 mousePosition { get { return pointer; } }
		public static bool GetMouseButton(int button) { return button == 0 && (pointerDown || downThisFrame); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && downThisFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && upThisFrame; }
		public static bool mousePresent { get { return false; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;

		public static int touchCount { get { return pointerDown || downThisFrame || upThisFrame ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
			TouchPhase phase = downThisFrame ? TouchPhase.Began : upThisFrame && !pointerDown ? TouchPhase.Ended
				: pointer != lastPointer ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { fingerId = 0, position = pointer, deltaPosition = phase == TouchPhase.Moved ? (Vector2)(pointer - lastPointer) : Vector2.zero, deltaTime = Time.deltaTime, tapCount = 1, phase = phase };
		}
		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }

		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool anyKey { get { return keysDown.Count > 0 || pointerDown; } }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || downThisFrame; } }
		public static string inputString { get { return ""; } }

		public static Vector3 acceleration { get { return new Vector3(0, -1, 0); } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Portrait; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}
}
