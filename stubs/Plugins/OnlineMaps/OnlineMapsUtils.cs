// Stand-in for Online Maps' utilities: screen position to map coordinates between the map's top-left
// and bottom-right corners over the control's screen rect (longitude linear, latitude by Mercator y).
using System;
using UnityEngine;

public static class OnlineMapsUtils
{
	/// <summary>A texture control fills the screen (the engine stand-in renders nothing to hit).</summary>
	public static Vector2 GetCoordsFromTexture(OnlineMaps api, GameObject go)
	{
		return GetCoordsFromTexture(api, go, Input.mousePosition);
	}

	public static Vector2 GetCoordsFromTexture(OnlineMaps api, GameObject go, Vector2 position)
	{
		return GetCoordsInRect(api, new Rect(0, 0, Screen.width, Screen.height), position);
	}

	public static Vector2 GetCoordsFromGUITexture(OnlineMaps api, GUITexture gTexture)
	{
		return GetCoordsFromGUITexture(api, gTexture, Input.mousePosition);
	}

	public static Vector2 GetCoordsFromGUITexture(OnlineMaps api, GUITexture gTexture, Vector2 position)
	{
		return GetCoordsInRect(api, gTexture.GetScreenRect(), position);
	}

	/// <summary>Screen positions count from the bottom-left corner, as Input.mousePosition does.</summary>
	static Vector2 GetCoordsInRect(OnlineMaps api, Rect rect, Vector2 position)
	{
		Vector2 tl = api.topLeftPosition, br = api.bottomRightPosition;
		float rx = rect.width > 0 ? (position.x - rect.x) / rect.width : 0.5f;
		float ry = rect.height > 0 ? (position.y - rect.y) / rect.height : 0.5f;
		double bottom = MercatorY(br.y);
		return new Vector2(Mathf.Lerp(tl.x, br.x, rx), (float)Latitude(bottom + (MercatorY(tl.y) - bottom) * Mathf.Clamp01(ry)));
	}

	/// <summary>Web Mercator y of a latitude: 0 at the equator, growing to the north.</summary>
	public static double MercatorY(double lat)
	{
		double sin = Math.Sin(lat * Math.PI / 180.0);
		return Math.Log((1 + sin) / (1 - sin)) / 2;
	}

	public static double Latitude(double mercatorY)
	{
		return Math.Atan(Math.Sinh(mercatorY)) * 180.0 / Math.PI;
	}
}
