/*
 * Main menu screen that routes user choices elsewhere. Start subscribes to the shared tab bar's
 * click event and fills the segment menu with four items. Clicks from both menus go through switch
 * statements to SceneController screens, AppController.Play or external links opened with
 * Application.OpenURL. The social and share buttons open project pages or the share popup, and
 * OnSharePopupButtonClick passes a fixed store link to AppController.ShareLink.
 */
using UnityEngine;

public class MainScreenController : STL250ScreenController {

    public SegmentMenuController segmentMenu;

    public UIWidget fbButton;
    public UIWidget twButton;

    void Start()
    {
        // The handler is attached to the static tab bar and this class never detaches it, so it
        // keeps receiving tab clicks after this screen is left.
        SceneController.TabBar.OnTabBarItemClick += OnTabBarItemClick;

        // These items match the cases in OnSegmentMenuItemClick; an item added here without a
        // matching case would do nothing when clicked.
        segmentMenu.SetItems(new System.Collections.Generic.List<SegmentMenuItem> {
            SegmentMenuItem.Play, 
            SegmentMenuItem.HowTo, 
            SegmentMenuItem.Vault, 
            SegmentMenuItem.Events
        });
        segmentMenu.OnSegmentMenuItemClick += OnSegmentMenuItemClick;
    }

    void Update()
    {
    }

    private void AdjustUI()
    {
        fbButton.rightAnchor.absolute = AppProperties.SOCIAL_BUTTON_SIZE;
        twButton.rightAnchor.absolute = AppProperties.SOCIAL_BUTTON_SIZE;
    }

    void OnEnable()
    {
        // OnEnable runs each time this object becomes active, so the segment menu is shown again
        // on every return to the screen, not only on first load.
        segmentMenu.Show(true, false);
    }

    private void OnTabBarItemClick(TabBarItem item)
    {
        switch (item)
        {
            case TabBarItem.STLPage:
                Application.OpenURL("http://project-site.example/");
                break;
            case TabBarItem.Support:
                // The mailto link pre-fills a subject and a Name/Email/Issue body template; spaces
                // are written as %20 and line breaks as %0D%0A because the whole value is a URL.
                Application.OpenURL("mailto:support@app-support.example?subject=Leave%20It%20Better%20CC%20App%20Support&body=Name:%0D%0AEmail:%0D%0AIssue:");
                Debug.Log("OpenURL: mailto:support@app-support.example?subject=Leave%20It%20Better%20CC%20App%20Support&body=Name:%0D%0AEmail:%0D%0AIssue:");
                break;
            case TabBarItem.Visit:
                Application.OpenURL("http://project-site.example/");
                Debug.Log("OpenURL: http://project-site.example/");
                break;
            case TabBarItem.About:
                SceneController.ShowScreen(SceneController.AboutScreen);
                break;
            case TabBarItem.HowToPlay:
                SceneController.ShowScreen(SceneController.HowToScreen);
                break;
            case TabBarItem.Play:
                // Play pressed while the game screen is current only switches that screen to its
                // AR state instead of starting play again through AppController.
                if (SceneController.currentScreen == SceneController.GameScreen)
                {
                    SceneController.GameScreen.SetState(GameState.AR);
                }
                else
                {
                    AppController.Play();
                }
                break;
            case TabBarItem.Map:
                // Map changes the game screen's state directly, without checking which screen is
                // current.
                SceneController.GameScreen.SetState(GameState.Map);
                break;
            case TabBarItem.Vault:
                SceneController.ShowScreen(SceneController.VaultScreen);
                break;
            case TabBarItem.Missing:
                SceneController.ShowScreen(SceneController.MissingScreen);
                break;
            case TabBarItem.Redeemed:
                SceneController.ShowScreen(SceneController.RedeemedScreen);
                break;
            case TabBarItem.Leaderboard:
                // The nickname screen writes "ProvidedName" once a name is accepted; until then,
                // the leaderboard is reached through the nickname screen, with the leaderboard set
                // as its next screen.
                if (PlayerPrefs.HasKey("ProvidedName"))
                {
                    SceneController.ShowScreen(SceneController.LeaderboardScreen);
                }
                else
                {
                    SceneController.NicknameScreen.nextScreen = SceneController.LeaderboardScreen;
                    SceneController.ShowScreen(SceneController.NicknameScreen);
                }
                break;
         }
    }

    private void OnSegmentMenuItemClick(SegmentMenuItem item)
    {
        switch (item)
        {
            case SegmentMenuItem.Play:
                AppController.Play();
                break;
            case SegmentMenuItem.HowTo:
                SceneController.ShowScreen(SceneController.HowToScreen);
                break;
            case SegmentMenuItem.Vault:
                SceneController.ShowScreen(SceneController.VaultScreen);
                break;
            case SegmentMenuItem.Events:
                SceneController.ShowScreen(SceneController.EventsScreen);
                break;
        }
    }

    public void OnFBButtonClick()
    {
        Application.OpenURL("https://www.facebook.com/projectpage");
    }

    public void OnTWButtonClick()
    {
        Application.OpenURL("https://twitter.com/projectpage");
    }

    public void OnShareButtonClick()
    {
        SceneController.ShowPopup(true);
    }

    /// <summary>
    /// The same fixed link is shared whichever ShareButton was pressed; the button is only passed
    /// on to AppController.ShareLink.
    /// </summary>
    public override void OnSharePopupButtonClick(ShareButton button)
    {
        string shareLink = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";

        AppController.ShareLink(shareLink, button);
    }

    void OnShow()
    {
    }
}
