// Stand-in for WebViewObject (native web view plug-in): no browser; nothing here loads or shows a page.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	/// <summary>The nav bar button that closes the web view; SceneController sizes it.</summary>
	public GameObject backButton;

	/// <summary>cb would receive messages from the page's JavaScript; there are none here.</summary>
	public void Init(Action<string> cb = null) { }

	public void SetMargins(int left, int top, int right, int bottom) { }

	public void SetVisibility(bool v) { }
}
