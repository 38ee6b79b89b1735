/*
 * Top navigation bar shared by screens. Screens toggle its parts through the Show properties, each
 * of which reads or sets the active state of one child object. SetBGColor picks the background,
 * either tinting bg from the colour table or switching to bgTexture for Picture. OnButtonClick
 * tells the three buttons apart by sender and opens the site, goes back one screen or returns to
 * the main screen.
 */
using System.Collections.Generic;
using UnityEngine;

public enum NavBarBGColor
{
    Blue,
    Light_Blue,
    Yellow,
    Clear,
    White,
    Picture
}

public class NavBarController : MonoBehaviour 
{
    public UIWidget bg;
    public UIWidget bgTexture;
    public UIWidget waves;
    public UIWidget backButton;
    public UIWidget closeButton;
    public UIWidget stlButton;
    public RadarController radar;

    public GameObject eventHandler;

    /// <summary>
    /// Picture has no entry; SetBGColor branches on it before the lookup, so the indexer is reached
    /// only for the five listed colours.
    /// </summary>
    private Dictionary<NavBarBGColor, Color> colors = new Dictionary<NavBarBGColor, Color>
    { 
        { NavBarBGColor.Blue, AppProperties.BLUE_COLOR },
        { NavBarBGColor.Light_Blue, AppProperties.LIGHT_BLUE_COLOR },
        { NavBarBGColor.Yellow, AppProperties.YELLOW_COLOR },
        { NavBarBGColor.Clear,  AppProperties.CLEAR_COLOR },
        { NavBarBGColor.White,  AppProperties.WHITE_COLOR }
    };

    public bool ShowBG { 
        get { return bg.gameObject.activeSelf; } 
        set { bg.gameObject.SetActive(value); }
    }
    public bool ShowWaves { 
        get { return waves.gameObject.activeSelf; } 
        set { waves.gameObject.SetActive(value); }
    }
    public bool ShowBackButton { 
        get { return backButton.gameObject.activeSelf; } 
        set { backButton.gameObject.SetActive(value); }
    }
    public bool ShowCloseButton { 
        get { return closeButton.gameObject.activeSelf; } 
        set { closeButton.gameObject.SetActive(value); }
    }
    public bool ShowStlButton { 
        get { return stlButton.gameObject.activeSelf; } 
        set { stlButton.gameObject.SetActive(value); }
    }
    public bool ShowRadar { 
        get { return radar.gameObject.activeSelf; } 
        set { radar.gameObject.SetActive(value); }
    }

    void Awake () 
    {
    }

    void Start () 
    {
        UIWidget w = gameObject.GetComponent<UIWidget>();
        // Anchors the bar's widget to its parent transform once, at start.
        w.SetAnchor(transform.parent);
    }
	
    void Update () 
    {
	}

    private void AdjustUI()
    {
    }

    public void SetBGColor(NavBarBGColor color)
    {
        // Picture shows only the texture; every other value shows only the tinted bg.
        if (color == NavBarBGColor.Picture) {
            bg.gameObject.SetActive(false);
            bgTexture.gameObject.SetActive(true);
        }
        else
        {
            bg.color = colors[color];
            bg.gameObject.SetActive(true);
            bgTexture.gameObject.SetActive(false);
        }
    }

    private void OnButtonClick(GameObject sender)
	{
        if (sender == stlButton.gameObject)
        {
            Application.OpenURL("http://project-site.example/");
        }
        else if (sender == backButton.gameObject)
        {
            // Going back also stops AR if it is running, so the camera session does not carry on
            // behind the previous screen.
            SceneController.ShowPreviousScreen(Transition.FromLeft);

            if (AR.isPlaying)
            {
                AR.StopAR();
            }
        }
        else if (sender == closeButton.gameObject)
        {
            SceneController.ShowScreen(SceneController.MainScreen);
        }
	}
}
