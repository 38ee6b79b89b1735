// Stand-in for Online Maps: the map's centre, zoom and corners (Web Mercator, 256 px tiles, a
// width x height pixel map), its tooltip, the OnChangePosition event and FindLocation through
// Google's geocoder. It draws no tiles.
using System;
using System.Collections;
using System.Text.Json;
using UnityEngine;

public class OnlineMaps : MonoBehaviour
{
	public const int MinZoom = 3;
	public const int MaxZoom = 20;

	/// <summary>Size of the map image in pixels.</summary>
	public int width = 1024;
	public int height = 1024;
	/// <summary>Text shown beside the pointer; set by the controls, drawn in OnGUI.</summary>
	public string tooltip = string.Empty;

	/// <summary>Raised whenever the visible area moves: a new centre or a new zoom.</summary>
	public event Action OnChangePosition;

	Vector2 _position;
	int _zoom = MinZoom;

	/// <summary>Centre of the map: x longitude, y latitude.</summary>
	public Vector2 position
	{
		get { return _position; }
		set
		{
			value.y = Mathf.Clamp(value.y, -85f, 85f);
			if (value == _position) return;
			_position = value;
			Changed();
		}
	}

	public int zoom
	{
		get { return _zoom; }
		set
		{
			value = Mathf.Clamp(value, MinZoom, MaxZoom);
			if (value == _zoom) return;
			_zoom = value;
			Changed();
		}
	}

	public Vector2 topLeftPosition { get { return Corner(-1); } }
	public Vector2 bottomRightPosition { get { return Corner(1); } }

	public void SetPosition(float lng, float lat)
	{
		position = new Vector2(lng, lat);
	}

	void Changed()
	{
		if (OnChangePosition != null) OnChangePosition();
	}

	Vector2 Corner(int sign)
	{
		double world = 256 * Math.Pow(2, _zoom);
		double x = (_position.x + 180.0) / 360.0 * world + sign * width / 2.0;
		double y = (0.5 - OnlineMapsUtils.MercatorY(_position.y) / (2 * Math.PI)) * world + sign * height / 2.0;
		double lng = x / world * 360.0 - 180.0;
		double lat = OnlineMapsUtils.Latitude(Math.PI * (1 - 2 * y / world));
		return new Vector2((float)lng, (float)lat);
	}

	/// <summary>Asks the geocoder for the text and centres the map on its first result.</summary>
	public void FindLocation(string search)
	{
		if (string.IsNullOrEmpty(search)) return;
		StartCoroutine(Find("https://maps.googleapis.com/maps/api/geocode/json?address=" + Uri.EscapeDataString(search) + "&sensor=false"));
	}

	IEnumerator Find(string url)
	{
		WWW www = new WWW(url);
		while (!www.isDone) yield return null;
		if (!string.IsNullOrEmpty(www.error)) { Debug.LogWarning("OnlineMaps: find location failed: " + www.error); yield break; }
		try
		{
			JsonElement results = JsonDocument.Parse(www.text).RootElement.GetProperty("results");
			if (results.GetArrayLength() == 0) { Debug.Log("OnlineMaps: nothing found"); yield break; }
			JsonElement loc = results[0].GetProperty("geometry").GetProperty("location");
			SetPosition((float)loc.GetProperty("lng").GetDouble(), (float)loc.GetProperty("lat").GetDouble());
		}
		catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is System.Collections.Generic.KeyNotFoundException)
		{
			Debug.LogWarning("OnlineMaps: unreadable geocoder answer: " + e.Message);
		}
	}

	void OnGUI()
	{
		if (string.IsNullOrEmpty(tooltip)) return;
		Vector3 p = Input.mousePosition;
		GUI.Label(new Rect(p.x + 10, Screen.height - p.y, 200, 20), tooltip);
	}
}
