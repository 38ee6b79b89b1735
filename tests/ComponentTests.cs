// Components the game offers beside its screens: the Online Maps example and controls, the
// reporter's GUI, small behaviours and screenshots, each placed on an object as its code expects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Server;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ComponentTests : IDisposable
	{
		readonly string dataPath = Path.Combine(Path.GetTempPath(), "component-test-" + Guid.NewGuid().ToString("N"));
		readonly string serverUrl = Host.ServerUrl;
		readonly List<string> logs = new List<string>();

		public ComponentTests()
		{
			Host.Reset();
			Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = dataPath;
			Application.temporaryCachePath = Path.Combine(dataPath, "Cache");
			Application.logMessageReceived += Capture;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= Capture;
			Host.Reset();
			Host.ServerUrl = serverUrl;
			Directory.Delete(dataPath, true);
		}

		void Capture(string message, string stackTrace, LogType type) { lock (logs) logs.Add(type + ": " + message); }

		/// <summary>Builds the object inactive so that setup can fill inspector fields before Awake, then activates it.</summary>
		static GameObject Place(string name, Action<GameObject> setup, params Type[] components)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			foreach (Type t in components) go.AddComponent(t);
			setup?.Invoke(go);
			go.SetActive(true);
			return go;
		}

		static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(1 / 30f); }

		static bool Until(Func<bool> done)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(10);
			while (!done() && DateTime.UtcNow < end) { Host.Frame(1 / 30f); Thread.Sleep(5); }
			return done();
		}

		static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }

		[Fact]
		public void ExampleGUIButtonsChangeZoom()
		{
			var api = Place("Map", null, typeof(OnlineMaps), typeof(ExampleGUI)).GetComponent<OnlineMaps>();
			api.zoom = 10;
			Host.ClickGUIButton("-");
			Frames(1);
			Assert.Equal(9, api.zoom);
			Host.ClickGUIButton("+");
			Frames(1);
			Assert.Equal(10, api.zoom);
			// The level buttons (3 to 20) have no caption; two clicks reach the first two, the second sets level 4.
			Host.ClickGUIButton("");
			Host.ClickGUIButton("");
			Frames(1);
			Assert.Equal(4, api.zoom);
		}

		[Fact]
		public void ExampleGUISearchAndEnterCentreMapOnGeocodedPlace()
		{
			using var server = new StandInServer(null, 0);
			server.Start();
			Host.ServerUrl = server.Url;
			var api = Place("Map", null, typeof(OnlineMaps), typeof(ExampleGUI)).GetComponent<OnlineMaps>();

			Host.TypeGUIText("Union Station");
			Host.ClickGUIButton("Search");
			Assert.True(Until(() => api.position != Vector2.zero));
			Near(-87.6403f, api.position.x);
			Near(41.8787f, api.position.y);

			Host.TypeGUIText("Buckingham Fountain");
			Frames(1);
			Host.PressKey(KeyCode.Return);
			Assert.True(Until(() => api.position.x > -87.63f));
			Near(-87.6189f, api.position.x);
			Near(41.8758f, api.position.y);
		}

		[Fact]
		public void TextureControlPlacesMovesDropsAndRemovesMarkers()
		{
			new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
			var map = Place("Map", go => go.GetComponent<OnlineMapsTextureControl>().markers3D = new OnlineMapsMarker3D[0],
				typeof(OnlineMaps), typeof(OnlineMapsTextureControl));
			var api = map.GetComponent<OnlineMaps>();
			var control = map.GetComponent<OnlineMapsTextureControl>();

			// Zoom 3, 1024 px: the map spans 180 degrees of longitude over local x -5..5.
			var marker = control.AddMarker3D(new Vector2(45, 0), new GameObject("Pin"));
			Assert.Equal("Pin(Clone)", marker.instance.name);
			Assert.Same(map.transform, marker.instance.transform.parent);
			api.SetPosition(-30, 0);
			Near(165f / 180f * 10f - 5f, marker.instance.transform.localPosition.x);
			api.SetPosition(45, 0);
			Near(0f, marker.instance.transform.localPosition.x);
			Near(0f, marker.instance.transform.localPosition.z);

			// N (on release) drops a marker where the pointer is: a quarter across the screen is longitude 0.
			Host.SetPointer(new Vector3(Screen.width * 0.25f, Screen.height * 0.5f, 0), false);
			Host.PressKey(KeyCode.N);
			Frames(2);
			Assert.Equal(2, control.markers3D.Length);
			var dropped = control.markers3D[1];
			Near(0f, dropped.position.x);
			Near(0f, dropped.position.y);
			Near(-2.5f, dropped.instance.transform.localPosition.x);

			map.SendMessage("RemoveMarker3D", dropped);
			Frames(1);
			Assert.Equal(new[] { marker }, control.markers3D);
			Assert.True(dropped.instance == null);
			Assert.True(marker.instance != null);
		}

		[Fact]
		public void GUITextureControlTakesCoordinatesFromItsTextureWhenHit()
		{
			// The texture covers the middle half of the 720x1280 screen: x 180..540, y 320..960.
			var map = Place("Map", go => { go.transform.position = new Vector3(0.5f, 0.5f, 0); go.transform.localScale = new Vector3(0.5f, 0.5f, 1); },
				typeof(GUITexture), typeof(OnlineMaps), typeof(OnlineMapsGUITextureControl));
			var api = map.GetComponent<OnlineMaps>();

			// Pressed below the texture and dragged east: no hit, the map stays.
			Host.SetPointer(new Vector3(360, 100, 0), true);
			Frames(1);
			Host.SetPointer(new Vector3(450, 100, 0), true);
			Frames(1);
			Host.SetPointer(new Vector3(450, 100, 0), false);
			Frames(1);
			Assert.Equal(Vector2.zero, api.position);

			// Grabbed at the centre and dragged a quarter of the texture's width (45 degrees) east.
			Host.SetPointer(new Vector3(360, 640, 0), true);
			Frames(1);
			Host.SetPointer(new Vector3(450, 640, 0), true);
			Frames(1);
			Near(-45f, api.position.x);
			Near(0f, api.position.y);
		}

		[Fact]
		public void GUITextureControlWithoutGUITextureLogsErrorAndRemovesItself()
		{
			var map = new GameObject("Map", typeof(OnlineMaps), typeof(OnlineMapsGUITextureControl));
			Frames(1);
			Assert.Contains("Error: Can not find GUITexture.", logs);
			Assert.Null(map.GetComponent<OnlineMapsGUITextureControl>());
		}

		[Fact]
		public void ReporterGUIDrawsReporterLogLines()
		{
			Place("Reporter", null, typeof(Reporter), typeof(ReporterGUI));
			Debug.Log("first line");
			Debug.LogWarning("second line");
			Frames(1);
			string[] drawn = Host.GUILabels();
			Assert.InRange(Array.IndexOf(drawn, "Log: first line"), 0, Array.IndexOf(drawn, "Warning: second line") - 1);
		}

		[Fact]
		public void GUITextureSizeCoversScreenKeepingAspectCentred()
		{
			var tex = new Texture2D(512, 256);
			var tall = Place("Tall", go => go.GetComponent<GUITexture>().texture = tex, typeof(GUITexture), typeof(GUITextureSize));
			Frames(1);
			Assert.Equal(new Rect(-1280, -640, 2560, 1280), tall.guiTexture.pixelInset);

			Host.SetScreen(1920, 480, 160);
			var wide = Place("Wide", go => go.GetComponent<GUITexture>().texture = tex, typeof(GUITexture), typeof(GUITextureSize));
			Frames(1);
			Assert.Equal(new Rect(-960, -480, 1920, 960), wide.guiTexture.pixelInset);
		}

		[Fact]
		public void RenderOrderSetsRenderQueueEachFrame()
		{
			var go = Place("Overlay", g => g.GetComponent<RenderOrder>().order = 3100, typeof(MeshRenderer), typeof(RenderOrder));
			Frames(1);
			Assert.Equal(3100, go.renderer.material.renderQueue);
			go.renderer.material.renderQueue = 2000;
			Frames(1);
			Assert.Equal(3100, go.renderer.material.renderQueue);
		}

		[Fact]
		public void RotateTurns100DegreesASecondAboutY()
		{
			var go = Place("Spinner", g => g.transform.eulerAngles = new Vector3(0, 20, 0), typeof(Rotate));
			Host.Frame(0.5f);
			Near(70f, go.transform.eulerAngles.y);
			Host.Frame(0.25f);
			Near(95f, go.transform.eulerAngles.y);
			Near(0f, go.transform.eulerAngles.x);
			Near(0f, go.transform.eulerAngles.z);
		}

		class RenderLog : MonoBehaviour
		{
			public static readonly List<string> rendered = new List<string>();
			void OnPostRender() { rendered.Add(name); }
		}

		[Fact]
		public void GetScreenshotTextureRendersCamerasByDepthSkippingExcluded()
		{
			// The capture runs as a coroutine of the app's controller; its Start needs the whole scene.
			Place("AppController", go => go.GetComponent<AppController>().enabled = false, typeof(AppController));
			RenderLog.rendered.Clear();
			Camera Cam(string name, float depth)
			{
				var c = new GameObject(name, typeof(Camera), typeof(RenderLog)).GetComponent<Camera>();
				c.depth = depth;
				return c;
			}
			Cam("Front", 2);
			Cam("Back", 0);
			Camera ui = Cam("UI", 1);
			Host.SetScreen(480, 800, 240);

			Texture2D shot = null;
			Screenshot.GetScreenshotTexture(t => shot = t, new[] { ui });
			Assert.True(Until(() => shot != null));
			Assert.Equal((480, 800), (shot.width, shot.height));
			Assert.Equal(new[] { "Back", "Front" }, RenderLog.rendered);
		}

		[Fact]
		public void ScreenshotSavesPngToCacheAndHandsItsBytesToGallery()
		{
			var tex = new Texture2D(4, 2);
			tex.SetPixel(1, 1, Color.red);
			byte[] png = tex.EncodeToPNG();

			string path = Screenshot.SaveTextureToStorage(tex);
			Assert.Equal(Path.Combine(dataPath, "Cache"), Path.GetDirectoryName(Path.GetFullPath(path)));
			Assert.EndsWith(".png", path);
			Assert.Equal(png, File.ReadAllBytes(path));

			Screenshot.SaveImageAtPathToGallery(path);
			Screenshot.SaveTextureToGallery(tex);
			Assert.Equal(2, Host.AndroidCalls.Count);
			foreach (var call in Host.AndroidCalls)
			{
				Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity.addImageBytesToGallery", call.method);
				Assert.Equal(png, Assert.IsType<byte[]>(Assert.Single(call.args)));
			}
			Assert.DoesNotContain(logs, l => l.Contains("not implemented"));
		}
	}
}
