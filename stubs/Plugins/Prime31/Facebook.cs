// Stand-in for Prime31's Facebook plug-in (FacebookCombo, FacebookAndroid, Facebook,
// FacebookManager, FacebookUtils): no network. Sign-in always succeeds for the local account
// (Prime31.SocialAccount), with a token made from it; publish_actions is missing until
// reauthorizeWithPublishPermissions grants it; posts and share dialogs print what would be sent
// through Host.Print. Callbacks and events are raised at once.
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public enum FacebookSessionLoginBehavior
{
	SSO_ONLY
}

public static class FacebookCombo
{
	public static void init() { }

	public static bool isSessionValid() { return FacebookAndroid.isSessionValid(); }

	public static string getAccessToken() { return FacebookAndroid.getAccessToken(); }

	public static void loginWithReadPermissions(string[] permissions) { FacebookAndroid.loginWithReadPermissions(permissions); }
}

public static class FacebookAndroid
{
	static string accessToken = string.Empty;
	static readonly HashSet<string> permissions = new HashSet<string>();

	public static void setSessionLoginBehavior(FacebookSessionLoginBehavior behavior) { }

	public static bool isSessionValid() { return !string.IsNullOrEmpty(accessToken); }

	public static string getAccessToken() { return accessToken; }

	internal static bool HasPermission(string permission) { return permissions.Contains(permission); }

	/// <summary>Opens the session for the local account and raises preLoginSucceededEvent.</summary>
	public static void loginWithReadPermissions(string[] readPermissions)
	{
		accessToken = "fb-" + SocialAccount.Token("facebook");
		permissions.UnionWith(readPermissions);
		Facebook.instance.accessToken = accessToken;
		Debug.Log("Facebook: signed in as " + SocialAccount.Name);
		FacebookManager.OnLoggedIn();
	}

	/// <summary>Grants the permissions to an open session; without one the reauthorization fails.</summary>
	public static void reauthorizeWithPublishPermissions(string[] publishPermissions, FacebookSessionDefaultAudience audience)
	{
		if (!isSessionValid()) {
			FacebookManager.OnReauthorized(new P31Error("no open session"));
			return;
		}
		permissions.UnionWith(publishPermissions);
		FacebookManager.OnReauthorized(null);
	}

	public static void showFacebookShareDialog(Dictionary<string, object> parameters)
	{
		object link;
		// Only the "link" entry is read and printed; all other parameters are ignored. Without a
		// link, the line ends with an empty value. The plug-in would open the device's share
		// dialog with the given parameters.
		parameters.TryGetValue("link", out link);
		Host.Print("facebook share dialog: " + link);
	}
}

public static class FacebookManager
{
	public static event Action preLoginSucceededEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<P31Error> reauthorizationFailedEvent;

	internal static void OnLoggedIn() { preLoginSucceededEvent?.Invoke(); }

	internal static void OnReauthorized(P31Error error)
	{
		if (error == null) reauthorizationSucceededEvent?.Invoke();
		else reauthorizationFailedEvent?.Invoke(error);
	}
}

public class FacebookMeResult
{
	public string id;
	public string email;

	public override string ToString() { return "{ id: " + id + ", email: " + email + " }"; }
}

namespace Prime31
{
	/// <summary>Graph API calls; completion handlers get (error, result), error null on success.</summary>
	public class Facebook
	{
		static Facebook _instance;
		public static Facebook instance { get { return _instance ?? (_instance = new Facebook()); } }

		public string accessToken;
		public bool debugRequests;
		int posts;

		public void getMe(Action<string, FacebookMeResult> completionHandler)
		{
			if (string.IsNullOrEmpty(accessToken)) {
				completionHandler("An active access token must be used to query information about the current user.", null);
				return;
			}
			// The email field is filled with SocialAccount.Name. The Graph API's /me call returns
			// the account's email address instead.
			completionHandler(null, new FacebookMeResult { id = SocialAccount.UserId("facebook"), email = SocialAccount.Name });
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			Post(message + " [image " + image.Length + " bytes]", completionHandler);
		}

		public void postMessage(string message, Action<string, object> completionHandler)
		{
			Post(message, completionHandler);
		}

		void Post(string what, Action<string, object> completionHandler)
		{
			if (string.IsNullOrEmpty(accessToken) || !FacebookUtils.hasPermission("publish_actions")) {
				completionHandler("(#200) The user hasn't authorized the application to perform this action", null);
				return;
			}
			Host.Print("facebook post: " + what);
			completionHandler(null, new Dictionary<string, object> { { "id", SocialAccount.UserId("facebook") + "_" + (++posts) } });
		}
	}

	public enum FacebookSessionDefaultAudience
	{
		Everyone
	}

	public class P31Error
	{
		public string message;

		public P31Error(string message) { this.message = message; }

		public override string ToString() { return message; }
	}

	public static class FacebookUtils
	{
		public static bool hasPermission(string permission)
		{
			return FacebookAndroid.HasPermission(permission);
		}
	}
}
