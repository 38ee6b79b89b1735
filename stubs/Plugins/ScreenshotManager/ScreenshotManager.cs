// Stand-in for ScreenshotManager (save-to-gallery plug-in): Save writes a PNG of the screen size
// into Application.persistentDataPath at the end of the frame and then raises
// ScreenshotFinishedSaving and ImageFinishedSaving with the file's path.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
	public static event Action<string> ScreenshotFinishedSaving;
	public static event Action<string> ImageFinishedSaving;

	static int count;

	/// <summary>A coroutine; albumName is the gallery album, which has no place on disk here; callback raises the events.</summary>
	public static IEnumerator Save(string fileName, string albumName = "MyScreenshots", bool callback = false)
	{
		yield return new WaitForEndOfFrame();

		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		Directory.CreateDirectory(Application.persistentDataPath);
		string path = Path.Combine(Application.persistentDataPath, fileName + "_" + (++count) + "_" + DateTime.Now.ToString("yyMMdd-HHmmss") + ".png");
		File.WriteAllBytes(path, tex.EncodeToPNG());

		if (callback) {
			Raise(ScreenshotFinishedSaving, path);
			Raise(ImageFinishedSaving, path);
		}
	}

	/// <summary>Skips handlers whose behaviour has been destroyed (their scene is gone).</summary>
	static void Raise(Action<string> handlers, string path)
	{
		if (handlers == null) return;
		foreach (Action<string> h in handlers.GetInvocationList()) {
			if (h.Target is UnityEngine.Object owner && !owner) continue;
			h(path);
		}
	}
}
