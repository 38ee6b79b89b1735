// Stand-in for the Unity engine: the API a host (the player program, tests) uses to run frames
// and to play the device: location, heading, network, screen, pointer, keys, IMGUI.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		public static TextWriter Out = Console.Out;
		public static readonly List<string> Printed = new List<string>();
		// Calls made on Android objects ("class.method" and the arguments), oldest first.
		public static readonly List<(string method, object[] args)> AndroidCalls = new List<(string, object[])>();
		internal static int pendingRequests, startedRequests;
		// WWW requests not answered yet, and all started so far: a host stepping simulated time waits for them.
		public static int PendingRequests { get { return System.Threading.Volatile.Read(ref pendingRequests); } }
		public static int StartedRequests { get { return System.Threading.Volatile.Read(ref startedRequests); } }
		public static string ServerUrl = Environment.GetEnvironmentVariable("UNITY_SERVER_URL");

		public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }
		public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }
		public static void Quit()
		{
			Engine.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			GUI.Reset();
			PlayerPrefs.Unload();
			Printed.Clear();
			AndroidCalls.Clear();
		}
		public static void Print(string line)
		{
			lock (Printed) Printed.Add(line);
			Out.WriteLine(line);
			Out.Flush();
		}

		public static void SetLocation(float lat, float lon, float accuracy) { Input.location.SetFix(lat, lon, accuracy); }
		public static void SetHeading(float deg) { Input.compass.heading = deg; }
		public static void SetNetwork(bool reachable)
		{
			Application.internetReachability = reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		}
		public static void SetScreen(int width, int height, float dpi) { Screen.Set(width, height, dpi); }
		public static void SetPointer(Vector3 screenPos, bool down) { Input.SetPointer(screenPos, down); }
		public static void PressKey(KeyCode key) { Input.PressKey(key); }
		public static void ClickGUIButton(string caption) { GUI.clicks.Add(caption); }
		public static void TypeGUIText(string text) { GUI.typed = text; }
		// Texts of the GUI.Label calls of the last frame's Repaint pass, in drawing order.
		public static string[] GUILabels() { return GUI.labels.ToArray(); }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = 0f; frameCount = 0; }
	}
}
