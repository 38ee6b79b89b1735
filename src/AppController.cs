/*
 * Acts as the app-wide controller that starts device services, scales the UI to the device's
 * texture resolution, moves the user from login to the main screen and shares items to Facebook,
 * Twitter or mail. Awake stores the instance in Controller, and the static methods below start
 * their coroutines on it, so they work only after Awake has run. Start scales the shared
 * AppProperties sizes once and sends AdjustUI to every screen. OnLoginInited and OnLoggedIn then
 * pick the first screen and load vault data once location is running. Sharing keeps the item and
 * text in static fields across the asynchronous Twitter authorize and post callbacks, and sets
 * per-service shared flags on the item.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.IO;
using Prime31;

public class AppController : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake. LoadTextureFromURL, OnLoginInited and OnLoggedIn all start coroutines on this
	/// instance, so it must exist and be active when they are called.
	/// </summary>
	public static AppController Controller;
	
	/// <summary>
	/// On ultra-high-resolution devices with more than 64 MB of graphics memory, mainAtlas is
	/// redirected to uhiAtlas through its replacement. hiAtlas is not read in this class.
	/// </summary>
	public UIAtlas mainAtlas, hiAtlas, uhiAtlas;
	
	//	App qualifier to adequate screens depending on its resolution	
	public static float screenAdjustmentQualifier = 1;
	
	private GameObject camObj;
	
	/// <summary>
	/// Item and kind of share waiting for a tweet result. OnTweetComplete reads them to set the
	/// right flag and then clears lastShareItem.
	/// </summary>
	private static STL250Item lastShareItem;
	private static bool lastShareIsRedemption;
    /// <summary>
    /// Update runs every frame, but these two fields limit CheckInternetConnection to one real
    /// check per interval. The interval starts at 10 s and changes to 300 s while there is no
    /// connection.
    /// </summary>
    private float prevConnectionCheckTime;
    private float connectionCheckInterval = 10.0f;
	
	void Awake() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Controller = this;
		EtceteraAndroid.initTTS();
	}
	
	void Start() {
		
		AdjustUI();
		
		LoginController.Init();
		
		// These subscriptions last for the app's lifetime. The OAuth callback sends the post held
		// in twPostText and twPostItemImagePath, and the status callback completes a pending
		// share.
		TwitterUni.instance.OnOauthCallBack += OnTwitterOauthCallback;	
		TwitterUni.instance.OnCallBack += OnTwitterCallBack;

        AR.SetEventDelegate( SceneController.GameScreen.gameObject, "OnAREngineEvent" );
		
		_GPSController.StartGPS(1, 1, 20);
		
		Input.compass.enabled = true;
		
		Debug.Log("Initial: " + Input.location.status + "  " + AppType.STW);
					
		camObj = UICamera.mainCamera.gameObject;
	}
	
	void Update() {
        CheckInternetConnection();
    }
		
	private void AdjustUI() {
		
		Debug.Log("TR: " + Device.GetTextureResolution() + "   dpi" + Screen.dpi);
		Debug.Log("Ver: " + SystemInfo.graphicsDeviceVersion + "   Mem: " + SystemInfo.graphicsMemorySize + "   Sys: " + SystemInfo.systemMemorySize);
		
		// Picks the scale factor: LowRes and Normal halve sizes, HiRes keeps the default 1 and
		// UltraHiRes uses 1.7. For example, a tab bar height of 100 becomes 50 on Normal and 170
		// on UltraHiRes.
		switch (Device.GetTextureResolution()) {
			case TextureResolution.LowRes		: screenAdjustmentQualifier = 0.5f; break;
			case TextureResolution.Normal		: screenAdjustmentQualifier = 0.5f; break;
			case TextureResolution.HiRes		: break;
			case TextureResolution.UltraHiRes	: 
				screenAdjustmentQualifier = 1.7f; 
				// Swaps atlases only when an ultra-high atlas is assigned and graphics memory
				// exceeds 64 MB. Otherwise the main atlas keeps its own sprites.
				if(SystemInfo.graphicsMemorySize>64 && uhiAtlas != null) {
					mainAtlas.replacement = uhiAtlas;
				}
				break;
		}
		
		// These static sizes are scaled in place, so AdjustUI must run only once per session or
		// they would be scaled again. Some values are rounded and others truncated. For example,
		// 35 at 1.7 gives 59.5, which RoundToInt makes 60 but the int cast makes 59. The values
		// multiplied with *= are not rounded at all.
		AppProperties.TABBAR_HEIGHT = Mathf.RoundToInt(AppProperties.TABBAR_HEIGHT * screenAdjustmentQualifier);
		AppProperties.TABBAR_STL_BUTTON_HEIGHT = Mathf.RoundToInt(AppProperties.TABBAR_STL_BUTTON_HEIGHT * screenAdjustmentQualifier);
		AppProperties.NAVBAR_HEIGHT = Mathf.RoundToInt(AppProperties.NAVBAR_HEIGHT * screenAdjustmentQualifier);
		AppProperties.NAVBAR_ITEM_HEIGHT = Mathf.RoundToInt( AppProperties.NAVBAR_ITEM_HEIGHT * screenAdjustmentQualifier);
		AppProperties.NAVBAR_ITEM_WIDTH = Mathf.RoundToInt(AppProperties.NAVBAR_ITEM_WIDTH * screenAdjustmentQualifier);		
		AppProperties.NAVBAR_STL_BUTTON_SIZE *= screenAdjustmentQualifier;
		AppProperties.SEGMENT_MENU_SIZE *= screenAdjustmentQualifier;
		AppProperties.POINTS_CIRCLE_SIZE *= screenAdjustmentQualifier;
		AppProperties.SEGMENT_MENU_CENTER_SIZE *= screenAdjustmentQualifier;
		AppProperties.SOCIAL_BUTTON_SIZE = (int)(AppProperties.SOCIAL_BUTTON_SIZE * screenAdjustmentQualifier);
		AppProperties.REDEEMED_ITEM_HEIGHT = (int)(AppProperties.REDEEMED_ITEM_HEIGHT * screenAdjustmentQualifier);
		AppProperties.MISSING_ITEM_HEIGHT = (int)(AppProperties.MISSING_ITEM_HEIGHT * screenAdjustmentQualifier);
		AppProperties.VAULT_ITEM_HEIGHT = (int)(AppProperties.VAULT_ITEM_HEIGHT * screenAdjustmentQualifier);
		AppProperties.LEADERBOARD_ITEM_HEIGHT = (int)(AppProperties.LEADERBOARD_ITEM_HEIGHT * screenAdjustmentQualifier);		
        AppProperties.EVENT_ITEM_HEIGHT = Mathf.RoundToInt(AppProperties.EVENT_ITEM_HEIGHT * screenAdjustmentQualifier);
		AppProperties.RADAR_HEIGHT = (int)(AppProperties.RADAR_HEIGHT * screenAdjustmentQualifier);
		AppProperties.RADAR_DOT_SIZE = (int)(AppProperties.RADAR_DOT_SIZE * screenAdjustmentQualifier);
		
				
		// Scales the labels under the first UI root, including inactive ones.
		AdjustLabelFonts(UIRoot.list[0].gameObject);
		
		// Screens are switched on briefly because BroadcastMessage reaches only active objects.
		// This way every screen receives AdjustUI and a forced Update, and then all screens are
		// switched off again.
		SceneController.SetAllScreensActive(true);		   
	    
	    UIRoot.list[0].gameObject.BroadcastMessage("AdjustUI");
		UIRoot.list[0].gameObject.BroadcastMessage("Update");

		SceneController.SetAllScreensActive(false);
		
		SceneController.AdjustUI();
		
		SceneController.NavBar.ShowRadar = false;
		
	}
	
	/// <summary>
	/// Scales only labels whose size equals one of the three standard font sizes, so labels with
	/// any other size are left alone. For example, a normal label of 20 becomes 10 on a Normal
	/// device. Screens also call this on their own objects from their AdjustUI.
	/// </summary>
	public static void AdjustLabelFonts(GameObject obj) {
		if(obj == null) return;
		
		Component[] labels = obj.GetComponentsInChildren(typeof(UILabel), true);
		foreach(UILabel label in labels) {
			if(	label.fontSize == AppProperties.FONT_SIZE_NORMAL ||
				label.fontSize == AppProperties.FONT_SIZE_SMALL ||
				label.fontSize == AppProperties.FONT_SIZE_LARGE) {
				label.fontSize = (int)(label.fontSize * screenAdjustmentQualifier);
			}
		}
	}
	
	/// <summary>
	/// Stops location and compass while the app is paused. On resume it restarts location with a
	/// desired accuracy of 1 metre.
	/// </summary>
	void OnApplicationPause (bool paused) {
		if(!paused) {
			Input.location.Start(1f);			
		} else {
			Input.location.Stop();			
		}
		Input.compass.enabled = !paused;
	}
	
	public static void OnLoginInited() {
		// PresentApp waits until the end of the current frame before it chooses the first screen.
		Controller.StartCoroutine(PresentApp());		
	}
	
	static IEnumerator PresentApp() {
		yield return new WaitForEndOfFrame();
		
		// A user who is already logged in goes straight to the main screen with no transition.
		// Otherwise the login screen is shown.
		if(LoginController.IsLoggedIn)
			OnLoggedIn(true);
		else
			SceneController.ShowScreen(SceneController.LoginScreen, Transition.None);
	}
	
	public static void OnLoggedIn(bool automatically = false) {	
		// The stored login method is an int cast to LoginProvider for the log. A missing key reads
		// as 0.
		Debug.Log("App is logged in\nmethod: " + (LoginProvider)PlayerPrefs.GetInt("LoginMethod"));									
		SceneController.ShowScreen(SceneController.MainScreen, automatically? Transition.None : Transition.Default);
		
		Controller.StartCoroutine(LoadInitialData());
	}
	
	/// <summary>
	/// Vault items start loading at once. Missing and nearby items wait until location services
	/// report Running, polling every 0.25 s, because nearby loading needs the last latitude and
	/// longitude. The result callbacks ignore their argument. If location never reaches Running,
	/// the coroutine keeps polling.
	/// </summary>
	static IEnumerator LoadInitialData() {
		Vault.LoadVaultItems((s) => { }, false);	
	
		while(Input.location.status != LocationServiceStatus.Running)
			yield return new WaitForSeconds(.25f);
		
		Vault.LoadMissingItems((s) => { }, false);
		Vault.LoadNearbyItems((s) => { },
								Input.location.lastData.latitude, 
								Input.location.lastData.longitude
		);
	}
	 
	/// <summary>
	/// ChangeNicknameScreenController sets FirstLaunch when it moves on. So the nickname screen
	/// appears before the first game only, and then passes the user on to the game screen through
	/// nextScreen.
	/// </summary>
	public static void Play() {
		if(PlayerPrefs.HasKey("FirstLaunch"))
			SceneController.ShowScreen(SceneController.GameScreen);
		else {
			SceneController.ShowScreen(SceneController.NicknameScreen);
			SceneController.NicknameScreen.nextScreen = SceneController.GameScreen;
		}
	}
	
	/// <summary>
	/// A Twitter post waits here while authorization runs, and OnTwitterOauthCallback sends it on
	/// success. ShareLink sets only the text.
	/// </summary>
	private static string twPostText = string.Empty;
	private static string twPostItemImagePath = string.Empty;
	
	/// <summary>
	/// Posts the text to the chosen service, with the item's captured photo when it has one.
	/// sharingRedemption chooses which pair of shared flags is checked and later set, so an item
	/// can be shared once per service for collection and once for redemption.
	/// </summary>
	public static void ShareItem( STL250Item item, ShareButton shareType, string text, bool sharingRedemption = false ) {

		Debug.Log("Share to " + shareType + '\n' + "photo: " + 
			(item == null? "Item is null" : item.CapturedPhotoPath));
		Debug.Log(shareType);
		
		switch (shareType) {
			case ShareButton.FB:
				
				// A second share of the same kind is refused and the popup is closed.
				if( (!sharingRedemption && item.CollectionSharedToFacebook) ||
					(sharingRedemption && item.RedemptionSharedToFacebook) ) {
					UnityAlert.ShowInfoAlert("Facebook","You have already shared this item","OK");
					SceneController.ShowPopup(false);
					return;
				}
				
				// A null or empty message means success. Only then is the server told, through
				// NotifyItemShared, which sets the item's Facebook flag.
				System.Action<string, object> onPhotoShared = (message, obj) => {
					if (string.IsNullOrEmpty(message)) {
						UnityAlert.ShowInfoAlert("Facebook","Image posted succesfully","OK");	
						NotifyItemShared(item, LoginProvider.facebook, sharingRedemption);
					} else {
						UnityAlert.ShowInfoAlert("Message",message,"OK");
					}
					SceneController.ShowPopup(false);
				};

				// Sends the photo bytes read from disk when a photo path exists, and the text
				// alone otherwise.
				System.Action postImage = () => {
					Debug.Log ("Starting Post");
					
					if(item!= null && !string.IsNullOrEmpty(item.CapturedPhotoPath))  {
						var imageToPost = File.ReadAllBytes(item.CapturedPhotoPath);
						Facebook.instance.postImage(imageToPost, text, onPhotoShared);
					} else {
						Facebook.instance.postMessage(text, onPhotoShared);
					}
					
					Debug.Log ("Post Complete");
				};
				
				System.Action<P31Error> failedReauthorizationEvent = (error) => {
					Debug.Log("Failed reauthentication: " + error);
					UnityAlert.ShowInfoAlert("Failed!", "Authorization failed, please try sharing again.", "OK");
				};
					
				// With no access token, it signs in first and asks for publish permission along
				// with email.
				if (string.IsNullOrEmpty(FacebookCombo.getAccessToken())) {
					LoginController.FBSignIn(new string[]{ "email", "publish_actions" });
				}
				
				// Without publish permission, posting waits for the reauthorization-succeeded
				// event. Otherwise it posts right away.
				if (!FacebookUtils.hasPermission("publish_actions") ) {
					// must manually remove the delegates because iOS won't call the login completed/failed delegate when closing the webview
					FacebookManager.reauthorizationSucceededEvent -= postImage;
					FacebookManager.reauthorizationSucceededEvent += postImage;
					FacebookManager.reauthorizationFailedEvent -= failedReauthorizationEvent;
					FacebookManager.reauthorizationFailedEvent += failedReauthorizationEvent;
					FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_actions" }, FacebookSessionDefaultAudience.Everyone);
				} else {
					postImage();
				}
				
				break;
				
			case ShareButton.TW :
				
				if( (!sharingRedemption && item.CollectionSharedToTwitter) ||
					(sharingRedemption && item.RedemptionSharedToTwitter) ) {
					UnityAlert.ShowInfoAlert("Twitter", "You have already shared this item","OK");
					SceneController.ShowPopup(false);
					return;
				}				

				string imgPath = string.Empty;
				if(item!= null && !string.IsNullOrEmpty(item.CapturedPhotoPath)) {
					imgPath = item.CapturedPhotoPath;
				} 
				
				// Stored statically because the tweet result arrives later in OnTwitterCallBack,
				// which receives no item.
				lastShareItem = item;
				lastShareIsRedemption = sharingRedemption;
				
				// If the account is not bound, the text and image path are kept and authorization
				// starts. OnTwitterOauthCallback posts them afterwards.
				if(TwitterUni.instance.IsBinded) {
					if(!string.IsNullOrEmpty(imgPath)) {
						TwitterUni.instance.ShareWithImage(text, imgPath);
					} else {
						TwitterUni.instance.Share(text);
					}
				} else {
					twPostText = text;					
					twPostItemImagePath = imgPath;
					TwitterUni.instance.Authorize();
				}
				
				break;
			
			case ShareButton.Mail :
                // With no photo, falls back to a mailto link with the text, escaped as data, in the body.
                if (string.IsNullOrEmpty(item.CapturedPhotoPath))
                {
					string emailURL = "mailto:?subject=Leave It Better CC&body=";
                	Application.OpenURL(System.Uri.EscapeUriString(emailURL) + System.Uri.EscapeDataString(text));
                }
                else
                {
					// With a photo, the device email composer opens with the photo attached.
					EtceteraAndroid.showEmailComposer("Email", "Leave It Better CC", text, true, item.CapturedPhotoPath);
                }

				SceneController.ShowPopup(false);
				
				break;
		}
	}
	
	/// <summary>
	/// Shares a bare URL. There is no already-shared check and no server notification.
	/// </summary>
	public static void ShareLink(string url, ShareButton shareType) {
		switch (shareType) {
			case ShareButton.FB:
				var parameters = new Dictionary<string,object>();
				parameters.Add("link", url);
				parameters.Add("name","Leave It Better CC");
				
				System.Action postImage = () => {
					Debug.Log ("Starting Post");

					FacebookAndroid.showFacebookShareDialog(parameters);
					Debug.Log ("Post Complete");
				};
					
				if (string.IsNullOrEmpty(FacebookCombo.getAccessToken())) {
					LoginController.FBSignIn(new string[]{ "email" });
				}
				
				postImage();
				
				break;
				
			case ShareButton.TW :
				
				if(TwitterUni.instance.IsBinded) {
					TwitterUni.instance.Share(url);
				} else {
					twPostText = url;
					TwitterUni.instance.Authorize();
				}
				
				break;
			
			case ShareButton.Mail :
				// Here the URL is appended before EscapeUriString is applied to the whole string,
				// so reserved characters in the URL such as & are not escaped as data.
				string emailURL = "mailto:?subject=Leave It Better CC&body=" + url;
				Application.OpenURL(System.Uri.EscapeUriString(emailURL));
				SceneController.ShowPopup(false);
				
				break;
		}
	}
	
	/// <summary>
	/// On successful authorization it posts the saved text, with the saved image if a path was
	/// stored. A failed authorization does nothing.
	/// </summary>
	public static void OnTwitterOauthCallback(UniShare.PlatformType type, bool success) {
		Debug.Log("Share TW OA Callback " + success);
		if(success) {
			if(!string.IsNullOrEmpty(twPostItemImagePath)) {
				TwitterUni.instance.ShareWithImage(twPostText, twPostItemImagePath);
			} else {
				TwitterUni.instance.Share(twPostText);
			}
		}
	}
	
	void OnTwitterCallBack(UniShare.ResponseResult res) {
			
		Debug.Log("Share TW Callback " + res.returnType);
		
        // Only a successful status update, with or without an image, counts as a completed share.
        // The popup closes for every response.
        if ( res.commandType == TwitterUni.instance.STATUS_UPDATE || res.commandType == TwitterUni.instance.STATUS_UPDATE_WITH_IMAGE )
        {
            if( res.returnType == UniShare.ReturnType.SUCCESS )
            {
				OnTweetComplete (true);
			}
        }

		SceneController.ShowPopup(false);
	}
	
	/// <summary>
	/// Sets the local Twitter flag at once, and NotifyItemShared sets it again once the server
	/// confirms. Clearing lastShareItem keeps a later callback from marking the same item again.
	/// </summary>
	private static void OnTweetComplete(bool success) {
		if (success && lastShareItem != null) {
			if (!lastShareIsRedemption)
				lastShareItem.CollectionSharedToTwitter = true;
			else
				lastShareItem.RedemptionSharedToTwitter = true;
			
			UnityAlert.ShowInfoAlert("Twitter", "Successfully posted to Twitter","OK");
			NotifyItemShared(lastShareItem, LoginProvider.twitter, lastShareIsRedemption);
			lastShareItem = null;
		}
		
		TwitterManager.tweetSheetCompletedEvent -= OnTweetComplete;
		SceneController.ShowPopup(false);
	}
	
	/// <summary>
	/// The shared flags are set only when the server request returns no error. Errors are only
	/// logged, and the flags stay unset.
	/// </summary>
	private static void NotifyItemShared(STL250Item item, LoginProvider provider, bool sharingRedemption = false) {
		RequestHelper.RequestShared((err,i) => {
			if (!string.IsNullOrEmpty(err)) {
				Debug.Log(err);
			} else {
				switch (provider) {
					case LoginProvider.facebook:
						if (!sharingRedemption)
							item.CollectionSharedToFacebook = true;
						else
							item.RedemptionSharedToFacebook = true;
						break;
						
					case LoginProvider.twitter:
						if (!sharingRedemption)
							item.CollectionSharedToTwitter = true;
						else
							item.RedemptionSharedToTwitter = true;
						break;
				}
			}
		}, item, provider);
	}
    
    private void CheckInternetConnection() {

        // This function checks the internet connection every 10s and notifies if the signal is low

        if ((Time.time - this.prevConnectionCheckTime) < this.connectionCheckInterval)
            return;
        this.prevConnectionCheckTime = Time.time;

        // Only NotReachable triggers the alert. Carrier or local network reachability both count
        // as connected.
        bool isConnectionStrong = !(Application.internetReachability == NetworkReachability.NotReachable);
                
        if (!isConnectionStrong) {
            UnityAlert.ShowInfoAlert("Warning",
                                     "Low signal. Locate a stronger internet connection.",
                                     "OK");
            // While there is no connection, the next check waits 300 s, so the alert repeats at
            // most every five minutes. A connected check sets the interval back to 10 s.
            this.connectionCheckInterval = 300.0f;
        }
        else {
            this.connectionCheckInterval = 10.0f;
        }        
    }
	//------------------------------------------------------------------//
	//------------------------------------------------------------------//
	//---------------- LOAD IMAGE FROM URL -----------------------------//
	//------------------------------------------------------------------//
	//------------------------------------------------------------------//
	
	public static void LoadTextureFromURL(string url, UITexture toTexture, UISprite iconToDisable = null) {
		// A null target is ignored. Otherwise the download runs as a coroutine on Controller.
		if(toTexture != null) {
			Controller.StartCoroutine(LoadTextureInternal(url, toTexture, iconToDisable));
		}
	}
	
	static IEnumerator LoadTextureInternal(string url, UITexture toTexture, UISprite iconToDisable = null) {
		// Polls the request every 0.25 s until it is done.
		WWW imageRequest = new WWW(url);
		while(! imageRequest.isDone) {
			yield return new WaitForSeconds(.25f);
		}
		
		// On error the icon placeholder stays visible and the texture stays hidden.
		if(!string.IsNullOrEmpty(imageRequest.error)) {
			Debug.Log("Error loading icon from " + url + '\n' + imageRequest.error);
			yield break;
		} else {
			Texture2D tex = imageRequest.texture;
			// Shows the texture and hides the icon only for a non-null texture whose width is not
			// 8. Otherwise the icon is kept.
			if(tex != null && tex.width != 8) {
				toTexture.gameObject.SetActive(true);				
				toTexture.mainTexture = tex;
				if(iconToDisable != null) {
					iconToDisable.gameObject.SetActive(false);
				}
			}
		}
	}
}
