// Host program, stand-in for the Unity player on a phone: starts the server stand-in, builds the
// scene, runs frames in real time and plays the user and the device from commands on standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Server;
using UnityEngine;

namespace Player
{
	static class Program
	{
		const string Usage = @"usage: dotnet run --project stubs/Player -- [options] < commands
options:
  --data <file>        data file of the in-process server stand-in (default: its data.json)
  --server <url>       use a server already running there instead (e.g. http://127.0.0.1:5123)
  --data-path <dir>    Application.persistentDataPath: PlayerPrefs and photos (default ./PlayerData)
  --screen <w>x<h>     screen size in pixels (default 720x1280)
  --log <file>|-       where the engine's log goes (default player.log in the data path; - = stderr)
  --scene game|maps    the game's scene, or the Online Maps example scene (default game)
" + Driver.Help;

		static int Main(string[] args)
		{
			string data = null, server = null, log = null, scene = "game";
			int width = 720, height = 1280;
			try {
				for (int i = 0; i < args.Length; i++) {
					string value = i + 1 < args.Length ? args[i + 1] : throw new ArgumentException("missing value for " + args[i]);
					switch (args[i++]) {
					case "--data": data = value; break;
					case "--server": server = value; break;
					// Here Application.persistentDataPath is assigned from the option. In Unity it
					// is read-only and set by the platform.
					case "--data-path": Application.persistentDataPath = Path.GetFullPath(value); break;
					case "--log": log = value; break;
					case "--scene": scene = value == "game" || value == "maps" ? value : throw new ArgumentException("unknown scene " + value); break;
					case "--screen":
						string[] wh = value.Split('x');
						width = int.Parse(wh[0]);
						height = int.Parse(wh[1]);
						break;
					default: throw new ArgumentException("unknown option " + args[i - 1]);
					}
				}
			} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
				Console.Error.WriteLine(e.Message + "\n" + Usage);
				return 2;
			}
			if (log != "-") {
				Directory.CreateDirectory(Application.persistentDataPath);
				Console.SetError(new StreamWriter(log ?? Path.Combine(Application.persistentDataPath, "player.log")) { AutoFlush = true });
			}

			using StandInServer local = server == null ? new StandInServer(data) : null;
			local?.Start();
			Host.ServerUrl = server ?? local.Url;
			Host.SetScreen(width, height, 320);
			var driver = new Driver(Console.Out, realTime: true) { MapsScene = scene == "maps" };
			if (driver.MapsScene) SceneBuilder.BuildMaps();
			else SceneBuilder.Build();
			driver.WaitUntil(() => driver.MapsScene || SceneController.currentScreen != null, 10);
			driver.Settle();
			var lines = new BlockingCollection<string>();
			new Thread(() => {
				for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
				lines.CompleteAdding();
			}) { IsBackground = true }.Start();

			bool echo = Console.IsInputRedirected;
			while (!driver.Quitting && !lines.IsCompleted) {
				if (lines.TryTake(out string line)) {
					if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line);
					driver.Run(line);
				} else driver.Frame();
			}
			Host.Quit();
			return 0;
		}
	}
}
