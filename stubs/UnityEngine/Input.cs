// Stand-in for the Unity engine: Input (location service, compass, gyro, pointer as mouse, keys),
// with values the host sets through Host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

	public struct LocationInfo
	{
		internal float lat, lon, hAcc;
		public float latitude { get { return lat; } }
		public float longitude { get { return lon; } }
		public float horizontalAccuracy { get { return hAcc; } }
	}

	public class LocationService
	{
		LocationServiceStatus state = LocationServiceStatus.Stopped;
		LocationInfo fix;
		bool hasFix, warned;
		internal void SetFix(float lat, float lon, float accuracy)
		{
			fix = new LocationInfo { lat = lat, lon = lon, hAcc = accuracy };
			hasFix = true;
		}
		internal void Reset() { state = LocationServiceStatus.Stopped; hasFix = false; fix = new LocationInfo(); }
		internal void BeginFrame() { if (state == LocationServiceStatus.Initializing && hasFix) state = LocationServiceStatus.Running; }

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
		public void Start(float desiredAccuracyInMeters) { Start(desiredAccuracyInMeters, 10f); }
		/// <summary>
		/// Both distances are ignored here, and the status stays Initializing until the host gives
		/// a fix. Unity works from the device's own location.
		/// </summary>
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { if (state != LocationServiceStatus.Running) state = LocationServiceStatus.Initializing; }
		public void Stop() { state = LocationServiceStatus.Stopped; }
	}

	public class Compass
	{
		internal float heading;
		public bool enabled { get; set; }
		public float trueHeading { get { return heading; } }
	}

	public class Gyroscope
	{
		public float updateInterval { get; set; } = 0.1f;
		/// <summary>
		/// Always the identity rotation here, unlike Unity, which reports the device's attitude.
		/// </summary>
		public Quaternion attitude { get { return Quaternion.identity; } }
	}

	public static class Input
	{
		public static readonly LocationService location = new LocationService();
		public static readonly Compass compass = new Compass();
		public static readonly Gyroscope gyro = new Gyroscope();

		static Vector3 pointer;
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
		internal static IEnumerable<KeyCode> KeysDown { get { return keysDown; } }
		internal static IEnumerable<KeyCode> KeysUp { get { return keysUp; } }
		internal static bool PointerDownThisFrame { get { return downThisFrame; } }
		internal static bool PointerUpThisFrame { get { return upThisFrame; } }

		internal static void Reset()
		{
			location.Reset();
			compass.heading = 0f; compass.enabled = false;
			pointer = Vector3.zero;
			pointerDown = pendingDown = pendingUp = downThisFrame = upThisFrame = false;
			pendingKeys.Clear(); keysDown.Clear(); keysUp.Clear();
		}

		public static Vector3 mousePosition { get { return pointer; } }
		/// <summary>
		/// Only button 0 can report true in this stub, while Unity also reports the other mouse
		/// buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && (pointerDown || downThisFrame); }

		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	public enum KeyCode { None = 0, Return = 13, N = 110, KeypadEnter = 271 }
}
