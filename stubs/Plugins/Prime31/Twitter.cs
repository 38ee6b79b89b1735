// Stand-in for Prime31's Twitter plug-in (TwitterCombo, TwitterManager): no network. The game
// signs in and tweets through UniShare's TwitterUni; its stand-in raises loginSucceededEvent
// after a successful Authorize.
using System;

public static class TwitterCombo
{
	public static void init(string consumerKey, string consumerSecret) { }
}

public static class TwitterManager
{
	public static event Action<string> loginSucceededEvent;
	public static event Action<bool> tweetSheetCompletedEvent;

	internal static void OnLoggedIn(string username) { loginSucceededEvent?.Invoke(username); }
}
