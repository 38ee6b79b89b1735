// Host program, stand-in for the phone's touch screen and sensors: runs frames (in real time or
// simulated) and carries out the user's commands: taps on buttons as NGUI's camera would deliver
// them, typing, GPS fixes, compass heading, network, pause, and a textual view of the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

namespace Player
{
	public class Driver
	{
		public const string Help = @"commands, one a line:
  tap <name or caption>[ #n]   tap a button (the n-th of that caption), a list item or a field
  type <field> <text>          type into a text field (e.g. type Email me@example.com)
  gps <lat> <lon> [<acc m>]    a location fix (accuracy 5 m unless given)
  heading <degrees>            compass heading
  net on|off                   network reachability
  pause | resume               the app goes to the background and back
  wait <seconds>               let time pass
  screen                       what the screen shows: text, buttons, fields, nav bar, tab bar
  key <name>                   a key press (Return, N)
  pointer <x> <y> [<x2> <y2>]  the pointer to screen pixel x y (from the bottom left), or a drag from there to x2 y2
  quit
in the maps scene (--scene maps):
  tap <caption>                press a GUI button: -, +, Search, or a zoom level 3 to 20
  type <text>                  type into the Find place field
  screen                       the maps' zoom and centre, the 3D markers, the GUI labels drawn";
		public const float FrameTime = 1f / 30f;

		public readonly TextWriter Out;
		/// <summary>Real time paces frames by the clock; simulated time runs them at once and lets network answers arrive within a frame.</summary>
		public readonly bool RealTime;
		public bool Quitting { get; private set; }
		/// <summary>While the app is in the background the player runs no frames.</summary>
		public bool Paused { get; private set; }
		/// <summary>The Online Maps example scene (SceneBuilder.BuildMaps): tap, type and screen work on its IMGUI.</summary>
		public bool MapsScene;
		readonly Stopwatch clock = Stopwatch.StartNew();
		double gameClock;

		public Driver(TextWriter output, bool realTime)
		{
			Out = output;
			RealTime = realTime;
		}

		// ---- time

		public void Frame()
		{
			if (!RealTime) WaitForAnswers();
			if (!Paused) Host.Frame(FrameTime);
			if (!RealTime) return;
			gameClock += FrameTime;
			double ahead = gameClock - clock.Elapsed.TotalSeconds;
			if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
			else if (ahead < -0.5) gameClock = clock.Elapsed.TotalSeconds;
		}

		/// <summary>Simulated time: waits (real time, at most 10 s) until every request has its answer.</summary>
		static void WaitForAnswers()
		{
			var watch = Stopwatch.StartNew();
			while (Host.PendingRequests > 0 && watch.Elapsed.TotalSeconds < 10) Thread.Sleep(1);
		}

		public void Step(float seconds)
		{
			for (int n = Mathf.CeilToInt(seconds / FrameTime - 0.001f); n > 0; n--) Frame();
		}

		/// <summary>Runs frames until cond holds; false when maxSeconds of game time pass first.</summary>
		public bool WaitUntil(Func<bool> cond, float maxSeconds = 10f)
		{
			for (float t = 0; !cond(); t += FrameTime) {
				if (t >= maxSeconds) return false;
				Frame();
			}
			return true;
		}

		static readonly FieldInfo nextScreen = typeof(SceneController).GetField("nextScreen", BindingFlags.NonPublic | BindingFlags.Static);

		/// <summary>True while SceneController slides from one screen to the next.</summary>
		public static bool Sliding { get { return nextScreen.GetValue(null) != null; } }

		/// <summary>After a command: half a second, then until slides have ended and answers to requests are in.</summary>
		public void Settle()
		{
			Step(0.5f);
			for (int i = 0; i < 5; i++) {
				int started = Host.StartedRequests;
				WaitUntil(() => !Sliding && Host.PendingRequests == 0, 5f);
				Step(0.3f); // the game polls its requests every 0.25 s
				if (started == Host.StartedRequests && Host.PendingRequests == 0 && !Sliding) break;
			}
		}

		// ---- commands

		/// <summary>Carries out one command line and returns what it printed (also written to Out).</summary>
		public string Run(string line)
		{
			var o = new StringWriter();
			string[] w = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			string cmd = w.Length > 0 ? w[0].ToLowerInvariant() : "", arg = w.Length > 1 ? w[1].Trim() : "";
			string[] a = arg.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			try {
				if (cmd != "wait" && cmd != "quit") WaitUntil(() => !Sliding, 5f); // as a user waits for a slide to end
				switch (cmd) {
				case "": break;
				case "tap" when MapsScene:
					// The zoom-level buttons have no caption: of n clicks on an empty caption, the last reaches level n + 2.
					if (int.TryParse(arg, out int level) && level >= OnlineMaps.MinZoom && level <= OnlineMaps.MaxZoom)
						for (int i = OnlineMaps.MinZoom; i <= level; i++) Host.ClickGUIButton("");
					else Host.ClickGUIButton(arg);
					Settle();
					break;
				case "type" when MapsScene: Host.TypeGUIText(arg); Settle(); break;
				case "tap":
					GameObject target = Find(arg);
					if (target == null) o.WriteLine("nothing to tap: " + arg);
					else { Tap(target); Settle(); }
					break;
				case "type":
					string[] f = arg.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
					UIInput input = f.Length > 0 ? FindInput(f[0]) : null;
					if (input == null || !input.enabled) o.WriteLine("no text field to type in: " + arg);
					else { Type(input, f.Length > 1 ? f[1] : ""); Settle(); }
					break;
				case "gps":
					Host.SetLocation(F(a[0]), F(a[1]), a.Length > 2 ? F(a[2]) : 5f);
					Settle();
					break;
				case "heading": Host.SetHeading(F(a[0])); Settle(); break;
				case "net": Host.SetNetwork(a[0] == "on"); Settle(); break;
				case "pause": Host.Pause(Paused = true); break;
				case "resume": Host.Pause(Paused = false); Settle(); break;
				case "key": Host.PressKey(Enum.Parse<KeyCode>(arg, true)); Settle(); break;
				case "pointer":
					var from = new Vector3(F(a[0]), F(a[1]), 0);
					Host.SetPointer(from, false);
					if (a.Length >= 4) {
						Host.SetPointer(from, true);
						Frame();
						from = new Vector3(F(a[2]), F(a[3]), 0);
						Host.SetPointer(from, true);
						Frame();
						Host.SetPointer(from, false);
					}
					Settle();
					break;
				case "wait": Step(F(a[0])); break;
				case "screen": o.Write(MapsScene ? DescribeMaps() : Describe()); break;
				case "quit": Quitting = true; break;
				case "help": o.WriteLine(Help); break;
				default: o.WriteLine("unknown command: " + cmd + "\n" + Help); break;
				}
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
				o.WriteLine("bad arguments: " + line + "\n" + Help);
			}
			Out.Write(o.ToString());
			Out.Flush();
			return o.ToString();
		}

		/// <summary>A tap as NGUI's camera delivers it: a field gets selected, then OnClick goes to the object.</summary>
		public void Tap(GameObject go)
		{
			UIInput input = go.GetComponent<UIInput>();
			if (input != null) input.isSelected = true;
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		public void Type(UIInput input, string text) { input.isSelected = true; input.value = text; }

		static float F(string s) { return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }

		// ---- finding what the user means

		static UIRoot Root { get { return UIRoot.list.FirstOrDefault(r => r != null); } }
		static GameObject Popup { get { return UnityEngine.Object.FindObjectOfType<SceneController>()?.popup; } }
		static bool PopupShown { get { return Popup is GameObject popup && popup.activeInHierarchy; } }

		/// <summary>What a tap can reach, topmost first: the popup covers everything else while open.</summary>
		static List<GameObject> Scopes()
		{
			var scopes = new List<GameObject>();
			if (Root == null || SceneController.NavBar == null) return scopes;
			if (PopupShown) return new List<GameObject> { Popup };
			if (SceneController.currentScreen != null) scopes.Add(SceneController.currentScreen.gameObject);
			scopes.Add(SceneController.NavBar.gameObject);
			scopes.Add(SceneController.TabBar.gameObject);
			return scopes;
		}

		/// <summary>Active and not moved off the screen by a tween (the loading cover, the distance indicator, the tab bar).</summary>
		static IEnumerable<GameObject> Visible(GameObject go)
		{
			if (!go.activeInHierarchy || !OnScreen(go)) yield break;
			yield return go;
			foreach (Transform child in go.transform)
				foreach (GameObject x in Visible(child.gameObject)) yield return x;
		}

		static bool OnScreen(GameObject go)
		{
			if (go.GetComponent<TweenPosition>() == null || go.GetComponent<UIWidget>() is not UIWidget w) return true;
			Vector3 p = go.transform.localPosition;
			float cx = w.pivot == UIWidget.Pivot.Left ? p.x + w.width / 2f : p.x;
			return Mathf.Abs(cx) - w.width / 2f < Screen.width / 2f && Mathf.Abs(p.y) - w.height / 2f < Screen.height / 2f;
		}

		static bool Clickable(GameObject go) { return go.GetComponent<UIButtonMessage>() != null || go.GetComponent<UIInput>() != null; }

		/// <summary>The nearest object from go upwards that takes a tap.</summary>
		static GameObject ClickableFrom(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (Clickable(t.gameObject)) return t.gameObject;
			return null;
		}

		static string Text(GameObject go) { return go.GetComponent<UILabel>()?.text; }

		static string Loose(string s) { return s == null ? null : Regex.Replace(s, @"\s+", "").ToLowerInvariant(); }

		/// <summary>
		/// The object to tap for "what": an object of that name, else one whose label shows that text
		/// (exactly, then ignoring case and spaces, then its first line, then containing it); "what #n"
		/// takes the n-th of several.
		/// </summary>
		public static GameObject Find(string what)
		{
			int index = 1;
			Match m = Regex.Match(what, @"^(.*?)\s*#(\d+)$");
			if (m.Success) { what = m.Groups[1].Value; index = int.Parse(m.Groups[2].Value); }
			var all = Scopes().SelectMany(Visible).ToList();
			string loose = Loose(what);
			var tests = new Func<GameObject, bool>[] {
				go => go.name == what || Text(go) == what,
				go => Loose(go.name) == loose || Loose(Text(go)) == loose,
				go => Text(go) is string s && Loose(s.Split('\n')[0]) == loose,
				go => Text(go) is string s && loose.Length > 0 && Loose(s).Contains(loose),
			};
			foreach (var test in tests) {
				var found = all.Where(test).Select(ClickableFrom).Where(go => go != null).Distinct().ToList();
				if (found.Count > 0) return index <= found.Count ? found[index - 1] : null;
			}
			return null;
		}

		public static UIInput FindInput(string what)
		{
			GameObject go = Find(what);
			return go == null ? null : go.GetComponent<UIInput>() ?? go.GetComponentInChildren<UIInput>();
		}

		// ---- the screen as text

		/// <summary>The current screen's name, its visible texts, buttons and fields, then nav bar, tab bar, popup.</summary>
		public static string Describe()
		{
			var o = new StringWriter();
			STL250ScreenController screen = SceneController.currentScreen;
			if (screen == null || Root == null) { o.WriteLine("screen: (none)"); return o.ToString(); }
			o.WriteLine("screen: " + screen.name);
			Section(o, screen.gameObject);
			var nav = SceneController.NavBar;
			string navBar = Buttons(nav.gameObject) + (nav.ShowRadar ? "  radar: " + nav.radar.dotsParent.childCount + " dots" : "");
			if (navBar.Length > 0) o.WriteLine("nav bar: " + navBar);
			string tabBar = Buttons(SceneController.TabBar.gameObject);
			if (tabBar.Length > 0) o.WriteLine("tab bar: " + tabBar);
			if (PopupShown) o.WriteLine("popup: " + Buttons(Popup));
			if (AR.arCamera != null && AR.arCamera.cameraPreviewObj.activeInHierarchy) o.WriteLine("camera: preview on");
			if (screen == SceneController.GameScreen) {
				foreach (ARItem item in UnityEngine.Object.FindObjectsOfType<ARItem>())
					if (item.SourceItem != null) o.WriteLine("ar item: " + item.SourceItem.Title + ", " + Mathf.RoundToInt(item.SourceItem.Distance.magnitude) + " m");
				if (GameScreenController.state == GameState.Map && UnityEngine.Object.FindObjectOfType<AR>() is AR ar) {
					var marks = ar.markerParent.Cast<Transform>().Select(t => t.GetComponent<MeshRenderer>().material.mainTexture).ToList();
					o.WriteLine("map: zoom " + SceneController.GameScreen.mapContainer.zoom + ", " + marks.Count + " markers, " + marks.Count(t => t == ar.transparentOfferTex || t == ar.transparentCakeTex) + " ghost");
				}
			}
			return o.ToString();
		}

		/// <summary>The maps scene: each map's zoom and centre (and its GUITexture's inset), each 3D marker, the IMGUI labels of the last frame.</summary>
		public static string DescribeMaps()
		{
			var o = new StringWriter();
			o.WriteLine("screen: maps");
			foreach (OnlineMaps map in UnityEngine.Object.FindObjectsOfType<OnlineMaps>()) {
				o.WriteLine(FormattableString.Invariant($"map {map.name}: zoom {map.zoom}, centre {map.position.y:F4} {map.position.x:F4}")
					+ (map.guiTexture != null ? ", inset " + map.guiTexture.pixelInset : ""));
				foreach (OnlineMapsMarker3D m in map.GetComponent<OnlineMapsTextureControl>()?.markers3D ?? new OnlineMapsMarker3D[0]) {
					Vector3 p = m.instance.transform.localPosition;
					string place = m.instance.activeSelf ? FormattableString.Invariant($"at x {p.x:F2} z {p.z:F2}") : "off the map";
					Renderer r = m.instance.renderer;
					o.WriteLine(FormattableString.Invariant($"  marker {m.instance.name}: {m.position.y:F4} {m.position.x:F4}, {place}, turned {m.instance.transform.eulerAngles.y:F0}")
						+ (r != null ? ", render queue " + r.material.renderQueue : ""));
				}
			}
			string[] labels = Host.GUILabels();
			if (labels.Length > 0) o.WriteLine("labels: " + string.Join(" | ", labels));
			return o.ToString();
		}

		static void Section(TextWriter o, GameObject scope)
		{
			var texts = new List<string>();
			var buttons = new List<string>();
			var fields = new List<string>();
			foreach (GameObject go in Visible(scope)) {
				if (go.GetComponent<UIInput>() is UIInput input) { fields.Add(go.name + " \"" + (input.label != null ? input.label.text : input.value) + "\""); continue; }
				if (go.GetComponent<UIButtonMessage>() != null) buttons.Add(Caption(go));
				if (go.GetComponent<UISprite>() is UISprite sprite && sprite.spriteName != null && sprite.spriteName.StartsWith("Label-")) texts.Add("(" + sprite.spriteName + ")");
				if (go.GetComponent<UITexture>() is UITexture tex && tex.mainTexture != null) texts.Add("(image " + tex.mainTexture.width + "x" + tex.mainTexture.height + ")");
				string text = Text(go);
				bool caption = go.name == "Label" && Clickable(go.transform.parent.gameObject);
				if (!string.IsNullOrEmpty(text) && !caption) texts.Add(Regex.Replace(text, @"\n+", " / "));
			}
			if (texts.Count > 0) o.WriteLine("  text: " + string.Join(" | ", texts));
			if (buttons.Count > 0) o.WriteLine("  buttons: " + Numbered(buttons));
			if (fields.Count > 0) o.WriteLine("  fields: " + string.Join(", ", fields));
		}

		static string Buttons(GameObject scope)
		{
			return Numbered(Visible(scope).Where(go => go.GetComponent<UIButtonMessage>() != null).Select(Caption).ToList());
		}

		/// <summary>What to type after tap: the caption, else a list item's first line, else the name.</summary>
		static string Caption(GameObject go)
		{
			Transform label = go.transform.FindChild("Label");
			string caption = label != null && label.gameObject.activeSelf ? Text(label.gameObject) : null;
			if (string.IsNullOrEmpty(caption) && go.GetComponent<TableItemController>() is TableItemController cell) {
				UILabel first = cell.titleLabel ?? cell.textLabel;
				caption = first != null ? first.text.Split('\n')[0] : null;
			}
			return string.IsNullOrEmpty(caption) ? go.name : caption;
		}

		/// <summary>[a] [b] [b #2]: repeated captions get the index that tap takes.</summary>
		static string Numbered(List<string> names)
		{
			var seen = new Dictionary<string, int>();
			return string.Join(" ", names.Select(n => {
				seen[n] = seen.TryGetValue(n, out int k) ? k + 1 : 1;
				return "[" + n + (seen[n] > 1 ? " #" + seen[n] : "") + "]";
			}));
		}
	}
}
