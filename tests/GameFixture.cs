// Test helper: one game per test, built with the Player's scene builder and driven with its
// commands, against a fresh server stand-in and a fresh persistentDataPath, in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Player;
using Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Usage: <c>using var game = new GameFixture(); game.Start(); game.Run("tap Sign Up");</c>
	/// PlayerPrefs set before Start are what the game finds on the device. Every command and Step
	/// runs frames of 1/30 s without waiting; network answers arrive within a frame.
	/// </summary>
	public sealed class GameFixture : IDisposable
	{
		public readonly StandInServer Server;
		/// <summary>Application.persistentDataPath of this test: PlayerPrefs, photos.</summary>
		public readonly string DataPath;
		public Driver Driver { get; private set; }
		public SceneController Scene { get; private set; }
		/// <summary>What the driver printed (screen descriptions, messages).</summary>
		public readonly StringWriter Output = new StringWriter();
		public int Width = 720, Height = 1280;

		public GameFixture(string dataFile = null)
		{
			Host.Reset();
			ResetStatics();
			DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataPath);
			Application.persistentDataPath = DataPath;
			Application.temporaryCachePath = Path.Combine(DataPath, "Cache");
			Server = new StandInServer(dataFile);
			Server.Start();
			Host.ServerUrl = Server.Url;
			Host.Out = TextWriter.Null;
		}

		/// <summary>Builds the scene and runs frames until the first screen is shown and has started.</summary>
		public GameFixture Start()
		{
			Host.SetScreen(Width, Height, 320);
			Scene = SceneBuilder.Build();
			Driver = new Driver(Output, realTime: false);
			Assert.True(Driver.WaitUntil(() => SceneController.currentScreen != null, 10), "no screen shown at start");
			Driver.Settle();
			return this;
		}

		/// <summary>Builds the Online Maps example scene instead (the Player's --scene maps) and runs its first frames.</summary>
		public GameFixture StartMaps()
		{
			Host.SetScreen(Width, Height, 320);
			SceneBuilder.BuildMaps();
			Driver = new Driver(Output, realTime: false) { MapsScene = true };
			Driver.Settle();
			return this;
		}

		/// <summary>Signs a new player up by email on the login screen and waits for the main screen.</summary>
		public GameFixture SignUp(string email = "new@example.com")
		{
			Run("tap Sign Up", "type Email " + email, "type Password secret", "tap Sign Up");
			Assert.True(WaitUntil(() => Current == SceneController.MainScreen && !Driver.Sliding), "not on the main screen");
			return this;
		}

		/// <summary>Quits (PlayerPrefs saved) and starts again on the same device and server.</summary>
		public GameFixture Restart()
		{
			Host.Quit();
			Host.Reset();
			ResetStatics();
			Application.persistentDataPath = DataPath;
			return Start();
		}

		/// <summary>One Player command, e.g. "tap Sign Up", "type Email a@b.c", "gps 41.88 -87.63", "screen".</summary>
		public string Run(string command) { return Driver.Run(command); }
		public string Run(params string[] commands) { return string.Concat(commands.Select(Run)); }
		public string Screen() { return Driver.Run("screen"); }
		public void Step(float seconds) { Driver.Step(seconds); }
		public bool WaitUntil(Func<bool> cond, float maxSeconds = 10f) { return Driver.WaitUntil(cond, maxSeconds); }

		public STL250ScreenController Current { get { return SceneController.currentScreen; } }
		/// <summary>Alerts, opened URLs and social posts, as the player prints them.</summary>
		public List<string> Printed { get { return Host.Printed; } }

		/// <summary>An active object by name (GameObject.Find), or a tap target by name or caption.</summary>
		public GameObject Find(string what) { return GameObject.Find(what) ?? Driver.Find(what); }

		public void Dispose()
		{
			Host.Reset();
			ResetStatics();
			Host.Out = Console.Out;
			Server.Dispose();
			try { Directory.Delete(DataPath, true); } catch (IOException) { }
		}

		static List<KeyValuePair<FieldInfo, object>> initial;

		/// <summary>Takes the snapshot of the game's statics when the test assembly loads, before any test runs.</summary>
		[ModuleInitializer]
		internal static void TakeSnapshot() { ResetStatics(); }

		/// <summary>
		/// Puts the static fields of the game's types (src/ and the plug-in stand-ins) back to the
		/// values they had before the first game of this process: AppProperties' sizes, Vault's
		/// lists, SceneController's screens, singletons, events. Collections are put back as copies.
		/// </summary>
		public static void ResetStatics()
		{
			if (initial == null) {
				initial = new List<KeyValuePair<FieldInfo, object>>();
				foreach (Type type in typeof(SceneController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral) initial.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
				return;
			}
			foreach (var (f, value) in initial) {
				if (!f.IsInitOnly) f.SetValue(null, Copy(value));
				else if (f.GetValue(null) is IDictionary dict && value is IDictionary oldDict) { dict.Clear(); foreach (DictionaryEntry e in oldDict) dict.Add(e.Key, e.Value); }
				else if (f.GetValue(null) is IEnumerable set && !(set is Array) && value is IEnumerable old && set.GetType().GetMethod("Clear") is MethodInfo clear) {
					clear.Invoke(set, null);
					foreach (object x in old) set.GetType().GetMethod("Add").Invoke(set, new[] { x });
				}
			}
		}

		static object Copy(object value)
		{
			if (value is Array array) return array.Clone();
			// List, HashSet and Dictionary each have a constructor copying another of their kind.
			return value is IEnumerable && !(value is string) ? Activator.CreateInstance(value.GetType(), value) : value;
		}
	}
}
