// Main menu: segment menu, tab bar and nav bar routes, links, sharing the app, nickname screens,
// how to play, offline warning, pause and resume.
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Drives the game fixture through main-menu taps and checks three things: which screen
	/// controller SceneController reports as current, what the fixture printed for opened pages and
	/// shares, and what PlayerPrefs hold afterwards. Each test builds its own fixture with
	/// NewPlayer, which can preset the nickname and first-launch keys so the menu takes the
	/// returning-player paths. Most steps go through Run with text commands. Tests that depend on
	/// timing call Driver.Tap and Step directly so they can stop partway through an animation or a
	/// check interval. The using declarations dispose each fixture when its test ends.
	/// </summary>
	public class MainMenuTests
	{
		/// <summary>
		/// The link that every share button must send; the Facebook, Twitter and mail assertions
		/// build their expected text from it.
		/// </summary>
		const string StoreLink = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";

		/// <summary>A new player signed up with email, on the main screen; prefs are set before the start.</summary>
		static GameFixture NewPlayer(bool named = false, bool played = false)
		{
			// Prefs are written after the fixture is built but before Start, so the start-up code
			// already reads them.
			var game = new GameFixture();
			// With ProvidedName set, Play and Leaderboard go straight to their screens instead of
			// through the nickname screen.
			if (named) PlayerPrefs.SetString("ProvidedName", "Walker");
			// FirstLaunch 1 marks the game as played before; the nickname screens write the same
			// value once they lead on to the game.
			if (played) PlayerPrefs.SetInt("FirstLaunch", 1);
			return game.Start().SignUp();
		}

		/// <summary>
		/// Counts printed lines that begin with the text, so an alert printed twice counts 2; the
		/// offline test uses this to tell one warning from the next.
		/// </summary>
		static int Count(GameFixture game, string printed) { return game.Printed.Count(p => p.StartsWith(printed)); }

		[Fact]
		public void SegmentMenuGoesToItsScreens()
		{
			// A new player has no nickname, so the last Play below lands on the nickname screen
			// rather than the game.
			using var game = NewPlayer();
			game.Run("tap How To Play");
			Assert.Same(SceneController.HowToScreen, game.Current);
			game.Run("tap Close", "tap Vault");
			Assert.Same(SceneController.VaultScreen, game.Current);
			game.Run("tap Close", "tap Events");
			Assert.Same(SceneController.EventsScreen, game.Current);
			game.Run("tap Close", "tap Play");
			Assert.Same(SceneController.NicknameScreen, game.Current); // the first Play
		}

		[Fact]
		public void ATabTappedDuringASlideEndsOnItsScreenAndTheSnapshotIsFreed()
		{
			using var game = NewPlayer();
			// Taps through the driver instead of Run so the test can stop 0.1 s into the slide
			// animation.
			game.Driver.Tap(game.Find("Vault"));
			game.Step(0.1f);
			Assert.True(Driver.Sliding);
			// Reads the private static transTexObj by reflection: the object whose UITexture
			// carries the snapshot shown while sliding.
			var snapshot = (GameObject)typeof(SceneController).GetField("transTexObj", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Texture texture = snapshot.GetComponent<UITexture>().mainTexture;
			// A second tab tapped while the first slide still runs; the slide must end on this
			// tab's screen, with the first tab's screen inactive.
			game.Driver.Tap(game.Find("Missing"));
			Assert.True(game.WaitUntil(() => !Driver.Sliding));
			game.Step(0.1f);
			Assert.Same(SceneController.MissingScreen, game.Current);
			Assert.True(SceneController.MissingScreen.gameObject.activeSelf);
			Assert.False(SceneController.VaultScreen.gameObject.activeSelf);
			// Uses == rather than Assert.Null because Unity's overloaded equality reports a
			// destroyed object as null even while the C# reference remains.
			Assert.True(texture == null);
		}

		[Fact]
		public void TabBarItemsGoWhereTheCodeSays()
		{
			// Named and played, so Play and Leaderboard open their screens directly.
			using var game = NewPlayer(named: true, played: true);
			game.Run("tap About", "tap How To Play");
			Assert.Same(SceneController.HowToScreen, game.Current);
			game.Run("tap Close", "tap Leaderboard");
			Assert.Same(SceneController.LeaderboardScreen, game.Current);
			game.Run("tap Vault", "tap Missing");
			Assert.Same(SceneController.MissingScreen, game.Current);
			game.Run("tap Redeemed");
			Assert.Same(SceneController.RedeemedScreen, game.Current);
			// The wait lets the game screen finish opening; it starts in the AR state.
			game.Run("tap Play", "wait 5");
			Assert.Same(SceneController.GameScreen, game.Current);
			Assert.Equal(GameState.AR, GameScreenController.state);
			game.Run("tap View Map");
			Assert.Equal(GameState.Map, GameScreenController.state);
			game.Run("tap Play"); // on the game screen: back to the camera
			Assert.Equal(GameState.AR, GameScreenController.state);
			Assert.Same(SceneController.GameScreen, game.Current);
		}

		[Fact]
		public void LinkButtonsOpenTheirPages()
		{
			using var game = NewPlayer();
			// Eight taps give seven pages in tap order: About only changes screen. STLPage,
			// Website and the About screen's STL button all open the same page, so that page
			// appears three times.
			game.Run("tap FacebookPage", "tap TwitterPage", "tap CampaignLogo", "tap STLPage", "tap Support", "tap Website", "tap About", "tap STL");
			Assert.Equal(new[] {
				"open: https://www.facebook.com/projectpage", "open: https://twitter.com/projectpage", "open: http://www.campaign.example/",
				"open: http://project-site.example/",
				"open: mailto:support@app-support.example?subject=Leave%20It%20Better%20CC%20App%20Support&body=Name:%0D%0AEmail:%0D%0AIssue:",
				"open: http://project-site.example/", "open: http://project-site.example/" }, game.Printed.Where(p => p.StartsWith("open: ")));
		}

		[Fact]
		public void NavBarBackGoesToThePreviousScreenAndStopsTheCamera()
		{
			using var game = NewPlayer(played: true);
			// Back follows the navigation history, so from How To Play reached through About it
			// returns to About.
			game.Run("tap About", "tap How To Play", "tap Back");
			Assert.Same(SceneController.AboutScreen, game.Current); // not the main screen
			game.Run("tap Close");
			Assert.Same(SceneController.MainScreen, game.Current);
			// The AR camera starts only after the game screen has had its 5 s; Back from the game
			// screen must stop it as well as change screen.
			game.Run("tap Play", "wait 5");
			Assert.True(AR.isPlaying);
			game.Run("tap Back");
			Assert.Same(SceneController.MainScreen, game.Current);
			Assert.False(AR.isPlaying);
		}

		[Fact]
		public void ShareSendsTheStoreLinkAndBackgroundClosesThePopup()
		{
			using var game = NewPlayer();
			// The popup object is taken once, and its activeSelf is checked after each step.
			GameObject popup = game.Scene.popup;
			game.Run("tap Share");
			Assert.True(popup.activeSelf);
			game.Run("tap Facebook");
			Assert.Contains("facebook share dialog: " + StoreLink, game.Printed);
			Assert.True(popup.activeSelf); // its buttons are gone, the background stays
			game.Run("tap PopupBackground");
			Assert.False(popup.activeSelf);
			// Unlike Facebook, Twitter and Mail close the whole popup after sending.
			game.Run("tap Share", "tap Twitter");
			Assert.Contains("tweet: " + StoreLink, game.Printed);
			Assert.False(popup.activeSelf);
			game.Run("tap Share", "tap Mail");
			// The subject is percent-encoded, while the store link is appended to the body as it
			// stands.
			Assert.Contains("open: mailto:?subject=Leave%20It%20Better%20CC&body=" + StoreLink, game.Printed);
			Assert.False(popup.activeSelf);
		}

		[Fact]
		public void FirstPlayAsksForNicknameThenGoesToGame()
		{
			using var game = NewPlayer();
			game.Run("tap Play", "type Nickname Walker", "tap Create");
			string screen = game.Screen();
			Assert.Contains("Thank you!", screen);
			Assert.Contains("buttons: [Next]", screen);
			Assert.Equal("Walker", PlayerPrefs.GetString("ProvidedName"));
			// Saving the name alone does not write FirstLaunch; only Next on the thank-you screen,
			// which leads to the game, does.
			Assert.False(PlayerPrefs.HasKey("FirstLaunch"));
			game.Run("tap Next");
			Assert.Same(SceneController.GameScreen, game.Current);
			Assert.Equal(1, PlayerPrefs.GetInt("FirstLaunch"));
			game.Run("tap Back", "tap Leaderboard"); // has a nickname now: straight to the leaderboard
			Assert.Same(SceneController.LeaderboardScreen, game.Current);
			Assert.Contains("[Walker]", game.Screen()); // the server has it
		}

		[Fact]
		public void EmptyOrRefusedNicknameIsNotSavedAndSkipGoesToGame()
		{
			using var game = NewPlayer();
			var log = new StringWriter();
			// TextWriter.Synchronized serializes writes and reads on the log, so the test can read
			// it while the server writes.
			game.Server.Log = TextWriter.Synchronized(log);
			// Create with nothing typed stays on the prompt and sends no /api/addname request.
			game.Run("tap Play", "tap Create");
			Assert.Contains("Choose a nickname for the leaderboard", game.Screen());
			Assert.DoesNotContain("/api/addname", log.ToString());
			game.Server.Dispose(); // no answer from the server
			game.Run("type Nickname Walker", "tap Create");
			Assert.Contains("Error adding nickname", game.Screen());
			// A failed server call leaves ProvidedName unset, so the next Play asks again.
			Assert.False(PlayerPrefs.HasKey("ProvidedName"));
			// Skip still leads to the game and marks it as played, just as a successful Create
			// would.
			game.Run("tap Skip");
			Assert.Same(SceneController.GameScreen, game.Current);
			Assert.Equal(1, PlayerPrefs.GetInt("FirstLaunch"));
		}

		[Fact]
		public void ChangeNicknameFromLeaderboardSavesItAndResetsTheScreen()
		{
			using var game = NewPlayer(named: true, played: true);
			game.Run("tap Leaderboard", "tap Change Nickname", "type Nickname Runner", "tap Change");
			string screen = game.Screen();
			Assert.Contains("Your Nickname was changed!", screen);
			Assert.Contains("buttons: [Next]", screen);
			Assert.Equal("Runner", PlayerPrefs.GetString("ProvidedName"));
			game.Run("tap Next");
			Assert.Same(SceneController.LeaderboardScreen, game.Current);
			// The leaderboard's own label shows the new name, not only the prefs.
			Assert.Equal("Runner", ((LeaderboardScreenController)game.Current).myNameLabel.text);
			Assert.Contains("[Runner]", game.Screen()); // the server has it, and the list is asked for again
			// Opening the screen again must show the first prompt with Change and Cancel and an
			// enabled input, not the state left by the last change.
			screen = game.Run("tap Change Nickname", "screen");
			Assert.Contains("Change your nickname if you are not happy", screen);
			Assert.Contains("buttons: [Change] [Cancel]", screen);
			Assert.True(SceneController.ChangeNicknameScreen.inputLabel.GetComponent<UIInput>().enabled);
		}

		[Fact]
		public void HowToLaysOutSlidesAndItsPlayStartsTheGame()
		{
			using var game = NewPlayer(played: true);
			game.Run("tap How To Play");
			var slides = ((ImageSliderScreenController)game.Current).grid.transform;
			// Slides sit one screen width apart starting at 0; on a 1080 px wide screen they are
			// at 0, 1080 and 2160.
			Assert.Equal(new[] { 0f, Screen.width, 2f * Screen.width }, Enumerable.Range(0, 3).Select(i => slides.GetChild(i).localPosition.x));
			// Each slide is as wide as the screen, so each step of the grid shows exactly one
			// slide.
			Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(Screen.width, slides.GetChild(i).GetComponent<UIWidget>().width));
			game.Run("tap Play");
			Assert.Same(SceneController.GameScreen, game.Current);
		}

		[Fact]
		public void OfflineWarnsAtNextCheckThenWaits300SecondsAndOnlineChecksEvery10()
		{
			using var game = NewPlayer();
			const string alert = "alert: Warning: Low signal. Locate a stronger internet connection.";
			game.Run("net off");
			// Online checks run every 10 s, so losing the network gives the first warning within
			// 10 s.
			Assert.True(game.WaitUntil(() => Count(game, alert) == 1, 10));
			// After a warning the next check is 300 s away, so no second warning appears in the
			// following 299 s.
			Assert.False(game.WaitUntil(() => Count(game, alert) > 1, 299));
			game.Run("net on", "wait 2"); // the check at 300 s finds the network
			// That check brought back the 10 s interval, so a new loss warns again within 10 s and
			// the count reaches 2.
			game.Run("net off");
			Assert.True(game.WaitUntil(() => Count(game, alert) == 2, 10));
		}

		[Fact]
		public void PauseStopsLocationAndCompassAndResumeRestartsThem()
		{
			using var game = NewPlayer();
			// A fix puts the location service into the Running state, so pause has something to
			// stop.
			game.Run("gps 41.8795 -87.6312");
			Assert.Equal(LocationServiceStatus.Running, Input.location.status);
			game.Run("pause");
			Assert.Equal(LocationServiceStatus.Stopped, Input.location.status);
			Assert.False(Input.compass.enabled);
			game.Run("resume");
			Assert.Equal(LocationServiceStatus.Running, Input.location.status);
			Assert.True(Input.compass.enabled);
		}
	}
}
