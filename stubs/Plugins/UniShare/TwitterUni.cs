// Stand-in for UniShare's Twitter binding (TwitterUni and the UniShare result types): no network.
// Authorize binds the local account (Prime31.SocialAccount) with an OAuth token
// "<numeric user id>-<hash>", raises OnOauthCallBack(Twitter, true) and then Prime31's
// TwitterManager.loginSucceededEvent. Share and ShareWithImage print "tweet: <text> [image <path>]"
// through Host.Print and raise OnCallBack with SUCCESS; they fail, as the service would, when not
// bound, with neither text nor image, or with a missing image. Everything is raised at once.
using System;
using System.IO;
using UnityEngine;
using Prime31;

namespace UniShare
{
	public enum PlatformType
	{
		Twitter
	}

	public enum ReturnType
	{
		SUCCESS,
		FAILED
	}

	public class ResponseResult
	{
		public ReturnType returnType;
		public string commandType;
	}
}

public class TwitterUni
{
	static TwitterUni _instance;
	public static TwitterUni instance { get { return _instance ?? (_instance = new TwitterUni()); } }

	public class OAuthTokens
	{
		public string OAuthToken;
		public string OAuthTokenSecret;
		public string OpenID;
	}

	public event Action<UniShare.PlatformType, bool> OnOauthCallBack;
	public event Action<UniShare.ResponseResult> OnCallBack;

	public readonly string STATUS_UPDATE = "statuses/update";
	public readonly string STATUS_UPDATE_WITH_IMAGE = "statuses/update_with_media";

	public OAuthTokens OAuth = new OAuthTokens();
	public string uid;

	public bool IsBinded { get; private set; }

	public void Authorize()
	{
		uid = SocialAccount.UserId("twitter");
		OAuth = new OAuthTokens {
			OAuthToken = uid + "-" + SocialAccount.Token("twitter"),
			OAuthTokenSecret = SocialAccount.Token("twitter secret"),
			OpenID = uid
		};
		IsBinded = true;
		Debug.Log("Twitter: authorized " + SocialAccount.Name + " as " + uid);
		OnOauthCallBack?.Invoke(UniShare.PlatformType.Twitter, true);
		TwitterManager.OnLoggedIn(SocialAccount.Name);
	}

	public void Share(string text)
	{
		Post(STATUS_UPDATE, text, null);
	}

	public void ShareWithImage(string text, string imagePath)
	{
		Post(STATUS_UPDATE_WITH_IMAGE, text, imagePath);
	}

	void Post(string command, string text, string imagePath)
	{
		string failure = !IsBinded ? "not authorized"
			: string.IsNullOrEmpty(text) && imagePath == null ? "missing status text"
			: imagePath != null && !File.Exists(imagePath) ? "image not found: " + imagePath
			: null;
		if (failure == null) {
			Host.Print("tweet: " + text + (imagePath != null ? " [image " + imagePath + "]" : string.Empty));
		} else {
			Debug.Log("Twitter: " + command + " failed: " + failure);
		}
		OnCallBack?.Invoke(new UniShare.ResponseResult {
			returnType = failure == null ? UniShare.ReturnType.SUCCESS : UniShare.ReturnType.FAILED,
			commandType = command
		});
	}
}
