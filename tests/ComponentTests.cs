// Components the game offers beside its screens: the Online Maps example, its controls and 3D
// markers and the reporter's GUI, driven in the Player's maps scene; screenshots.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ComponentTests : IDisposable
	{
		readonly string dataPath = Path.Combine(Path.GetTempPath(), "component-test-" + Guid.NewGuid().ToString("N"));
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

		static bool Until(Func<bool> done)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(10);
			while (!done() && DateTime.UtcNow < end) { Host.Frame(1 / 30f); Thread.Sleep(5); }
			return done();
		}

		static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }

		/// <summary>The Online Maps example scene of the Player (--scene maps), with a server stand-in for the geocoder.</summary>
		static GameFixture Maps(int width = 720, int height = 1280) { return new GameFixture { Width = width, Height = height }.StartMaps(); }

		[Fact]
		public void ExampleGUIButtonsChangeZoom()
		{
			using var game = Maps();
			OnlineMaps map = GameObject.Find("TextureMap").GetComponent<OnlineMaps>();
			game.Run("tap -");
			Assert.Equal(14, map.zoom);
			game.Run("tap +", "tap +");
			Assert.Equal(16, map.zoom);
			game.Run("tap 4");
			Assert.Equal(4, map.zoom);
		}

		[Fact]
		public void ExampleGUISearchAndEnterCentreMapOnGeocodedPlace()
		{
			using var game = Maps();
			Assert.Contains("map TextureMap: zoom 15, centre 41.8787 -87.6403", game.Run("type Union Station", "tap Search", "screen"));
			Assert.Contains("map TextureMap: zoom 15, centre 41.8758 -87.6189", game.Run("type Buckingham Fountain", "key Return", "screen"));
		}

		[Fact]
		public void TextureControlPlacesMarkersAsTheMapMovesAndNDropsOneUnderThePointer()
		{
			using var game = Maps();
			// A 1024 px map at zoom 15 spans local x -5..5; Adams Street Roasters is 0.001 degrees west of the centre.
			Assert.Contains("marker Pin(Clone): 41.8795 -87.6310, at x -0.23 z 0.46", game.Screen());
			Assert.Contains("marker Pin(Clone): 41.8795 -87.6310, at x -0.11 z 0.23", game.Run("tap -", "screen"));
			// A quarter across the screen, half way up: a quarter of the map west of the centre.
			Assert.Contains("marker Marker3D: 41.8780 -87.6520, at x -2.50 z 0.00", game.Run("pointer 180 640", "key N", "screen"));
		}

		[Fact]
		public void DragMovesEachMapByItsOwnSurface()
		{
			using var game = Maps();
			string screen = game.Run("pointer 360 640 450 640", "screen");
			// 90 px east: an eighth of the 720 px screen that the texture map fills, 90 of the GUITexture's 1280 px.
			Assert.Contains("map TextureMap: zoom 15, centre 41.8780 -87.6355", screen);
			Assert.Contains("map GUITextureMap: zoom 15, centre 41.8780 -87.6331", screen);
		}

		[Theory]
		[InlineData(720, 1280, "(x:-640.00, y:-640.00, width:1280.00, height:1280.00)")]
		[InlineData(1920, 480, "(x:-960.00, y:-960.00, width:1920.00, height:1920.00)")]
		public void GUITextureSizeCoversTheScreenCentred(int width, int height, string inset)
		{
			using var game = Maps(width, height);
			Assert.Contains("map GUITextureMap: zoom 15, centre 41.8780 -87.6300, inset " + inset, game.Screen());
		}

		[Fact]
		public void ReporterGUIDrawsTheLogLines()
		{
			using var game = Maps();
			Debug.Log("first line");
			game.Step(0.1f);
			Assert.Contains("labels: Find place: | Log: first line", game.Screen());
		}

		[Fact]
		public void MarkersDrawOverTheMapEachFrame()
		{
			using var game = Maps();
			Renderer pin = GameObject.Find("Pin(Clone)").renderer;
			Assert.True(pin.material.renderQueue > GameObject.Find("TextureMap").renderer.material.renderQueue);
			pin.material.renderQueue = 2000;
			game.Step(0.1f);
			Assert.Equal(3000, pin.material.renderQueue);
		}

		[Fact]
		public void MarkersTurn100DegreesASecondAboutY()
		{
			using var game = Maps();
			Transform pin = GameObject.Find("Pin(Clone)").transform;
			float before = pin.eulerAngles.y;
			game.Step(0.5f);
			Near((before + 50f) % 360f, pin.eulerAngles.y);
			Near(0f, pin.eulerAngles.x);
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
