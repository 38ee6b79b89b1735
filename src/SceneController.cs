/*
 * Owns the screens and moves between them. Awake stores the single instance that every static
 * accessor reads, so none of them may be called earlier. ShowScreen starts a coroutine that
 * snapshots the old screen, hides it and sets up the new one's tab bar, nav bar and content area,
 * then slides the whole UI container in. When the tween ends, the current and previous screens are
 * swapped, OnHide and OnShow run, and the snapshot is destroyed. Buttons in the share popup reach
 * the current screen through their object names.
 */
using UnityEngine;
using System.Collections;

public class SceneController : MonoBehaviour
{
	// Singleton
	private static SceneController controller = null;

	// Screens
	public NicknameScreenController nicknameScreen;
	public LoginScreenController loginScreen;
	public STL250ScreenController mainScreen;
	public GameScreenController gameScreen;
	public STL250ScreenController aboutScreen;
	public STL250ScreenController howtoScreen;
	public VaultScreenController vaultScreen;
	public MissingScreenController missingScreen;
	public RedeemedScreenController redeemedScreen;
	public RedemptionScreenController redemptionScreen;
	public PointsScreenController pointsScreen;
	public DisplayScreenController displayScreen;
	public STL250ScreenController leaderboardScreen;
	public STL250ScreenController eventsScreen;
	public STL250ScreenController learnMoreScreen;
	public PhotoScreenController photoScreen;
	public MapScreenController mapScreen;
	public ChangeNicknameScreenController changeNicknameScreen;

	public TabBarController tabBar;
	public NavBarController navBar;

	public GameObject popup;

	// Other
	public UIWidget contentArea;
	public UIWidget uiContainer;
	public WebViewObject webViewObj;
	
	// Transitions
	public static STL250ScreenController currentScreen;
	private static STL250ScreenController previousScreen;
	/// <summary>
	/// Non-null while a slide is running; a second ShowScreen then retargets the running slide
	/// instead of taking another snapshot.
	/// </summary>
	private static STL250ScreenController nextScreen;
	
	/// <summary>
	/// Every screen field must be assigned, because SetAllScreensActive dereferences each entry.
	/// </summary>
	private static STL250ScreenController[] allScreens;

	private static GameObject transTexObj;
	
	public static LoginScreenController LoginScreen {
		get {
			return controller.loginScreen;
		}
	}
	
	public static STL250ScreenController MainScreen {
		get {
			return controller.mainScreen;
		}
	}
	
	public static NicknameScreenController NicknameScreen {
		get {
			return controller.nicknameScreen;
		}
	}
	
	public static GameScreenController GameScreen {
		get {
			return controller.gameScreen;
		}
	}
	
	public static STL250ScreenController AboutScreen {
		get {
			return controller.aboutScreen;
		}
	}
	
	public static STL250ScreenController HowToScreen {
		get {
			return controller.howtoScreen;
		}
	}
	
	public static VaultScreenController VaultScreen {
		get {
			return controller.vaultScreen;
		}
	}
	
	public static MissingScreenController MissingScreen {
		get {
			return controller.missingScreen;
		}
	}
	
	public static RedeemedScreenController RedeemedScreen {
		get {
			return controller.redeemedScreen;
		}
	}
	
	public static RedemptionScreenController RedemptionScreen {
		get {
			return controller.redemptionScreen;
		}
	}

	public static PointsScreenController PointsScreen {
		get {
			return controller.pointsScreen;
		}
	}

	public static DisplayScreenController DisplayScreen {
		get {
			return controller.displayScreen;
		}
	}
	
	public static STL250ScreenController LeaderboardScreen {
		get {
			return controller.leaderboardScreen;
		}
	}

	public static STL250ScreenController EventsScreen {
		get {
			return controller.eventsScreen;
		}
	}

	public static STL250ScreenController LearnMoreScreen {
		get {
			return controller.learnMoreScreen;
		}
	}

	public static PhotoScreenController PhotoScreen {
		get {
			return controller.photoScreen;
		}
	}

	public static MapScreenController MapScreen {
		get {
			return controller.mapScreen;
		}
	}

	public static ChangeNicknameScreenController ChangeNicknameScreen {
		get {
			return controller.changeNicknameScreen;
		}
	}

	public static WebViewObject WebViewObject {
		get {
			return controller.webViewObj;
		}
	}

	public static TabBarController TabBar {
		get {
			return controller.tabBar;
		}
	}

	public static NavBarController NavBar {
		get {
			return controller.navBar;
		}
	}

	private static UIWidget ContentArea {
		get {
			return controller.contentArea;
		}
	}
		
