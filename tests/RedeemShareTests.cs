// Redeem, photo and sharing an item, points: a new player signs up by email, collects an item at its
// place (stubs/Server/data.json) and goes on from its display screen.
using System.IO;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Covers what follows the collection of an item: redeeming an offer with a shop PIN, the
	/// points screen, and taking a photo and sharing it to Facebook, Twitter or mail. Collect takes
	/// a new player from start to the display screen of the item at a given place, with the
	/// server's request log going into requests. Count counts lines of that log by route, so tests
	/// can check how many calls went out and with which status. TakePhoto and Item reach the photo
	/// screen and, by reflection, its current item, so tests can check the saved photo path and the
	/// shared flags.
	/// </summary>
	public class RedeemShareTests
	{
		const string Offer = "gps 41.8795 -87.6310", FunFact = "gps 41.8787 -87.6403"; // Adams Street Roasters (PIN 4821), Union Station Great Hall
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets a fresh log and counts
		/// never carry over.
		/// </summary>
		readonly StringWriter requests = new StringWriter();

		/// <summary>Signs up a new player by email, plays and collects the item at the place given.</summary>
		GameFixture Collect(string place)
		{
			var game = new GameFixture();
			game.Server.Log = TextWriter.Synchronized(requests);
			// The position is set before sign-up and play, so the item is already in range when
			// the game screen opens.
			game.Start().Run(place);
			// Skip passes the nickname screen that a new player gets on the first Play.
			game.SignUp().Run("tap Play", "tap Skip");
			// Waits until the collect label shows; the message is the failure text if the item
			// never comes in range.
			Assert.True(game.WaitUntil(() => game.Screen().Contains("(Label-TapCollect)")), "nothing to collect");
			game.Run("tap Collect");
			Assert.Same(SceneController.DisplayScreen, game.Current);
			return game;
		}

		/// <summary>From a fun fact's display screen: Share, take the photo and wait for the share UI.</summary>
		static PhotoScreenController TakePhoto(GameFixture game)
		{
			// The wait covers the delay before the share UI appears, which the photo test times at
			// about 2 s.
			game.Run("tap Share", "tap Take Photo", "wait 2");
			return SceneController.PhotoScreen;
		}

		/// <summary>The item on the photo screen.</summary>
		static STL250Item Item(PhotoScreenController photo)
		{
			// currentItem is private, so it is read by reflection.
			return (STL250Item)typeof(PhotoScreenController).GetField("currentItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(photo);
		}

		/// <summary>
		/// Splits the log into lines and counts those containing the route, so a route with its
		/// status, such as "/api/redeem -&gt; 200", counts only the successful calls.
		/// </summary>
		int Count(string route) { return requests.ToString().Split('\n').Count(l => l.Contains(route)); }

		[Fact]
		public void DisplayScreenNextReturnsToGame()
		{
			using var game = Collect(FunFact);
			game.Run("tap Next");
			Assert.Same(SceneController.GameScreen, game.Current);
		}

		[Fact]
		public void RedeemWithShopPinMovesItemToRedeemedList()
		{
			using var game = Collect(Offer);
			game.Run("tap Redeem");
			Assert.Same(SceneController.RedemptionScreen, game.Current);
			Assert.Contains("text: Adams Street Roasters | A free pastry with any coffee.", game.Screen());
			game.Run("type Pin 4821", "tap Redeem");
			// Exactly one successful redeem call; after it the item with ID 101 has left the vault
			// and the points screen shows 3.
			Assert.Equal(1, Count("/api/redeem -> 200"));
			Assert.Same(SceneController.PointsScreen, game.Current);
			Assert.Equal("3", SceneController.PointsScreen.itemPointsLabel.text);
			Assert.DoesNotContain(Vault.vaultItems, i => i.ID == "101");
			game.Run("tap Next");
			Assert.Same(SceneController.RedeemedScreen, game.Current);
			Assert.Contains("[Adams Street Roasters]", game.Screen());
		}

		[Fact]
		public void RedeemWithNoScreenSetGoesToTheRedeemedList()
		{
			using var game = Collect(Offer);
			game.Run("tap Redeem");
			// Clears the screen that redeeming should open; with null the flow falls back to the
			// redeemed list.
			SceneController.RedemptionScreen.SetOnRedeemedScreen(null);
			game.Run("type Pin 4821", "tap Redeem");
			Assert.Same(SceneController.RedeemedScreen, game.Current);
		}

		[Fact]
		public void WrongPinShowsErrorInPlaceOfItemText()
		{
			using var game = Collect(Offer);
			game.Run("tap Redeem", "type Pin 1234", "tap Redeem");
			Assert.Same(SceneController.RedemptionScreen, game.Current);
			// The error replaces the item's text on the same screen, and the item stays in the
			// vault.
			Assert.Equal("Error redeeming offer", SceneController.RedemptionScreen.itemTextLabel.text);
			Assert.Contains(Vault.vaultItems, i => i.ID == "101");
		}

		[Fact]
		public void PinOfAnotherLengthSendsNothing()
		{
			using var game = Collect(Offer);
			// A 3-digit PIN is refused before any request is sent.
			game.Run("tap Redeem", "type Pin 482", "tap Redeem");
			Assert.Equal(0, Count("/api/redeem"));
			Assert.Same(SceneController.RedemptionScreen, game.Current);
		}

		[Fact]
		public void PhotoIsSavedAndShareUIShowsTwoSecondsLater()
		{
			using var game = Collect(FunFact);
			game.Run("tap Share");
			Assert.Same(SceneController.PhotoScreen, game.Current);
			Assert.Contains("camera: preview on", game.Screen());
			// Taps and steps by hand to check both sides of the delay. At 1.8 s the photo file
			// already exists under the data path but the share UI is hidden; by 2.1 s it shows.
			game.Driver.Tap(game.Find("Take Photo"));
			game.Step(1.8f);
			PhotoScreenController photo = SceneController.PhotoScreen;
			Assert.True(File.Exists(Item(photo).CapturedPhotoPath));
			Assert.StartsWith(game.DataPath, Item(photo).CapturedPhotoPath);
			Assert.False(photo.shareUI.activeSelf);
			game.Step(0.3f);
			Assert.True(photo.shareUI.activeSelf);
			Assert.Contains("[Share] [Skip]", game.Screen());
		}

		[Fact]
		public void SelectingCommentClearsPlaceholder()
		{
			using var game = Collect(FunFact);
			TakePhoto(game);
			Assert.Contains("Comment \"Write a Comment...\"", game.Screen());
			// Selecting the field clears the placeholder text instead of leaving it to be typed
			// after.
			game.Run("tap Comment");
			Assert.Contains("Comment \"\"", game.Screen());
		}

		[Fact]
		public void ShareToFacebookSignsInAsksPermissionAndCountsOnce()
		{
			using var game = Collect(FunFact);
			PhotoScreenController photo = TakePhoto(game);
			// No Facebook session yet, so Share must sign in and get publish_actions before it
			// posts.
			Assert.False(FacebookCombo.isSessionValid());
			game.Run("type Comment Found it", "tap Share", "tap Facebook");
			// The posted image size must equal the saved file's length, so the photo itself is
			// what is sent.
			Assert.Contains("facebook post: Found it [image " + new FileInfo(Item(photo).CapturedPhotoPath).Length + " bytes]", game.Printed);
			Assert.Contains("alert: Facebook: Image posted succesfully", game.Printed);
			Assert.True(FacebookUtils.hasPermission("publish_actions"));
			Assert.True(Item(photo).CollectionSharedToFacebook);
			Assert.Equal(1, Count("/api/shared -> 200"));
			// After any share the Skip button reads Next.
			Assert.Equal("Next", photo.skipButtonLabel.text);
			game.Run("tap Share", "tap Facebook");
			Assert.Equal("alert: Facebook: You have already shared this item", game.Printed.Last());
			// The repeat share is refused before any request, so the server still saw only one
			// /api/shared.
			Assert.Equal(1, Count("/api/shared"));
		}

		[Fact]
		public void ShareToTwitterAuthorizesFirstThenSkipGivesThreePointsPerNetwork()
		{
			using var game = Collect(FunFact);
			PhotoScreenController photo = TakePhoto(game);
			Assert.False(TwitterUni.instance.IsBinded);
			game.Run("tap Share", "tap Twitter");
			Assert.True(TwitterUni.instance.IsBinded);
			Assert.Contains("tweet:  [image " + Item(photo).CapturedPhotoPath + "]", game.Printed);
			Assert.Contains("alert: Twitter: Successfully posted to Twitter", game.Printed);
			Assert.True(Item(photo).CollectionSharedToTwitter);
			Assert.Equal("Next", photo.skipButtonLabel.text);
			game.Run("tap Share", "tap Twitter");
			Assert.Equal("alert: Twitter: You have already shared this item", game.Printed.Last());
			game.Run("tap Share", "tap Facebook");
			// The Facebook share after Twitter is a second successful call, one for each network.
			Assert.Equal(2, Count("/api/shared -> 200"));
			game.Run("tap Skip");
			Assert.Same(SceneController.PointsScreen, game.Current);
			// Three points for each network: two networks shared gives 6.
			Assert.Equal("6", SceneController.PointsScreen.itemPointsLabel.text);
			game.Run("tap Play");
			Assert.Same(SceneController.GameScreen, game.Current);
		}

		[Fact]
		public void ShareByMailAttachesPhoto()
		{
			using var game = Collect(FunFact);
			PhotoScreenController photo = TakePhoto(game);
			game.Run("tap Share", "tap Mail");
			Assert.Contains("mail composer: to=Email subject=Leave It Better CC body= attachment=" + Item(photo).CapturedPhotoPath, game.Printed);
			// Mail opens the composer with the photo attached and leaves no popup on screen.
			Assert.DoesNotContain("popup:", game.Screen());
		}

		[Fact]
		public void SkipWithoutSharesReturnsToGame()
		{
			using var game = Collect(FunFact);
			TakePhoto(game);
			game.Run("tap Skip");
			Assert.Same(SceneController.GameScreen, game.Current);
		}

		[Fact]
		public void PointsScreenShareOfItemWithoutPhotoMailsLinkAndReturnsToMain()
		{
			using var game = Collect(Offer);
			game.Run("tap Redeem", "type Pin 4821", "tap Redeem", "tap Share", "tap Mail");
			// An offer has no photo, so its mail share sends the reward text instead of an
			// attachment and returns to the main screen.
			Assert.Contains(game.Printed, p => p.StartsWith("open: mailto:?subject=Leave%20It%20Better%20CC&body=I%20received%20a%20reward"));
			Assert.Same(SceneController.MainScreen, game.Current);
		}
	}
}
