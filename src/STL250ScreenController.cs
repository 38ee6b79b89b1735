/*
 * Base class for every screen. Its Inspector fields describe the screen's chrome, which
 * SceneController applies when it sets the screen up, and its virtual hooks run when a transition
 * finishes or a share button is picked.
 */
using UnityEngine;
using System.Collections.Generic;

public class STL250ScreenController : MonoBehaviour
{
	/// <summary>
	/// Must not be null; an empty list hides the tab bar.
	/// </summary>
	public List<TabBarItem> tabbarItems;
	public bool ShowNavbarBG;
	public bool ShowBGWaves;
	public bool ShowBackButton;
	public bool ShowCloseButton;
	public bool ShowStlButton;
	public NavBarStyle navBarStyle;
	public NavBarBGColor bgColor;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void SetupNavBar ()
	{
		SceneController.NavBar.ShowBG = ShowNavbarBG;
		SceneController.NavBar.ShowWaves = ShowBGWaves;
		SceneController.NavBar.ShowBackButton = ShowBackButton;
		SceneController.NavBar.ShowCloseButton = ShowCloseButton;
		SceneController.NavBar.ShowStlButton = ShowStlButton;
		SceneController.NavBar.SetBGColor (bgColor);
	}
	
	public virtual void OnShow ()
	{}
	
	public virtual void OnHide ()
	{}

	public virtual void OnSharePopupButtonClick (ShareButton button)
	{}
}
