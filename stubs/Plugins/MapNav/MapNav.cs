// Stand-in for MapNav: a GPS map around the device's fix. MyUpdate places every active SetGeolocation
// marker at its distance from the fix (one unit = one map pixel at the zoom, x east, z north) and
// loads Google's static map of the fix onto the renderer when the fix or the zoom changed.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class MapNav : MonoBehaviour
{
	public int zoom = 17;
	public int minZoom = 3;
	public int maxZoom = 20;
	/// <summary>While true the map neither follows the fix nor loads images.</summary>
	public bool mapDisabled;
	public int mapSize = 640;

	string loadedQuery;

	void Update()
	{
		if (!mapDisabled && Input.location.status == LocationServiceStatus.Running) MyUpdate();
	}

	public void MyUpdate()
	{
		float lat0 = Input.location.lastData.latitude, lon0 = Input.location.lastData.longitude;
		double metresPerPixel = MetresPerPixel(lat0, zoom);
		double metresPerDegree = 6378137.0 * Math.PI / 180.0;
		foreach (SetGeolocation marker in FindObjectsOfType(typeof(SetGeolocation)))
		{
			double east = (marker.lon - lon0) * metresPerDegree * Math.Cos(lat0 * Math.PI / 180.0);
			double north = (marker.lat - lat0) * metresPerDegree;
			Vector3 p = marker.transform.localPosition;
			marker.transform.localPosition = new Vector3((float)(east / metresPerPixel), p.y, (float)(north / metresPerPixel));
		}
		string query = string.Format(CultureInfo.InvariantCulture, "center={0:0.#####},{1:0.#####}&zoom={2}&size={3}x{3}", lat0, lon0, zoom, mapSize);
		if (mapDisabled || query == loadedQuery || renderer == null) return;
		loadedQuery = query;
		StartCoroutine(LoadMap(query));
	}

	/// <summary>Web Mercator ground resolution: 256 px tiles, 2^zoom tiles around the equator.</summary>
	public static double MetresPerPixel(float lat, int zoom)
	{
		return 156543.03392 * Math.Cos(lat * Math.PI / 180.0) / Math.Pow(2, zoom);
	}

	IEnumerator LoadMap(string query)
	{
		WWW www = new WWW("https://maps.googleapis.com/maps/api/staticmap?" + query + "&maptype=roadmap&sensor=true");
		while (!www.isDone) yield return null;
		if (!string.IsNullOrEmpty(www.error)) Debug.LogWarning("MapNav: map image failed: " + www.error);
		else if (query == loadedQuery && renderer != null) renderer.material.mainTexture = www.texture;
	}
}
