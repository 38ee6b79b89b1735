using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SimpleJSON;

/// <summary>
/// One instruction of a route and the point where it ends.
/// </summary>
public class DirectionStep
{
	public string Description;
	public float EndLat;
	public float EndLon;
}

/// <summary>
/// One route: its length in kilometres and its steps in walking order.
/// </summary>
public class DirectionSteps
{
	public float TotalDistanceNum;
	public List<DirectionStep> Steps = new List<DirectionStep>();
}

public static class GMapUtil
{
	const string DirectionsURL = "https://maps.googleapis.com/maps/api/directions/json";
	const float TimeoutSeconds = 15f;

	/// <summary>
	/// Asks Google's directions service for walking routes between two "lat,lon" points and waits
	/// for the answer, blocking the caller. Returns one entry per route, or null when the request
	/// or the answer fails.
	/// </summary>
	public static List<DirectionSteps> GetDirections(string origin, string destination)
	{
		string url = DirectionsURL + "?origin=" + origin + "&destination=" + destination + "&mode=walking&sensor=false";
		WWW request = new WWW(url);
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		while (!request.isDone) {
			if (watch.Elapsed.TotalSeconds > TimeoutSeconds) {
				Debug.Log("Directions request timed out: " + url);
				return null;
			}
			System.Threading.Thread.Sleep(10);
		}
		if (!string.IsNullOrEmpty(request.error)) {
			Debug.Log("Directions request failed: " + request.error);
			return null;
		}
		return ParseDirections(request.text);
	}

	static List<DirectionSteps> ParseDirections(string json)
	{
		try {
			JSONNode root = JSON.Parse(json);
			if (root == null || (string)root["status"] != "OK" || root["routes"] == null)
				return null;

			List<DirectionSteps> result = new List<DirectionSteps>();
			JSONNode routes = root["routes"];
			for (int r = 0; r < routes.Count; r++) {
				DirectionSteps route = new DirectionSteps();
				JSONNode legs = routes[r]["legs"];
				for (int l = 0; legs != null && l < legs.Count; l++) {
					route.TotalDistanceNum += legs[l]["distance"]["value"].AsFloat / 1000f;
					JSONNode steps = legs[l]["steps"];
					for (int s = 0; steps != null && s < steps.Count; s++) {
						JSONNode end = steps[s]["end_location"];
						route.Steps.Add(new DirectionStep {
							Description = PlainText(steps[s]["html_instructions"]),
							EndLat = end["lat"].AsFloat,
							EndLon = end["lng"].AsFloat
						});
					}
				}
				result.Add(route);
			}
			return result;
		} catch (System.Exception ex) {
			Debug.Log("Can't parse directions: " + ex.Message);
			return null;
		}
	}

	/// <summary>
	/// Instructions come as HTML ("Turn <b>left</b><div>...</div>"); labels show plain text.
	/// </summary>
	static string PlainText(string html)
	{
		if (html == null) return string.Empty;
		string text = Regex.Replace(html, "<div[^>]*>", " ");
		text = Regex.Replace(text, "<[^>]+>", string.Empty);
		return Regex.Replace(System.Net.WebUtility.HtmlDecode(text), @"\s+", " ").Trim();
	}
}