	void Awake ()
	{
		controller = this;

		// Init screens
		allScreens = new STL250ScreenController[] {
			LoginScreen,
			MainScreen,
			NicknameScreen,
			GameScreen,
			AboutScreen,
			HowToScreen,
			VaultScreen,
			MissingScreen,
			RedemptionScreen,
			RedeemedScreen,
			PointsScreen,
			DisplayScreen,
			LeaderboardScreen,
			EventsScreen,
			LearnMoreScreen,
			PhotoScreen,
			MapScreen,
			ChangeNicknameScreen
		};
	}
	
	void Start ()
	{
		// UI
		uiContainer.SetAnchor (null);
		uiContainer.width = Screen.width;
		uiContainer.height = Screen.height;

		// Webview obj
		webViewObj.Init ();
		// When AdjustUI runs, the second margin is replaced by the nav bar item height plus 20.
		webViewObj.SetMargins (20, 120, 20, 20);
	}
	
	void Update ()
	{}
	
	public static void AdjustUI ()
	{
		controller.AdjustUIInt ();
	}
	
	private void AdjustUIInt ()
	{
		UIWidget backButton = webViewObj.backButton.GetComponent<UIWidget> ();
		backButton.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		// The float cast keeps the fraction: 90 and 60 give 1.5, where integer division would give
		// 1.
		backButton.aspectRatio = (float)AppProperties.NAVBAR_ITEM_WIDTH / AppProperties.NAVBAR_ITEM_HEIGHT;
		backButton.height = AppProperties.NAVBAR_ITEM_HEIGHT;
		backButton.bottomAnchor.absolute = -AppProperties.NAVBAR_ITEM_HEIGHT;
		
		webViewObj.SetMargins (20, AppProperties.NAVBAR_ITEM_HEIGHT + 20, 20, 20);
		webViewObj.gameObject.SetActive (false);
	}
	
	public static void SetAllScreensActive (bool active)
	{
		foreach (STL250ScreenController screen in allScreens) {
			screen.gameObject.SetActive (active);
		}
	}
	
	public static void ShowScreen (STL250ScreenController newScreen, Transition transition = Transition.FromRight)
	{
		// currentScreen changes only at the end of a transition, so a repeated request during a
		// slide passes this check and is handled through nextScreen.
		if(currentScreen == newScreen) {
			return;
		}

		// Run co-routine
		controller.StartCoroutine (TransitionToScreen (newScreen, transition));
	}
	
	private static IEnumerator TransitionToScreen (STL250ScreenController newScreen, Transition transition = Transition.None)
	{
		// Set screen to start
		if (!nextScreen) {
			if (transition != Transition.None) {
				// ReadPixels needs a finished frame, hence the wait. The snapshot then covers the
				// old screen while it is hidden and the new one is set up.
				yield return new WaitForEndOfFrame ();
				ShowTransitionTex ();
				yield return new WaitForFixedUpdate ();
			}
			
			if (currentScreen) {
				currentScreen.gameObject.SetActive (false);
			}
			
			SetupScreen (newScreen);
		} else if (nextScreen != newScreen) {
			// A new target during a slide replaces the first one, which was set up but never shown.
			nextScreen.gameObject.SetActive (false);
			SetupScreen (newScreen);
		}
		
		// Next screen
		nextScreen = newScreen;
		
		// Transition
		switch (transition) {
		case Transition.FromRight:		
		case Transition.FromLeft:
		
			// Start Fade Screen
			TweenPosition tweener = controller.uiContainer.gameObject.GetComponent<TweenPosition> ();
			if (!tweener) {
				tweener = controller.uiContainer.gameObject.AddComponent<TweenPosition> ();
			}
			
			tweener.duration = AppProperties.SCREEN_TRANSITION_DURATION;
			// Example: on a screen 800 pixels wide, the container starts at x 1000 for FromRight
			// or −1000 for FromLeft and ends at 0.
			tweener.from = newScreen.transform.localPosition.SetX (transition == Transition.FromRight ? Screen.width * 1.25f : -Screen.width * 1.25f);
			tweener.to = newScreen.transform.localPosition.SetX (0);
			// When the tween ends, it calls OnScreenTransitionFinished by name on this object.
			tweener.callWhenFinished = "OnScreenTransitionFinished";
			tweener.eventReceiver = controller.gameObject;
			
			// Resetting first makes a reused tween start again from its from position.
			tweener.ResetToBeginning ();
			tweener.PlayForward ();
			break;
		case Transition.None:
			// Without a slide, the finish runs at once from inside the coroutine.
			controller.OnScreenTransitionFinished (null);
			break;
		}	
	}
	
