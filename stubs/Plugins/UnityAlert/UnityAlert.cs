// Stand-in for UnityAlert (native alert dialog plug-in): an alert is printed for the user as
// "alert: title: message".
using UnityEngine;

public static class UnityAlert
{
	/// <summary>Shows a dialog with one button; nothing waits for the button.</summary>
	public static void ShowInfoAlert(string title, string message, string button)
	{
		Host.Print("alert: " + title + ": " + message);
	}
}
