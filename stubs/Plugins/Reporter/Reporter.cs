// Stand-in for Reporter (in-game log viewer plug-in): keeps the log lines the game writes through
// Debug (Application.logMessageReceived) and draws the newest ones in OnGUIDraw with GUI.Label.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	/// <summary>Kept lines, oldest first, as "Type: message".</summary>
	public List<string> logs = new List<string>();
	public int maxLogs = 500;
	const float lineHeight = 20f;

	void OnEnable() { Application.logMessageReceived += CaptureLog; }
	void OnDisable() { Application.logMessageReceived -= CaptureLog; }

	void CaptureLog(string condition, string stackTrace, LogType type)
	{
		logs.Add(type + ": " + condition);
		if (logs.Count > maxLogs) logs.RemoveAt(0);
	}

	/// <summary>Draws as many of the newest lines as fit on the screen, top down.</summary>
	public void OnGUIDraw()
	{
		int fit = Mathf.Max(1, (int)(Screen.height / lineHeight));
		int first = Mathf.Max(0, logs.Count - fit);
		for (int i = first; i < logs.Count; i++)
			GUI.Label(new Rect(0, (i - first) * lineHeight, Screen.width, lineHeight), logs[i]);
	}
}
