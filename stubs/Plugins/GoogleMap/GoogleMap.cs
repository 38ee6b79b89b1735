// Stand-in for the GoogleMap plug-in: a static map image of its markers and paths. Refresh builds
// Google's static map URL and loads it through WWW onto the object's UITexture (else its renderer).
using System.Collections;
using System.Globalization;
using System.Text;
using UnityEngine;

public enum GoogleMapColor
{
	black,
	brown,
	green,
	purple,
	yellow,
	blue,
	gray,
	orange,
	red,
	white
}

public class GoogleMap : MonoBehaviour
{
	public bool loadOnStart = true;
	public int size = 512;
	public GoogleMapMarker[] markers = new GoogleMapMarker[0];
	public GoogleMapPath[] paths = new GoogleMapPath[0];

	/// <summary>The URL of the last Refresh; only its answer is shown.</summary>
	string url;

	void Start()
	{
		if (loadOnStart) Refresh();
	}

	public void Refresh()
	{
		url = BuildUrl();
		// The request runs on this object, so it stops when the object is switched off.
		if (gameObject.activeInHierarchy) StartCoroutine(Load(url));
	}

	string BuildUrl()
	{
		var qs = new StringBuilder("https://maps.googleapis.com/maps/api/staticmap?");
		// The service frames the markers and paths.
		qs.AppendFormat("size={0}x{0}&sensor=false", size);
		foreach (var m in markers)
		{
			qs.AppendFormat("&markers=size:{0}%7Ccolor:{1}", m.size.ToString().ToLower(), m.color);
			if (!string.IsNullOrEmpty(m.label)) qs.Append("%7Clabel:").Append(System.Uri.EscapeDataString(m.label));
			if (m.locations != null) foreach (var loc in m.locations) qs.Append("%7C").Append(Place(loc));
		}
		foreach (var p in paths)
		{
			qs.AppendFormat("&path=weight:{0}%7Ccolor:{1}", p.weight, p.color);
			if (p.fill) qs.Append("%7Cfillcolor:").Append(p.fillColor);
			if (p.locations != null) foreach (var loc in p.locations) qs.Append("%7C").Append(Place(loc));
		}
		return qs.ToString();
	}

	static string Place(GoogleMapLocation loc)
	{
		if (!string.IsNullOrEmpty(loc.address)) return System.Uri.EscapeDataString(loc.address);
		return string.Format(CultureInfo.InvariantCulture, "{0},{1}", loc.latitude, loc.longitude);
	}

	IEnumerator Load(string requestUrl)
	{
		WWW www = new WWW(requestUrl);
		while (!www.isDone) yield return null;
		if (!string.IsNullOrEmpty(www.error)) { Debug.LogWarning("GoogleMap: " + www.error); yield break; }
		if (requestUrl != url) yield break;
		Texture2D tex = www.texture;
		UITexture ui = GetComponent<UITexture>();
		if (ui != null) ui.mainTexture = tex;
		else if (renderer != null) renderer.material.mainTexture = tex;
	}
}
