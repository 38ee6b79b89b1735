// Host program, stand-in for the Unity player's scene loading: builds the game's scene in code from
// its real classes, with every object and inspector field that the scripts read, as the scene file
// would hold it (art is blank: sprites, textures and fonts are left empty).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
	public static class SceneBuilder
	{
		static readonly List<GameObject> roots = new List<GameObject>();
		static GameObject prefabs, content;

		/// <summary>
		/// Builds the scene under inactive roots, so that no Awake runs before the fields are set,
		/// then activates it as the player does when the scene loads. Set the screen size first.
		/// </summary>
		public static SceneController Build()
		{
			roots.Clear();
			// Unlike a Unity project, where prefabs are assets outside any scene, these prefabs
			// are scene objects under a root that is never activated, so their own scripts never
			// wake. Copies made from them by Instantiate keep each object's own active flag and
			// wake wherever they are placed.
			prefabs = Obj("Prefabs", null); // assets: never active, only instantiated
			var app = Add<AppController>("AppController", null);
			app.mainAtlas = Add<UIAtlas>("MainAtlas", prefabs);
			app.hiAtlas = Add<UIAtlas>("HiAtlas", prefabs);
			app.uhiAtlas = Add<UIAtlas>("UhiAtlas", prefabs);
			Obj("GPS", null, typeof(_GPSController));

			// 3D world: AR camera with its preview, map with markers, the AR facade
			var arCamera = Add<ARCamera>("AREngineCamera", null, typeof(Camera));
			arCamera.cameraPreviewObj = Inactive(Obj("CameraPreview", arCamera.gameObject, typeof(MeshRenderer)));
			var map = Add<MapNav>("Map", null, typeof(MeshRenderer));
			var markers = Obj("Markers", map.gameObject);
			var ar = Add<AR>("AR", null);
			ar.ARCamera = arCamera;
			ar.ARMap = map;
			ar.markerParent = markers.transform;
			ar.markerPrefab = Obj("Marker", prefabs, typeof(MeshRenderer), typeof(SetGeolocation));
			var arItem = Add<ARItem>("ARItem", prefabs);
			arItem.textLabel = Add<TextMesh>("Label", arItem.gameObject);
			arItem.labelObj = arItem.textLabel.gameObject;
			arItem.iconObj = Add<MeshRenderer>("Icon", arItem.gameObject);
			ar._ARItemPrefab = arItem.gameObject;
			ar.offerTex = new Texture2D(1, 1) { name = "OfferMarker" }; // solid markers for missing items, see-through (ghost) ones for vault items
			ar.cakeTex = new Texture2D(1, 1) { name = "CakeMarker" };
			ar.transparentOfferTex = new Texture2D(1, 1) { name = "GhostOfferMarker" };
			ar.transparentCakeTex = new Texture2D(1, 1) { name = "GhostCakeMarker" };

			// UI
			var root = Obj("UIRoot", null, typeof(UIRoot));
			var uiCamera = Add<Camera>("Camera", root, typeof(UICamera));
			var scene = Add<SceneController>("SceneController", null);
			scene.uiContainer = Add<UIWidget>("UIContainer", root);
			scene.contentArea = Add<UIWidget>("ContentArea", scene.uiContainer.gameObject);
			content = scene.contentArea.gameObject;
			scene.navBar = NavBar(root);
			scene.tabBar = TabBar(root);

			var popup = Inactive(Obj("Popup", root, typeof(UIWidget)));
			Button(popup, "PopupBackground", null, scene, "OnPopupBgClick");
			var buttons = Obj("Buttons", popup);
			foreach (var b in new[] { "FB:Facebook", "TW:Twitter", "Mail:Mail" })
				Button(buttons, b.Split(':')[0], b.Split(':')[1], scene, "OnPopupButtonClick");
			scene.popup = popup;

			scene.webViewObj = Add<WebViewObject>("WebView", root);
			scene.webViewObj.backButton = Button(scene.webViewObj.gameObject, "WebViewBack", "Back", scene, "HideWebView");

			// Screens, each named after its SceneController field
			scene.loginScreen = LoginScreen();
			scene.mainScreen = MainScreen();
			scene.gameScreen = GameScreen(arCamera, map, markers);
			scene.nicknameScreen = NicknameScreen<NicknameScreenController>("nicknameScreen");
			scene.changeNicknameScreen = NicknameScreen<ChangeNicknameScreenController>("changeNicknameScreen");
			scene.nicknameScreen.nextScreen = scene.gameScreen;
			scene.howtoScreen = HowToScreen();
			scene.aboutScreen = TextScreen("aboutScreen", "About", "Find virtual litter near real places with your phone's camera or on the map, tap it to collect it, and earn points and rewards from local shops.", TabBarItem.HowToPlay, TabBarItem.Support, TabBarItem.Visit);
			scene.learnMoreScreen = TextScreen("learnMoreScreen", "Learn More", "Every piece of litter picked up makes the city a little cleaner. Collect, redeem and share to spread the word.", TabBarItem.Play, TabBarItem.Visit);
			scene.vaultScreen = Table<VaultScreenController>("vaultScreen", "Vault", "title text icon texture redeem share", TabBarItem.Play, TabBarItem.Missing, TabBarItem.Redeemed);
			scene.missingScreen = Table<MissingScreenController>("missingScreen", "Missing", "text icon", TabBarItem.Play, TabBarItem.Vault, TabBarItem.Redeemed);
			scene.missingScreen.caption = Label(scene.missingScreen.gameObject, "Caption", "Items you have not collected yet. Tap one for walking directions.").gameObject;
			scene.redeemedScreen = Table<RedeemedScreenController>("redeemedScreen", "Redeemed", "title text icon", TabBarItem.Play, TabBarItem.Vault, TabBarItem.Missing);
			var leaderboard = Table<LeaderboardScreenController>("leaderboardScreen", "Leaderboard", "number text points", TabBarItem.Play, TabBarItem.Vault);
			leaderboard.myNameLabel = Label(leaderboard.gameObject, "MyName", "");
			leaderboard.myPointsLabel = Label(leaderboard.gameObject, "MyPoints", "");
			Button(leaderboard.gameObject, "ChangeNickname", "Change Nickname", leaderboard, "OnChangeNicknameButtonClick");
			scene.leaderboardScreen = leaderboard;
			scene.changeNicknameScreen.nextScreen = leaderboard;
			scene.eventsScreen = Table<EventsScreenController>("eventsScreen", "Events", "title text date icon texture", TabBarItem.Play);
			scene.displayScreen = DisplayScreen();
			scene.redemptionScreen = RedemptionScreen();
			scene.pointsScreen = PointsScreen();
			scene.photoScreen = PhotoScreen();
			scene.mapScreen = MapScreen(uiCamera);

			foreach (var go in roots) if (go != prefabs) go.SetActive(true);
			return scene;
		}

		/// <summary>
		/// The Online Maps example scene (the Player's --scene maps) instead of the game's: a map on a
		/// plane seen by the main camera, with the example GUI and 3D markers at two offers, and a map
		/// on a GUITexture sized to cover the screen (one control to a map); the reporter's log view.
		/// </summary>
		public static void BuildMaps()
		{
			roots.Clear();
			prefabs = Obj("Prefabs", null);
			Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
			var pin = Obj("Pin", prefabs, typeof(MeshRenderer), typeof(Rotate), typeof(RenderOrder));
			var map = Obj("TextureMap", null, typeof(MeshRenderer), typeof(OnlineMaps), typeof(ExampleGUI), typeof(OnlineMapsTextureControl));
			map.GetComponent<OnlineMapsTextureControl>().markers3D = new[] {
				new OnlineMapsMarker3D { position = new Vector2(-87.6310f, 41.8795f), prefab = pin },
				new OnlineMapsMarker3D { position = new Vector2(-87.6278f, 41.8820f), prefab = pin },
			};
			var guiMap = Obj("GUITextureMap", null, typeof(GUITexture), typeof(GUITextureSize), typeof(OnlineMaps), typeof(OnlineMapsGUITextureControl));
			guiMap.transform.position = new Vector3(0.5f, 0.5f, 0);
			guiMap.transform.localScale = Vector3.zero; // sized by its pixel inset alone
			guiMap.guiTexture.texture = new Texture2D(1024, 1024);
			foreach (var api in new[] { map.GetComponent<OnlineMaps>(), guiMap.GetComponent<OnlineMaps>() }) {
				api.zoom = 15;
				api.SetPosition(-87.630f, 41.878f);
			}
			Obj("Reporter", null, typeof(Reporter), typeof(ReporterGUI));
			foreach (var go in roots) if (go != prefabs) go.SetActive(true);
		}

		// ---- building blocks

		/// <summary>A new object; a root starts inactive and is activated at the end of Build.</summary>
		public static GameObject Obj(string name, GameObject parent, params Type[] components)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform;
			else { go.SetActive(false); roots.Add(go); }
			go.transform.localScale = Vector3.one;
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		static T Add<T>(string name, GameObject parent, params Type[] more) where T : Component
		{
			return Obj(name, parent, more.Prepend(typeof(T)).ToArray()).GetComponent<T>();
		}

		static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

		static UILabel Label(GameObject parent, string name, string text, int fontSize = 0)
		{
			var label = Add<UILabel>(name, parent);
			label.fontSize = fontSize > 0 ? fontSize : AppProperties.FONT_SIZE_NORMAL;
			label.width = Screen.width - 2 * AppProperties.SCREEN_BORDER;
			label.height = 2 * label.fontSize;
			label.text = text;
			return label;
		}

		/// <summary>A text field: a label with a UIInput that shows its value in that label.</summary>
		static UIInput Field(GameObject parent, string name, string placeholder = "")
		{
			var label = Label(parent, name, placeholder);
			var input = label.gameObject.AddComponent<UIInput>();
			label.gameObject.AddComponent<BoxCollider>();
			input.label = label;
			input.defaultText = placeholder;
			return input;
		}

		/// <summary>A button whose click NGUI forwards to target.handler; caption null for an icon button.</summary>
		static GameObject Button(GameObject parent, string name, string caption, Component target, string handler)
		{
			var go = Obj(name, parent, typeof(UISprite), typeof(BoxCollider), typeof(UIButton), typeof(UIButtonMessage));
			var message = go.GetComponent<UIButtonMessage>();
			message.target = target != null ? target.gameObject : null;
			message.functionName = handler;
			if (caption != null) Label(go, "Label", caption);
			return go;
		}

		static UIWidget W(GameObject go) { return go.GetComponent<UIWidget>(); }

		/// <summary>A screen under the content area, inactive; nav lists the nav bar parts it shows.</summary>
		static T NewScreen<T>(string name, NavBarBGColor color, string nav, params TabBarItem[] tabs) where T : STL250ScreenController
		{
			var s = Add<T>(name, content);
			s.gameObject.SetActive(false);
			s.tabbarItems = new List<TabBarItem>(tabs);
			s.bgColor = color;
			s.navBarStyle = NavBarStyle.Normal;
			var parts = nav.Split(' ');
			s.ShowNavbarBG = parts.Contains("bg");
			s.ShowBGWaves = parts.Contains("waves");
			s.ShowBackButton = parts.Contains("back");
			s.ShowCloseButton = parts.Contains("close");
			s.ShowStlButton = parts.Contains("stl");
			return s;
		}

		// ---- bars

		static NavBarController NavBar(GameObject root)
		{
			var nav = Add<NavBarController>("NavBar", root, typeof(UIWidget));
			var go = nav.gameObject;
			nav.bg = Add<UISprite>("Bg", go);
			nav.bgTexture = Inactive(Obj("BgTexture", go, typeof(UITexture))).GetComponent<UITexture>();
			nav.waves = Add<UISprite>("Waves", go);
			nav.backButton = W(Button(go, "Back", "Back", nav, "OnButtonClick"));
			nav.closeButton = W(Button(go, "Close", "Close", nav, "OnButtonClick"));
			nav.stlButton = W(Button(go, "STL", null, nav, "OnButtonClick"));
			nav.eventHandler = go;
			var radar = Add<RadarController>("Radar", go, typeof(UISprite));
			radar.dotsParent = Obj("Dots", radar.gameObject).transform;
			radar.dotPrefab = Obj("RadarDot", prefabs, typeof(UISprite));
			nav.radar = radar;
			return nav;
		}

		static TabBarController TabBar(GameObject root)
		{
			var bar = Add<TabBarController>("TabBar", root, typeof(UIWidget), typeof(TweenPosition));
			bar.GetComponent<TweenPosition>().enabled = false;
			bar.bgLeft = Add<UISprite>("BgLeft", bar.gameObject);
			bar.bgRight = Add<UISprite>("BgRight", bar.gameObject);
			bar.unifiedBgColor = bar.leftBgColor = Color.white;
			bar.rightBgColor = AppProperties.ORANGE_COLOR;
			bar.unifiedButtonPrefab = TabButton("TabButton");
			bar.splitButtonPrefab = TabButton("TabButtonSplit");
			return bar;
		}

		/// <summary>The tab button prefab that TabBarController.ButtonForItem fills in: Label, Bg/imgLabel, Icon.</summary>
		static GameObject TabButton(string name)
		{
			var go = Obj(name, prefabs, typeof(UIWidget), typeof(BoxCollider), typeof(UIButton), typeof(UIButtonMessage));
			Label(go, "Label", "", AppProperties.FONT_SIZE_LARGE);
			Obj("imgLabel", Obj("Bg", go, typeof(UISprite)), typeof(UISprite));
			Obj("Icon", go, typeof(UISprite));
			return go;
		}

		// ---- screens

		static LoginScreenController LoginScreen()
		{
			var s = NewScreen<LoginScreenController>("loginScreen", NavBarBGColor.Blue, "bg waves");
			var go = s.gameObject;
			s.loginUI = Add<UIWidget>("LoginUI", go);
			Label(s.loginUI.gameObject, "Welcome", "Collect virtual litter around you and earn rewards.");
			Button(s.loginUI.gameObject, "SignUp", "Sign Up", s, "OnSignUpButtonClick");
			Button(s.loginUI.gameObject, "Facebook", "Sign in with Facebook", s, "OnFBLoginButtonClick");
			Button(s.loginUI.gameObject, "Twitter", "Sign in with Twitter", s, "OnTwitterLoginButtonClick");

			s.signupUI = Add<UIWidget>("SignupUI", go);
			var signup = s.signupUI.gameObject;
			s.signInLabel = Label(signup, "SignInText", "Sign in or create an account with your email");
			Label(signup, "EmailCaption", "Email");
			s.emailField = Field(signup, "Email").label;
			s.passwordLabel = Label(signup, "PasswordCaption", "Password");
			s.passwordField = Field(signup, "Password");
			s.forgotButton = W(Button(signup, "Forgot", "Forgot Password?", s, "OnForgotButtonClick"));
			s.signInButtonLabel = Button(signup, "SignIn", "Sign In", s, "OnSignInButtonClick").GetComponentInChildren<UILabel>(true);
			signup.SetActive(false);

			s.thanksUI = Inactive(Obj("ThanksUI", go, typeof(UIWidget))).GetComponent<UIWidget>();
			s.thankYouLabel = Label(s.thanksUI.gameObject, "ThankYou", "");
			s.textLabel = Label(go, "Message", "");
			return s;
		}

		static MainScreenController MainScreen()
		{
			var s = NewScreen<MainScreenController>("mainScreen", NavBarBGColor.Blue, "bg waves",
				TabBarItem.About, TabBarItem.Leaderboard, TabBarItem.STLPage, TabBarItem.Support, TabBarItem.Visit);
			var menu = s.segmentMenu = Add<SegmentMenuController>("SegmentMenu", s.gameObject);
			menu.menu = Add<UISprite>("Menu", menu.gameObject, typeof(SphereCollider));
			menu.triggerButton = W(Button(menu.menu.gameObject, "CampaignLogo", null, menu, "OnMenuTriggerClick"));
			menu.triggerButton.gameObject.AddComponent<SphereCollider>();
			menu.buttons = new List<GameObject>();
			menu.labels = new List<GameObject>();
			foreach (var item in new[] { "Play:Play", "HowTo:How To Play", "Vault:Vault", "Events:Events" }) {
				var b = Button(menu.menu.gameObject, item.Split(':')[0], item.Split(':')[1], menu, "OnMenuItemClick");
				menu.buttons.Add(b);
				menu.labels.Add(b.transform.FindChild("Label").gameObject);
			}
			s.fbButton = W(Button(s.gameObject, "FacebookPage", null, s, "OnFBButtonClick"));
			s.twButton = W(Button(s.gameObject, "TwitterPage", null, s, "OnTWButtonClick"));
			Button(s.gameObject, "ShareApp", "Share", s, "OnShareButtonClick");
			return s;
		}

		static GameScreenController GameScreen(ARCamera arCamera, MapNav map, GameObject markers)
		{
			var s = NewScreen<GameScreenController>("gameScreen", NavBarBGColor.Clear, "back", TabBarItem.Missing, TabBarItem.Map);
			var go = s.gameObject;
			s.loadingUI = Obj("LoadingUI", go, typeof(UIWidget));
			Label(s.loadingUI, "Loading", "Loading...");
			s.errorUI = Inactive(Obj("ErrorUI", go, typeof(UIWidget)));
			Label(s.errorUI, "Error", "Something went wrong.");
			Button(s.errorUI, "Retry", "Try Again", s, "OnNextButtonClick");
			Button(s.errorUI, "MainMenu", "Main Menu", s, "OnCloseButtonClick");
			s.mapUI = Inactive(Obj("MapUI", go, typeof(UIWidget)));
			Button(s.mapUI, "ZoomIn", "+", s, "OnMapPlusButtonClick");
			Button(s.mapUI, "ZoomOut", "-", s, "OnMapMinusButtonClick");
			s.cakeTapButton = Inactive(Button(go, "CollectButton", "Collect", s, "OnCakeTap"));
			s.labelSprite = Add<UISprite>("LabelSprite", go);
			var indicator = Add<DistanceIndicatorController>("DistanceIndicator", go, typeof(UISprite), typeof(TweenPosition));
			indicator.GetComponent<TweenPosition>().enabled = false;
			indicator.distanceLabel = Label(indicator.gameObject, "Distance", "");
			s.distanceIndicator = indicator;
			s.GPSSignalIndicator = Inactive(Obj("GPSSignalIndicator", go, typeof(UISprite)));
			Label(s.GPSSignalIndicator, "Label", "Waiting for an accurate GPS signal...");
			s.mapContainer = map;
			s.markersContainer = markers;
			s.cameraPreviewObj = arCamera.cameraPreviewObj;
			return s;
		}

		/// <summary>The nickname screens: the first one (Create, Skip) and the change from the leaderboard (Change, Cancel).</summary>
		static T NicknameScreen<T>(string name) where T : STL250ScreenController
		{
			bool change = typeof(T) == typeof(ChangeNicknameScreenController);
			var s = NewScreen<T>(name, NavBarBGColor.Blue, change ? "bg waves back" : "bg waves");
			var go = s.gameObject;
			dynamic d = s; // both have the same fields, without a common base
			d.descriptionLabel = Label(go, "Description", change ? "Change your nickname if you are not happy with the one you have right now" : "Choose a nickname for the leaderboard");
			d.blurbLabel = Label(go, "Blurb", "Other players see it next to your score.", AppProperties.FONT_SIZE_SMALL);
			d.inputLabel = Field(go, "Nickname").label;
			d.createButton = W(Button(go, change ? "Change" : "Create", change ? "Change" : "Create", s, change ? "OnChangeNicknameButtonClick" : "OnCreateNicknameButtonClick"));
			d.skipButton = W(Button(go, "Skip", change ? "Cancel" : "Skip", s, "OnSkipButtonClick"));
			Obj("Bg", s.transform.FindChild("Skip").gameObject, typeof(UISprite));
			return s;
		}

		static ImageSliderScreenController HowToScreen()
		{
			var s = NewScreen<ImageSliderScreenController>("howtoScreen", NavBarBGColor.Light_Blue, "bg back close");
			s.scrollView = Add<UIPanel>("ScrollView", s.gameObject, typeof(UIScrollView));
			s.grid = Add<UIGrid>("Grid", s.scrollView.gameObject);
			string[] slides = { "Walk around with GPS on: litter hides near real places.", "Find it in the camera view, or on the map.", "Get close and tap Collect, then redeem offers at the shop." };
			for (int i = 0; i < slides.Length; i++)
				Label(Obj("Slide" + (i + 1), s.grid.gameObject, typeof(UISprite)), "Label", (i + 1) + ". " + slides[i]);
			Button(s.gameObject, "Play", "Play", s, "OnPlayButtonClick");
			return s;
		}

		static STL250ScreenController TextScreen(string name, string title, string text, params TabBarItem[] tabs)
		{
			var s = NewScreen<STL250ScreenController>(name, NavBarBGColor.Light_Blue, "bg back close stl", tabs);
			Label(s.gameObject, "Title", title, AppProperties.FONT_SIZE_LARGE);
			Label(s.gameObject, "Text", text);
			return s;
		}

		/// <summary>A list screen; cell lists the cell's parts (title text number points date icon texture redeem share).</summary>
		static T Table<T>(string name, string title, string cell, params TabBarItem[] tabs) where T : TableViewController
		{
			var s = NewScreen<T>(name, NavBarBGColor.Light_Blue, "bg back close", tabs);
			Label(s.gameObject, "Title", title, AppProperties.FONT_SIZE_LARGE);
			s.scrollView = Add<UIScrollView>("ScrollView", s.gameObject, typeof(UIPanel));
			s.grid = Add<UIGrid>("Grid", s.scrollView.gameObject);
			s.grid.arrangement = UIGrid.Arrangement.Vertical;
			s.tableItemPrefab = Cell(name.Replace("Screen", "Cell"), cell.Split(' '));
			s.tableEmptyPrefab = Obj(name.Replace("Screen", "Empty"), prefabs, typeof(UIWidget));
			Label(s.tableEmptyPrefab, "Label", "");
			return s;
		}

		/// <summary>A table cell prefab: a tap on it is sent to its TableItemController's OnItemClick.</summary>
		static GameObject Cell(string name, string[] parts)
		{
			var go = Button(prefabs, name, null, null, "OnItemClick");
			var c = go.AddComponent<TableItemController>();
			go.AddComponent<UIDragScrollView>();
			if (parts.Contains("number")) c.numberLabel = Label(go, "Number", "");
			if (parts.Contains("title")) c.titleLabel = Label(go, "Title", "");
			if (parts.Contains("date")) c.dateLabel = Label(go, "Date", "", AppProperties.FONT_SIZE_SMALL);
			if (parts.Contains("text")) c.textLabel = Label(go, "Text", "", AppProperties.FONT_SIZE_SMALL);
			if (parts.Contains("points")) c.pointsLabel = Label(go, "Points", "");
			if (parts.Contains("icon")) c.icon = Add<UISprite>("Icon", go);
			if (parts.Contains("texture")) c.texture = Inactive(Obj("Texture", go, typeof(UITexture))).GetComponent<UITexture>();
			if (parts.Contains("redeem")) c.redeemButton = W(Button(go, "Redeem", "Redeem", go.transform, "OnRedeemButtonClick"));
			if (parts.Contains("share")) c.shareButton = W(Button(go, "Share", "Share", go.transform, "OnShareButtonClick"));
			return go;
		}

		static DisplayScreenController DisplayScreen()
		{
			var s = NewScreen<DisplayScreenController>("displayScreen", NavBarBGColor.Yellow, "bg");
			var go = s.gameObject;
			s.itemTitleLabel = Label(go, "Title", "", AppProperties.FONT_SIZE_LARGE);
			s.itemTextScroll = Add<UIScrollView>("TextScroll", go, typeof(UIPanel));
			s.itemTextScroll.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, Screen.width, Screen.height / 4);
			s.itemTextLabel = Label(s.itemTextScroll.gameObject, "Text", "");
			s.itemTextLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
			s.arrowsObj = Obj("Arrows", go, typeof(UISprite));
			s.itemIcon = Add<UISprite>("Icon", go);
			s.itemTexture = Inactive(Obj("Texture", go, typeof(UITexture))).GetComponent<UITexture>();
			s.pointsWidget = Add<UISprite>("PointsCircle", go);
			s.pointsLabel = Label(s.pointsWidget.gameObject, "Points", "");
			Label(s.pointsWidget.gameObject, "PointsCaption", "points", AppProperties.FONT_SIZE_SMALL);
			s.redeemButton = W(Button(go, "Redeem", "Redeem", s, "OnRedeemClick"));
			s.shareButton = W(Button(go, "Share", "Share", s, "OnShareClick"));
			Button(go, "Next", "Next", s, "OnNextClick");
			return s;
		}

		static RedemptionScreenController RedemptionScreen()
		{
			var s = NewScreen<RedemptionScreenController>("redemptionScreen", NavBarBGColor.Yellow, "bg back close");
			var go = s.gameObject;
			s.itemTitleLabel = Label(go, "Title", "", AppProperties.FONT_SIZE_LARGE);
			s.itemTextLabel = Label(go, "Text", "");
			s.itemIcon = Add<UISprite>("Icon", go);
			Label(go, "PinCaption", "Ask the shop for its 4-digit PIN", AppProperties.FONT_SIZE_SMALL);
			s.pinInput = Field(go, "Pin");
			s.pinLabel = s.pinInput.label;
			Button(go, "Redeem", "Redeem", s, "OnRedeemButtonClick");
			return s;
		}

		static PointsScreenController PointsScreen()
		{
			var s = NewScreen<PointsScreenController>("pointsScreen", NavBarBGColor.Yellow, "bg");
			var go = s.gameObject;
			s.itemTextLabel = Label(go, "Text", "");
			s.itemIcon = Add<UISprite>("Icon", go);
			s.pointsWidget = Add<UISprite>("PointsCircle", go);
			s.itemPointsLabel = Label(s.pointsWidget.gameObject, "Points", "");
			Label(s.pointsWidget.gameObject, "PointsCaption", "points", AppProperties.FONT_SIZE_SMALL);
			s.fireworksObj = Inactive(Obj("Fireworks", go, typeof(UISprite)));
			s.nextButtonLabel = Button(go, "Next", "Next", s, "OnNextButtonClick").GetComponentInChildren<UILabel>(true);
			Button(go, "Share", "Share", s, "OnShareButtonClick");
			return s;
		}

		static PhotoScreenController PhotoScreen()
		{
			var s = NewScreen<PhotoScreenController>("photoScreen", NavBarBGColor.Clear, "back");
			var go = s.gameObject;
			s.topLogo = Obj("TopLogo", go, typeof(UISprite));
			s.backButton = Obj("BackArrow", go, typeof(UISprite));
			s.watermark = Inactive(Obj("Watermark", go, typeof(UISprite)));
			s.captureUI = Obj("CaptureUI", go, typeof(UIWidget));
			s.photoButton = Button(s.captureUI, "PhotoButton", "Take Photo", s, "OnPhotoButtonClicked");
			s.shareUI = Inactive(Obj("ShareUI", go, typeof(UIWidget)));
			s.commentInput = Field(s.shareUI, "Comment", "Write a Comment...");
			s.commentLabel = s.commentInput.label;
			Button(s.shareUI, "Share", "Share", s, "OnShareButtonClicked");
			s.skipButtonLabel = Button(s.shareUI, "Skip", "Skip", s, "OnSkipButtonClicked").GetComponentInChildren<UILabel>(true);
			return s;
		}

		static MapScreenController MapScreen(Camera uiCamera)
		{
			var s = NewScreen<MapScreenController>("mapScreen", NavBarBGColor.Light_Blue, "bg back close", TabBarItem.Play, TabBarItem.Missing);
			var go = s.gameObject;
			s.uiCam = uiCamera;
			s.scrollViewContainer = Obj("ScrollViewContainer", go, typeof(UIWidget));
			s.scrollList = s.scrollViewContainer.AddComponent<ScrollableList>();
			s.scrollList.separationDist = 10;
			s.scrollView = Add<UIScrollView>("ScrollView", s.scrollViewContainer, typeof(UIPanel));
			s.scrollList.scrollView = s.scrollView;
			s.grid = Obj("Grid", s.scrollView.gameObject, typeof(UIWidget));
			W(s.grid).width = Screen.width - 2 * AppProperties.SCREEN_BORDER;
			s.directionStepContainer = Obj("DirectionSteps", s.grid);
			s.mapTexture = Add<GoogleMap>("StaticMap", s.scrollView.gameObject, typeof(UITexture));
			s.mapTexture.loadOnStart = false;
			s.mapTexture.markers = new[] {
				new GoogleMapMarker { size = GoogleMapMarker.GoogleMapMarkerSize.Mid, color = GoogleMapColor.blue, label = "A" },
				new GoogleMapMarker { size = GoogleMapMarker.GoogleMapMarkerSize.Mid, color = GoogleMapColor.red, label = "B" } };
			s.emptyPlaceholder = Inactive(Obj("NoRoute", go, typeof(UIWidget)));
			Label(s.emptyPlaceholder, "Label", "No walking route found to this item.");
			var step = Add<DirectionStepController>("DirectionStep", prefabs, typeof(UIWidget), typeof(UIDragScrollView));
			step.background = Add<UISprite>("Background", step.gameObject);
			step.number = Label(step.gameObject, "Number", "");
			step.direction = Label(step.gameObject, "Direction", "", AppProperties.FONT_SIZE_SMALL);
			s.directionStepPrefab = step.gameObject;
			return s;
		}
	}
}
