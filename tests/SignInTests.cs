// Sign-in: email and password, password reset, Facebook, Twitter, and the sign-in remembered on the next start.
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Server;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Checks each way of signing in against the test server: email sign-up, password reset,
	/// Facebook, Twitter, and the token reused on the next start. Game gives a fixture on the login
	/// screen with the server's request log captured. Tests can then assert which routes were
	/// called with which status, and that refused input sent nothing. After a sign-in they check
	/// the LoginMethod, Email and AccessToken prefs. ServerAccount reads the server's private token
	/// table to show which provider account a token is bound to. Timed steps check how long a
	/// message stays before the screen changes.
	/// </summary>
	public class SignInTests
	{
		/// <summary>A game on the login screen whose server writes one line per request into log.</summary>
		static GameFixture Game(out StringWriter log)
		{
			var game = new GameFixture();
			log = new StringWriter();
			game.Server.Log = TextWriter.Synchronized(log);
			return game.Start();
		}

		static string SignUp(GameFixture game, string email, string password)
		{
			// Sign Up is tapped twice: once to open the form and once to submit it; "screen" makes
			// Run return the screen text afterwards.
			return game.Run("tap Sign Up", "type Email " + email, "type Password " + password, "tap Sign Up", "screen");
		}

		/// <summary>"provider id" of the account that the server bound to an access token on /api/connect.</summary>
		static string ServerAccount(StandInServer server, string token)
		{
			// tokens maps each issued token to a user object whose fields are read by reflection;
			// a token missing from the table reads as null, and then the method returns null.
			var tokens = (IDictionary)typeof(StandInServer).GetField("tokens", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
			object user = tokens[token];
			return user == null ? null : user.GetType().GetField("Provider").GetValue(user) + " " + user.GetType().GetField("ProviderUserId").GetValue(user);
		}

		// ---- email and password

		[Fact]
		public void SignUpWithEmailThanksThenOpensMainScreen()
		{
			using var game = Game(out var log);
			string screen = SignUp(game, "new@example.com", "secret1");
			Assert.Contains("POST /api/register -> 200", log.ToString());
			Assert.Contains("Thank you for signing up", screen);
			Assert.Same(SceneController.LoginScreen, game.Current);
			// The thank-you message stays on the login screen, and the main screen opens after 5
			// s.
			game.Step(5);
			Assert.Same(SceneController.MainScreen, game.Current);
			// The default of -1 makes a missing LoginMethod key fail the check instead of matching
			// a provider.
			Assert.Equal((int)LoginProvider.velreria, PlayerPrefs.GetInt("LoginMethod", -1));
			Assert.Equal("new@example.com", PlayerPrefs.GetString("Email"));
			Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("AccessToken")));
		}

		[Fact]
		public void MalformedEmailOrEmptyPasswordIsRefusedWithoutRequest()
		{
			using var game = Game(out var log);
			Assert.Contains("Email or password format is incorrect", SignUp(game, "new.example.com", "secret1"));
			// "type Password" with no text leaves the field empty, which is refused just like the
			// bad email.
			game.Run("type Email new@example.com", "type Password", "tap Sign Up");
			Assert.Contains("Email or password format is incorrect", game.Screen());
			Assert.DoesNotContain("/api/register", log.ToString());
		}

		[Fact]
		public void WrongPasswordForKnownEmailIsAuthorizationError()
		{
			using var game = Game(out var log);
			string screen = SignUp(game, "maria@example.com", "wrong");
			// An existing email with another password gets 403 from /api/register; even after 6 s
			// the player stays on login and no token is stored.
			Assert.Contains("POST /api/register -> 403", log.ToString());
			Assert.Contains("Authorization error", screen);
			game.Step(6);
			Assert.Same(SceneController.LoginScreen, game.Current);
			Assert.False(PlayerPrefs.HasKey("AccessToken"));
		}

		// ---- password reset

		[Fact]
		public void ResetPasswordAcceptsThenReturnsToLoginAfterTenSeconds()
		{
			using var game = Game(out var log);
			string screen = game.Run("tap Sign Up", "tap Forgot Password?", "type Email maria@example.com", "tap Reset", "screen");
			Assert.Contains("POST /api/resetpassword -> 200", log.ToString());
			Assert.Contains("Your request is accepted.", screen);
			// The accepted message is still shown at 8 s and gone by 10 s, replaced by the first
			// login buttons.
			game.Step(8);
			Assert.Contains("Your request is accepted.", game.Screen());
			game.Step(2);
			Assert.Contains("[Sign Up] [Sign in with Facebook] [Sign in with Twitter]", game.Screen());
			screen = game.Run("tap Sign Up", "screen");
			Assert.Contains("Email | Password", screen);
			Assert.Contains("[Forgot Password?]", screen);
			// The email typed for the reset is carried into the sign-up form.
			Assert.Contains("fields: Email \"maria@example.com\", Password", screen);
		}

		[Fact]
		public void ResetPasswordErrors()
		{
			using var game = Game(out var log);
			// A malformed email is refused locally; an unknown one reaches the server, gets 404,
			// and leaves Reset available for another try.
			game.Run("tap Sign Up", "tap Forgot Password?", "type Email maria.example.com", "tap Reset");
			Assert.Contains("Email format is incorrect", game.Screen());
			Assert.DoesNotContain("/api/resetpassword", log.ToString());
			game.Run("type Email nobody@example.com", "tap Reset");
			Assert.Contains("POST /api/resetpassword -> 404", log.ToString());
			string screen = game.Screen();
			Assert.Contains("Error sending request", screen);
			Assert.Contains("[Reset]", screen);
		}

		// ---- Facebook and Twitter

		[Fact]
		public void SignInWithFacebookConnectsAndOpensMainScreen()
		{
			using var game = Game(out var log);
			var logged = new StringWriter();
			// Captures every Unity log line during the Facebook sign-in and unhooks in finally, so
			// the handler never outlives the test; the access token must not appear in what was
			// logged.
			Application.LogCallback onLog = (text, stack, type) => logged.WriteLine(text);
			Application.logMessageReceived += onLog;
			try {
				game.Run("tap Sign in with Facebook");
			} finally {
				Application.logMessageReceived -= onLog;
			}
			string token = FacebookCombo.getAccessToken(), id = null;
			Assert.DoesNotContain(token, logged.ToString());
			Prime31.Facebook.instance.getMe((error, me) => id = me.id);
			Assert.Contains("POST /api/connect -> 200", log.ToString());
			// The server must bind the token to the Facebook account of the same user id.
			Assert.Equal("facebook " + id, ServerAccount(game.Server, token));
			Assert.Equal(token, PlayerPrefs.GetString("AccessToken"));
			Assert.Equal((int)LoginProvider.facebook, PlayerPrefs.GetInt("LoginMethod", -1));
			Assert.Same(SceneController.MainScreen, game.Current);
		}

		[Fact]
		public void SignInWithTwitterConnectsAndOpensMainScreen()
		{
			using var game = Game(out var log);
			game.Run("tap Sign in with Twitter");
			string token = TwitterUni.instance.OAuth.OAuthToken;
			Assert.Contains("POST /api/connect -> 200", log.ToString());
			Assert.Equal("twitter " + TwitterUni.instance.uid, ServerAccount(game.Server, token));
			Assert.Equal(token, PlayerPrefs.GetString("AccessToken"));
			Assert.Equal((int)LoginProvider.twitter, PlayerPrefs.GetInt("LoginMethod", -1));
			Assert.Same(SceneController.MainScreen, game.Current);
		}

		[Fact]
		public void CancelledTwitterAuthorizationOrAnAnswerWithNoTokenSignsNobodyIn()
		{
			using var game = Game(out var log);
			// Calls the private Twitter callback with a failed result, as if authorization was
			// cancelled.
			typeof(LoginController).GetMethod("OnTwitterOauthCallback", BindingFlags.NonPublic | BindingFlags.Static)
				.Invoke(null, new object[] { UniShare.PlatformType.Twitter, false });
			game.Step(1);
			Assert.DoesNotContain("/api/connect", log.ToString());
			Assert.Same(SceneController.LoginScreen, game.Current);
			// The token parser also refuses an answer that holds no token, so no connect request
			// can start from it.
			Assert.False(ParserHelper.TryParseAuthToken("", out string token));
		}

		// ---- remembered sign-in

		[Fact]
		public void NextStartSendsStoredTokenWithFirstRequests()
		{
			using var game = Game(out var log);
			SignUp(game, "new@example.com", "secret1");
			game.Step(5);
			string token = PlayerPrefs.GetString("AccessToken");
			// Clears the log so that only the requests after the restart are checked.
			log.GetStringBuilder().Clear();
			game.Restart();
			Assert.Same(SceneController.MainScreen, game.Current);
			Assert.Equal(token, PlayerPrefs.GetString("AccessToken"));
			// The server answers 401 to a token it has not issued, and the stored one is the only one it issued.
			Assert.Contains("POST /api/offers?state=captured -> 200", log.ToString());
			// Missing offers are not asked for until a position is known.
			Assert.DoesNotContain("state=missing", log.ToString());
			// After a fix, missing offers and all offers are each fetched exactly once, and no
			// request was refused.
			game.Run("gps 41.8795 -87.6310");
			string requests = log.ToString();
			Assert.Single(Regex.Matches(requests, @"POST /api/offers\?state=missing -> 200"));
			Assert.Single(Regex.Matches(requests, @"POST /api/offers -> 200"));
			Assert.DoesNotContain("-> 401", requests);
		}
	}
}
