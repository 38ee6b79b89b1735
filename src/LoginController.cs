/*
 * Static login flows for Facebook, Twitter and an email and password provider, velreria. Each flow
 * sends its credentials through RequestHelper.RequestLogin. The callbacks store the returned
 * access token in PlayerPrefs and call OnLoggedIn, which records the provider under "LoginMethod"
 * and then notifies the login screen or AppController. Init sets up the Facebook and Twitter
 * plugins and then tells AppController that login is ready.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class LoginController
{
    public static void Init()
	{
        FacebookCombo.init();

        TwitterCombo.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");


        // On Android, Facebook sessions are limited to single sign-on.
        FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SSO_ONLY);
        Facebook.instance.debugRequests = true;


        AppController.OnLoginInited();
	}

	public static bool IsLoggedIn
	{
		get 
		{
			// The provider is stored as an int and defaults to none. For example, a stored twitter
			// method with no "AccessToken" key still gives false.
			LoginProvider method = (LoginProvider) PlayerPrefs.GetInt("LoginMethod", (int)LoginProvider.none);
			if (method == LoginProvider.none)
                return false;

			return PlayerPrefs.HasKey("AccessToken");
		}
	}

	static void OnLoggedIn(LoginProvider method)
	{
		PlayerPrefs.SetInt("LoginMethod", (int)method);
		// A velreria login reports success to the login screen. Other providers go straight to
		// AppController.OnLoggedIn.
		if (method == LoginProvider.velreria)
		{

			SceneController.LoginScreen.OnSignedIn(true);
		}
		else
		{
			AppController.OnLoggedIn(false);
	    }
	}

	static void OnFBInitComplete()
	{


	}

	public static void LoginWithFB()
	{
        // The handler removes itself on the first success; removing it before adding keeps it
        // attached once when an earlier attempt failed.
        FacebookManager.preLoginSucceededEvent -= OnFBLogin;
        FacebookManager.preLoginSucceededEvent += OnFBLogin;
		
        // With a valid session, the dialog is skipped and OnLoggedIn runs directly, with no server
        // login request.
        if (!FacebookCombo.isSessionValid())
		FacebookCombo.loginWithReadPermissions( new string[] { "email" } ); 
        else
        {
            OnLoggedIn(LoginProvider.facebook);
        }
	}


    public static void FBSignIn(string[] permissions)
    {
        if (!FacebookCombo.isSessionValid())
		{
		    FacebookCombo.loginWithReadPermissions( new string[] { "email" } );
			Facebook.instance.accessToken = FacebookCombo.getAccessToken();
		}
    }

	/// <summary>
	/// This detaches itself, fetches the user profile and sends email, provider, token and Facebook
	/// ID to the server.
	/// </summary>
	static void OnFBLogin()
	{
        FacebookManager.preLoginSucceededEvent -= OnFBLogin;
        Debug.Log("Logged in to FB");
        // The token is read before the asynchronous getMe call, and the callback then uses that
        // copy.
        string accessToken = Facebook.instance.accessToken;
        Debug.Log("Facebook P31 Access Token is" + (string.IsNullOrEmpty(accessToken) ? " empty" : " set"));
        Facebook.instance.getMe( ( error, result ) =>
                                          {
            Debug.Log( "me err: " + ( error != null ? error.ToString() : "NULL11" ) );
            // A non-empty error is logged, and the login stops there.
            if (!string.IsNullOrEmpty(error))
            {
                Debug.Log("Error getting user details from FB: " + error);
            }
            else
            {
                Debug.Log( "me result: " + ( result != null ? result.ToString() : "NULL" ) );
                Dictionary<string, string> userData = new Dictionary<string, string> {
                    { RequestHelper.kEmailParam, result.email },
                    { RequestHelper.kProviderParam, LoginProvider.facebook.ToString() },
                    { RequestHelper.kAccessTokenParam, accessToken },
                    { RequestHelper.kProviderUserIDParam, result.id }
                };

                RequestHelper.RequestLogin(OnConnectedToFB, LoginProvider.facebook, userData);
			}
        } );
	}
	
	static void OnConnectedToFB(string error, Dictionary<string, string> userInfo)
	{
		if (error == null)
		{
            Debug.Log("AccesToken received");
			// The token and email are saved and flushed before OnLoggedIn, so IsLoggedIn can see
			// them.
			PlayerPrefs.SetString("AccessToken", userInfo[RequestHelper.kAccessTokenParam]);
            PlayerPrefs.SetString("Email", userInfo[RequestHelper.kEmailParam]);
			PlayerPrefs.Save();
			OnLoggedIn(LoginProvider.facebook);
		}
		else
		{
			Debug.Log("Error connecting to FB: " + error);
		}
	}

	public static void LoginWithTwitter()
	{
		// Removing before adding keeps each handler attached once when an earlier attempt was
		// cancelled or failed.
		TwitterUni.instance.OnOauthCallBack -= OnTwitterOauthCallback;
		TwitterUni.instance.OnOauthCallBack += OnTwitterOauthCallback;
		TwitterManager.loginSucceededEvent -= OnTwitterLogin;
		TwitterManager.loginSucceededEvent += OnTwitterLogin;
		TwitterUni.instance.Authorize();
	}

	static void OnTwitterOauthCallback(UniShare.PlatformType type, bool success)
	{

		Debug.Log ("OATC "+success+"  "+type+"\n" + TwitterUni.instance.OAuth.OpenID + "\nuid: "+TwitterUni.instance.uid+"  ");

		// A cancelled or failed authorization brings no token, so no login is sent.
		if (!success)
		{
			TwitterUni.instance.OnOauthCallBack -= OnTwitterOauthCallback;
			TwitterManager.loginSucceededEvent -= OnTwitterLogin;
			return;
		}

		// The user ID is the part of the OAuth token before the first '-'. For example, "123-abc"
		// gives "123".
		string userID = TwitterUni.instance.OAuth.OAuthToken.Split(new char[]{ '-' })[0];

		Dictionary<string, string> userData = new Dictionary<string, string> 
		{
			{ RequestHelper.kEmailParam, string.Empty},
			{ RequestHelper.kProviderParam, LoginProvider.twitter.ToString() },
			{ RequestHelper.kAccessTokenParam, TwitterUni.instance.OAuth.OAuthToken},
			{ RequestHelper.kTokenSecretParam, TwitterUni.instance.OAuth.OAuthTokenSecret},
			{ RequestHelper.kProviderUserIDParam, userID }
		};
		
		RequestHelper.RequestLogin(OnConnectedToTwitter, LoginProvider.twitter, userData);

		// Handlers are removed right after the server request is sent, or above when no token
		// came, so they fire once per LoginWithTwitter call.
		TwitterUni.instance.OnOauthCallBack -= OnTwitterOauthCallback;
		TwitterManager.loginSucceededEvent -= OnTwitterLogin;
	}

	/// <summary>
	/// The plugin's own login event also leads to OnLoggedIn, without a server request.
	/// </summary>
	static void OnTwitterLogin(string s)
	{
		OnLoggedIn(LoginProvider.twitter);
	}

	static void OnConnectedToTwitter(string error, Dictionary<string, string> userInfo)
	{
		if (error == null)
		{
			Debug.Log("AccesToken received");


			// Only the token is stored for Twitter. No email is written.
			PlayerPrefs.SetString("AccessToken", userInfo[RequestHelper.kAccessTokenParam]);
			OnLoggedIn(LoginProvider.twitter);
		}
		else
		{
			Debug.Log("Error connecting to TW: " + error);
		}
	}

	public static void LoginWithCandy(string email, string password)
	{

		Dictionary<string, string> userData = new Dictionary<string, string> 
					{
						{ RequestHelper.kEmailParam, email },
						{ RequestHelper.kPasswordParam, password }
					};
		
		// Email and password are sent to the server under the velreria provider.
		RequestHelper.RequestLogin(OnCandyRegistered, LoginProvider.velreria, userData);
	}


    static void OnCandyRegistered(string error, Dictionary<string, string> userInfo)
    {
        OnConnectedToCandy(error, userInfo);
    }
	
	/// <summary>
	/// On success, the provider is recorded and the token and email are stored. On failure, the
	/// login screen is told the sign-in failed.
	/// </summary>
	static void OnConnectedToCandy(string error, Dictionary<string, string> userInfo)
	{
		if (error == null)
		{

			OnLoggedIn(LoginProvider.velreria);
			
			Debug.Log("AccesToken received");
			PlayerPrefs.SetString("AccessToken", userInfo[RequestHelper.kAccessTokenParam]);
			PlayerPrefs.SetString("Email", userInfo[RequestHelper.kEmailParam]);

		}
		else
		{
			Debug.Log("Error connecting to Candy: " + error);
			SceneController.LoginScreen.OnSignedIn(false);
		}
	}

}