	private static void ShowTransitionTex (bool show = true)
	{
		// The call toggles: an existing snapshot is always destroyed with its texture, even when
		// show is true; a new one is made only when none exists.
		if (transTexObj) {
			// Destroying the object does not free a texture made at runtime, so the texture is
			// destroyed on its own.
			Destroy (transTexObj.GetComponent<UITexture> ().mainTexture);
			Destroy (transTexObj);
		} else if (show) {
			Texture2D tex = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
			tex.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0, false);
			tex.Apply ();
			
			transTexObj = new GameObject ("TransitionTex", typeof(UITexture));
			// It is parented to the first UI root rather than to uiContainer, so the tween leaves
			// it in place while the screens slide.
			transTexObj.transform.parent = UIRoot.list [0].transform;
			transTexObj.transform.localScale = Vector3.one;
			// Matching the parent's layer lets the same UI camera draw it.
			transTexObj.layer = transTexObj.transform.parent.gameObject.layer;
			
			UITexture texComp = transTexObj.GetComponent<UITexture> ();
			texComp.mainTexture = tex;
			texComp.depth = -5;
			texComp.width = Screen.width;
			texComp.height = Screen.height;
		}
	}
	
	private static void SetupScreen (STL250ScreenController newScreen)
	{
		// Move it to the start position
		newScreen.gameObject.SetActive (true);
		newScreen.transform.localPosition = newScreen.transform.localPosition.SetX (Screen.width);
		
		// Nav bar
		newScreen.SetupNavBar ();

		// TabBar content y-pos, contentarea height
		if (newScreen.tabbarItems.Count == 0) {
			TabBar.Show (false, true);
			ContentArea.bottomAnchor.absolute = 0;
		} else {
			TabBar.SetItems (newScreen.tabbarItems);
			TabBar.Show ();
			ContentArea.bottomAnchor.absolute = AppProperties.TABBAR_HEIGHT;
		}

		// Nav bar content y-pos, contentarea height
		ContentArea.topAnchor.absolute = newScreen.navBarStyle == NavBarStyle.Normal ? 0 : -AppProperties.NAVBAR_HEIGHT;
	}
	
	public static void ShowPreviousScreen (Transition transition = Transition.FromLeft)
	{
        // Only one screen back is kept. After going from A to B and back to A, previousScreen is
        // B, so a second back returns to B.
        if (currentScreen == GameScreen)
        {
            // Always show main menu when back button is clicked on game screen.
            ShowScreen(MainScreen, transition);
        }
		else if (previousScreen) {
            // Only show previous screen
            ShowScreen(previousScreen, transition);
        }
	}
	
	private void OnScreenTransitionFinished (UITweener tweener)
	{
		// Reached from the tween, or directly with a null tweener. Clearing nextScreen afterwards
		// lets the next ShowScreen take a fresh snapshot.
		OnScreenTransitionFinishedStatic (nextScreen);
        nextScreen = null;
	}
			
	private static void OnScreenTransitionFinishedStatic (STL250ScreenController newScreen)
	{
		// Hide previous screen
		previousScreen = currentScreen;
		currentScreen = newScreen;
		
		if (previousScreen) {
			OnScreenHide (previousScreen);
		}
		
		// Show screen
		OnScreenShow (newScreen);
		// With false, this only destroys the snapshot, if one exists.
		ShowTransitionTex (false);
	}
	
	private static void OnScreenHide (STL250ScreenController screen)
	{
		screen.OnHide ();		
	}
	
	private static void OnScreenShow (STL250ScreenController screen)
	{
		screen.OnShow ();
	}

	public static void ShowPopup (bool show = true)
	{
		controller.popup.gameObject.SetActive (show);
		// Opening the popup also shows again the buttons that a click hid.
		ShowPopupButtons (show);
	}

	public static void ShowPopupButtons (bool show = true)
	{
		// The popup needs a child named Buttons, and each of that child's children is toggled.
		Transform buttonsTrans = controller.popup.transform.FindChild ("Buttons");
		for (int i = 0; i < buttonsTrans.childCount; i++) {
			buttonsTrans.GetChild (i).gameObject.SetActive (show);
		}
	}
	
	void OnPopupButtonClick (GameObject sender)
	{
		// Each button's object name must be the name of a ShareButton member; otherwise Enum.Parse
		// throws.
		ShareButton button = (ShareButton)System.Enum.Parse (typeof(ShareButton), sender.gameObject.name);
		
		Debug.Log ("Clk: " + button);
	
		if (currentScreen != null) {
			currentScreen.OnSharePopupButtonClick (button);
		} else {
			Debug.Log ("Current Screen is NULL");
		}

		// Only the buttons hide; the popup stays open until its background is clicked.
		ShowPopupButtons (false);
	}

	void OnPopupBgClick ()
	{
		ShowPopup (false);
	}

	public void HideWebView ()
	{
		webViewObj.SetVisibility (false);
	}
}
