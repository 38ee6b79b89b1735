// Stand-in for WebViewObject (native web view plug-in): no browser; it keeps its margins and
// visibility; nothing here loads a page.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	/// <summary>The nav bar button that closes the web view; SceneController sizes it.</summary>
	public GameObject backButton;

	public bool visibility;
	/// <summary>Left, top, right, bottom margins in pixels.</summary>
	public int[] margins = new int[4];

	/// <summary>cb would receive messages from the page's JavaScript; there are none here.</summary>
	public void Init(Action<string> cb = null) { }

	public void SetMargins(int left, int top, int right, int bottom) { margins = new int[] { left, top, right, bottom }; }

	public void SetVisibility(bool v) { visibility = v; }

}
