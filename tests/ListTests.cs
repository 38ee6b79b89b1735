// Lists: vault, missing with walking directions, redeemed, leaderboard, events and their
// images; the server calls no screen makes yet (events feed, points, item details).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Drives the whole game through GameFixture: each test signs a player in at a fixed GPS fix,
	/// runs text commands that tap, type and wait, and then checks the screen dump, scene
	/// controller fields or static Vault state. Tests that call RequestHelper directly poll with
	/// WaitUntil, since their callbacks arrive later. Tests that change process-wide state, such as
	/// the culture, the log callback or a data file, restore it in finally so later tests are not
	/// affected.
	/// </summary>
	public class ListTests
	{
		/// <summary>A new player signed up at Adams Street Roasters, on the main screen.</summary>
		static GameFixture SignedIn()
		{
			var game = new GameFixture().Start();
			game.Run("gps 41.8795 -87.6311");
			return game.SignUp();
		}

		/// <summary>That player, who collected these offers (claimed through the game's RequestClaim) before the game restarted.</summary>
		static GameFixture Collected(params string[] ids)
		{
			// Each claim's callback adds its error, null on success, to errors. Waiting for one
			// entry per id and then asserting that all are null shows that every claim finished
			// and succeeded before the restart.
			var game = SignedIn();
			var errors = new List<string>();
			foreach (string id in ids) RequestHelper.RequestClaim((e, i) => errors.Add(e), new STL250Item { ID = id });
			Assert.True(game.WaitUntil(() => errors.Count == ids.Length));
			Assert.All(errors, Assert.Null);
			game.Restart().Run("gps 41.8795 -87.6311");
			Assert.Same(SceneController.MainScreen, game.Current);
			return game;
		}

		/// <summary>Runs the commands and tells whether the vault was loaded from the server meanwhile.</summary>
		static bool VaultLoaded(GameFixture game, params string[] commands)
		{
			var log = new StringWriter();
			game.Server.Log = TextWriter.Synchronized(log);
			game.Run(commands);
			game.Server.Log = null;
			return log.ToString().Contains("/api/offers?state=captured");
		}

		/// <summary>
		/// Returns the cell's controller so that a test can keep the reference and check isExpanded
		/// across later taps.
		/// </summary>
		static TableItemController Cell(string title)
		{
			return Player.Driver.Find(title).GetComponent<TableItemController>();
		}

		[Fact]
		public void VaultListsCollectedItemsWithLocationAndTextAndFunFactHasNoRedeem()
		{
			using var game = Collected("101", "102");
			string screen = game.Run("tap Vault", "screen");
			Assert.Contains("Adams Street Roasters / 210 W Adams St, Chicago, IL | A free pastry with any coffee.", screen);
			Assert.Contains("Union Station Great Hall / 225 S Canal St, Chicago, IL | The hall's skylight", screen);
			Assert.Contains("buttons: [Adams Street Roasters] [Redeem] [Share] [Union Station Great Hall] [Share #2]", screen);
		}

		[Fact]
		public void TappingVaultItemExpandsItAndCollapsesThePreviousOne()
		{
			using var game = Collected("101", "105");
			game.Run("tap Vault", "tap Adams Street Roasters");
			TableItemController first = Cell("Adams Street Roasters"), second = Cell("State Street Deli");
			Assert.True(first.isExpanded);
			game.Run("tap State Street Deli");
			Assert.False(first.isExpanded);
			Assert.True(second.isExpanded);
			game.Run("tap State Street Deli");
			Assert.False(second.isExpanded);
			// a reload collapses the open cell, and the next tap opens only the one tapped
			game.Run("tap Adams Street Roasters", "tap Missing", "tap Vault", "tap State Street Deli");
			Assert.False(first.isExpanded);
			Assert.True(second.isExpanded);
		}

		[Fact]
		public void VaultShareSharesTheItemWithItsMessage()
		{
			using var game = Collected("101");
			Assert.Contains("popup: [PopupBackground] [Facebook] [Twitter] [Mail]", game.Run("tap Vault", "tap Share", "screen"));
			game.Run("tap Twitter");
			Assert.Contains("tweet: I left it better than I found it!", game.Printed);
		}

		[Fact]
		public void VaultRedeemOpensRedemptionThenRedeemedListsItAndVaultReloads()
		{
			using var game = Collected("101");
			game.Run("tap Vault", "tap Redeem");
			Assert.Same(SceneController.RedemptionScreen, game.Current);
			Assert.Contains("text: Adams Street Roasters | A free pastry", game.Screen());
			game.Run("type Pin 4821", "tap Redeem", "tap Next");
			Assert.Contains("text: Redeemed | Adams Street Roasters / 210 W Adams St", game.Screen());
			Assert.True(VaultLoaded(game, "tap Vault"));
			Assert.Contains("Your Vault is currently empty", game.Screen());
		}

		[Fact]
		public void EmptyVaultAndRedeemedShowTheirMessages()
		{
			// A fresh signup has claimed nothing, so both list screens show only their empty-state
			// text.
			using var game = SignedIn();
			Assert.Contains("text: Vault | Your Vault is currently empty,  /  Go collect Water Bottles", game.Run("tap Vault", "screen"));
			Assert.Contains("Currently, you have collected none.", game.Run("tap Redeemed", "screen"));
		}

		[Fact]
		public void MissingItemOpensMapWithWalkingDirectionsFromTheFix()
		{
			using var game = Collected("101");
			string missing = game.Run("tap Vault", "tap Missing", "screen");
			Assert.Contains("State Street Deli", missing);
			Assert.DoesNotContain("Adams Street Roasters", missing);
			string map = game.Run("tap State Street Deli", "screen");
			Assert.Contains("screen: mapScreen", map);
			Assert.Contains("text: 1 | Head north | 2 | Turn right and walk east to the destination | (image 512x512)", map);
			GoogleMap staticMap = SceneController.MapScreen.mapTexture;
			GoogleMapLocation me = staticMap.markers[0].locations[0], item = staticMap.markers[1].locations[0];
			Assert.Equal((41.8795f, -87.6311f, 41.882f, -87.6278f), (me.latitude, me.longitude, item.latitude, item.longitude));
			// a route under 100 km draws every step's end: start + 2 steps
			Assert.Equal(3, staticMap.paths[0].locations.Length);
			// The last path point is the item itself, so the drawn route ends at the destination.
			Assert.Equal(item.latitude, staticMap.paths[0].locations[2].latitude);
		}

		[Fact]
		public void PlacesAreSentWithADecimalPointWhereTheLocaleWritesAComma()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// de-DE writes 41,8795, so this checks that the game formats the coordinates it sends
			// with a point whatever the current culture is.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			// 50 offers in Milwaukee come first on the server, which sends the 50 missing ones nearest the fix
			JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data.json")));
			JsonArray offers = data["offers"].AsArray();
			// Each copy is inserted at index 0, so all 50 far offers end up ahead of every
			// original one.
			for (int id = 1000; id < 1050; id++) {
				JsonNode far = offers[0].DeepClone();
				far["id"] = id;
				far["latitude"] = 43.04;
				offers.Insert(0, far);
			}
			// GameFixture loads the edited data from this temp file, and finally deletes it and
			// restores the culture even when an assertion fails.
			string dataFile = Path.GetTempFileName();
			File.WriteAllText(dataFile, data.ToJsonString());
			try {
				using var game = new GameFixture(dataFile).Start();
				game.Run("gps 41.8795 -87.6311");
				game.SignUp();
				Assert.Contains(Vault.nearbyItems, i => i.ID == "101");
				Assert.Contains("State Street Deli", game.Run("tap Vault", "tap Missing", "screen"));
				// A route must come back for Riverwalk Kayaks too, so the directions request is
				// also checked under the comma locale.
				string map = game.Run("tap Riverwalk Kayaks", "screen");
				Assert.Contains("text: 1 | Head", map);
				Assert.DoesNotContain("No walking route found", map);
			} finally {
				CultureInfo.CurrentCulture = culture;
				File.Delete(dataFile);
			}
		}

		[Fact]
		public void MapShowsPlaceholderWhenNoRouteComesBack()
		{
			using var game = SignedIn();
			// Turning the network off after the list is shown makes the directions request fail.
			// The map then shows its placeholder and hides the static map's object instead of
			// drawing an image.
			game.Run("tap Vault", "tap Missing", "net off", "tap State Street Deli");
			string map = game.Screen();
			Assert.Contains("No walking route found to this item.", map);
			Assert.DoesNotContain("(image", map);
			Assert.False(SceneController.MapScreen.mapTexture.gameObject.activeSelf);
		}

		[Fact]
		public void MapKeepsItsStaticMapOnEveryVisit()
		{
			// The same item is opened three times with Back in between. Each visit must show the
			// same steps and image with the static map at local position zero, and no exception
			// may be logged at any point.
			var exceptions = new List<string>();
			// Only Exception-type messages are kept; warnings and errors are ignored.
			Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text); };
			Application.logMessageReceived += onLog;
			try {
				using var game = SignedIn();
				game.Run("tap Vault", "tap Missing");
				for (int visit = 1; visit <= 3; visit++) {
					string map = game.Run("tap State Street Deli", "screen");
					Assert.Contains("1 | Head north | 2 | Turn right and walk east to the destination | (image 512x512)", map);
					Assert.Equal(Vector3.zero, SceneController.MapScreen.mapTexture.transform.localPosition);
					game.Run("tap Back");
				}
				Assert.Empty(exceptions);
			} finally {
				// Unhooking in finally keeps this handler from seeing other tests' log messages.
				Application.logMessageReceived -= onLog;
			}
		}

		[Fact]
		public void LeaderboardShowsPlayersAndOwnNicknameAndAScoreEarnedInTheSameRun()
		{
			// Creating the nickname puts the player fourth with 0 points. One play that collects
			// something then shows 3 points on a reopened leaderboard in the same run, both in the
			// list and in the board's own name and points labels.
			using var game = SignedIn();
			game.Run("tap Leaderboard", "type Nickname Litterbug", "tap Create", "tap Next");
			Assert.Contains("4. | Litterbug | 0", game.Screen());
			game.Run("tap Play", "wait 5", "tap Collect", "tap Next", "tap Back", "tap Leaderboard");
			Assert.Contains("text: Leaderboard | 1. | Maria | 120 | 2. | TomW | 85 | 3. | li@example.com | 40 | 4. | Litterbug | 3", game.Screen());
			var board = (LeaderboardScreenController)SceneController.LeaderboardScreen;
			Assert.Equal(("Litterbug", "3"), (board.myNameLabel.text, board.myPointsLabel.text));
		}

		[Fact]
		public void EventsShowDateAndPlaceExpandAndLoadTheirImages()
		{
			// Each event line joins its name, date and time with place, and text, plus a 64x64
			// image once that image has loaded. Lakefront Run's icon is checked as inactive before
			// its tap, and the screen loads the three events with ids 1, 2 and 3 in that order.
			using var game = SignedIn();
			string screen = game.Run("tap Events", "screen");
			Assert.Contains("Winter Lights Walk | 2026-12-19 17:00, Millennium Park | An evening walk past the lit-up Loop. | (image 64x64)", screen);
			Assert.Contains("Lakefront Run | 2027-02-06 08:00, Grant Park", screen);
			TableItemController cell = Cell("Lakefront Run");
			Assert.False(cell.icon.gameObject.activeSelf);
			game.Run("tap Lakefront Run");
			Assert.True(cell.isExpanded);
			Assert.Equal(new[] { "1", "2", "3" }, Vault.events.Select(e => e.ID));
		}

		[Fact]
		public void EventsFeedIsReadIntoVaultEvents()
		{
			using var game = SignedIn();
			// The feed is written into the data folder and read with RequestEventsRSS; a single
			// 0.1 s step is enough for its callback to run.
			string feed = Path.Combine(game.DataPath, "feed.xml");
			File.WriteAllText(feed, @"<?xml version=""1.0""?><feed xmlns=""http://www.w3.org/2005/Atom""><title>News</title><link>https://events.example/</link><updated>2026-12-01</updated>
<entry><title>Beach Clean-up</title><link>https://events.example/beach</link><category>cleanup</category>
<content>&lt;img src=""https://events.example/beach.png"" /&gt;Bring gloves.&lt;br /&gt;Meet at &amp;quot;the pier&amp;quot;.</content></entry>
<entry><title>Park Walk</title><link>https://events.example/park</link></entry></feed>");
			// Starts as a non-null marker, so Assert.Null proves the callback ran and reported
			// success.
			string error = "none yet";
			RequestHelper.RequestEventsRSS(feed, e => error = e, 10);
			game.Step(0.1f);
			Assert.Null(error);
			Assert.Equal(2, Vault.events.Count);
			STL250Event ev = Vault.events[0], bare = Vault.events[1];
			Assert.Equal(("Beach Clean-up", "https://events.example/beach", "cleanup", "https://events.example/beach.png"), (ev.Name, ev.OpenURL, ev.Category, ev.IconURL));
			// The entry's escaped HTML becomes plain text: the img src goes to IconURL, each br
			// becomes a newline, the encoded quotes are decoded, and the text ends with a newline.
			Assert.Equal("Bring gloves.\nMeet at \"the pier\".\n", ev.Text);
			// an entry with no category or content is read all the same
			Assert.Equal(("Park Walk", (string)null), (bare.Name, bare.Category));
		}

		[Fact]
		public void AddPointsRaisesTheScoreOnTheServer()
		{
			// Adds 7 points for a fresh player and only then reloads the leaderboard with its
			// second argument true. Expecting a score of exactly 7 shows that the score started at
			// 0 and that the add reached the server before the reload.
			using var game = SignedIn();
			string error = "none yet";
			RequestHelper.RequestAddPoints(e => error = e, 7);
			Assert.True(game.WaitUntil(() => error != "none yet"));
			Assert.Null(error);
			error = "none yet";
			Vault.LoadLeaderboard(e => error = e, true);
			Assert.True(game.WaitUntil(() => error != "none yet"));
			Assert.Equal(7, Vault.myRank["score"]);
		}

		[Fact]
		public void ItemDetailsReturnTheOfferOrAnError()
		{
			// Both requests run at once and each answer is stored under its id, so WaitUntil waits
			// for both. 103 comes back as an Offer with its title and text, while the unknown 999
			// gives a null item and an error naming the id.
			using var game = SignedIn();
			var answers = new Dictionary<string, (string, STL250Item)>();
			RequestHelper.RequestItemDetails("103", (e, i) => answers["103"] = (e, i));
			RequestHelper.RequestItemDetails("999", (e, i) => answers["999"] = (e, i));
			Assert.True(game.WaitUntil(() => answers.Count == 2));
			STL250Item item = answers["103"].Item2;
			Assert.Equal(("103", "Riverwalk Kayaks", "10% off a one-hour kayak rental.", ItemOfferType.Offer), (item.ID, item.Title, item.Text, item.OfferType));
			Assert.Equal(("Can't load item 999", (STL250Item)null), answers["999"]);
		}
	}
}
