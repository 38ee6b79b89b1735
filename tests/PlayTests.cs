// Play: the AR view around GPS fixes, its label, distance indicator and radar, collecting items,
// and the map mode, played as a new user: sign up, Play, Skip.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PlayTests
	{
		// Adams Street Roasters (vendor offer 101) is at 41.8795 -87.6310; these fixes are 17, 39.9, 50 and 150 m from it
		// (the distance indicator shows whole metres, cut off).
		const string At17m = "gps 41.8795 -87.6312", At40m = "gps 41.87986 -87.6310", At50m = "gps 41.87995 -87.6310", At150m = "gps 41.88085 -87.6310";
		// 11 m from Union Station Great Hall (offer 102, no vendor, a fun fact)
		const string AtUnionStation = "gps 41.8788 -87.6403";

		/// <summary>A new user signs up, gets the fix (if any) and taps Play: the nickname screen, before Skip.</summary>
		static GameFixture SignUpAndPlay(string fix)
		{
			var game = new GameFixture().Start().SignUp();
			if (fix != null) game.Run(fix);
			game.Run("tap Play");
			Assert.Same(SceneController.NicknameScreen, game.Current);
			return game;
		}

		/// <summary>Signed up, skipped the nickname and waited out the loading screen.</summary>
		static GameFixture PlayAt(string fix)
		{
			GameFixture game = SignUpAndPlay(fix);
			game.Run("tap Skip", "wait 4");
			Assert.Equal(GameState.AR, GameScreenController.state);
			return game;
		}

		/// <summary>Places with radar dots: an item in both the nearby and the missing list gets two dots on one place.</summary>
		static int RadarPlaces() { return SceneController.NavBar.radar.dotsParent.Cast<Transform>().Select(t => t.localPosition).Distinct().Count(); }
		static bool Has(List<STL250Item> items, string id) { return items.Any(i => i.ID == id); }

		[Fact]
		public void PlayShowsLoadingThenARWithNearbyItems()
		{
			using var game = SignUpAndPlay(At17m + " 5");
			game.Driver.Tap(game.Find("Skip"));
			Assert.True(game.WaitUntil(() => game.Current == SceneController.GameScreen));
			float shown = Time.time;
			string loading = game.Screen();
			Assert.Contains("Loading...", loading);
			Assert.DoesNotContain("camera: preview on", loading);

			Assert.True(game.WaitUntil(() => GameScreenController.state == GameState.AR));
			Assert.InRange(Time.time - shown, 3.9f, 4.2f);
			game.Step(0.5f);
			string ar = game.Screen();
			Assert.DoesNotContain("Loading...", ar);
			Assert.Contains("camera: preview on", ar);
			// the camera image comes turned by 90 degrees, so the preview swaps width and height
			float uiScale = UIRoot.list[0].transform.localScale.x;
			Vector3 preview = AR.arCamera.cameraPreviewObj.transform.localScale;
			Assert.Equal((-Screen.width * uiScale, -Screen.height * uiScale), (preview.x, preview.y));
			Assert.Contains("(Label-TapCollect) | 17", ar);
			Assert.Contains("ar item: Adams Street Roasters, 17 m", ar);
			Assert.Contains("[Collect]", ar);
			// within 1000 m: Adams (17 m), State Street Deli (396 m), Union Station (759 m); not Riverwalk (1039 m) nor Buckingham (1098 m)
			Assert.Equal(3, RadarPlaces());
		}

		[Fact]
		public void NearbyItemsWaitForAnAccurateFix()
		{
			using var game = PlayAt(At17m + " 20");
			string waiting = game.Screen();
			Assert.Contains("Waiting for an accurate GPS signal...", waiting);
			Assert.DoesNotContain("ar item:", waiting);
			Assert.Contains("radar: 0 dots", waiting);

			game.Run(At17m + " 5", "wait 5");
			string ar = game.Screen();
			Assert.DoesNotContain("Waiting for an accurate GPS signal...", ar);
			Assert.Contains("ar item: Adams Street Roasters, 17 m", ar);
		}

		[Fact]
		public void LabelAndDistanceIndicatorFollowTheNearestItem()
		{
			using var game = PlayAt(At50m + " 5");
			Assert.Contains("(Label-Nearby) | 50", game.Screen());
			game.Run("tap Collect"); // beyond the catch distance: nothing is collected
			Assert.Same(SceneController.GameScreen, game.Current);
			Assert.Empty(Vault.vaultItems);
			Assert.Empty(Vault.pending4ClaimItems);

			game.Run(At40m + " 5");
			Assert.Contains("(Label-Nearby) | 39", game.Screen());
			game.Run(At40m + " 10"); // 34 yards (31.1 m) plus the fix's accuracy
			Assert.Contains("(Label-TapCollect) | 39", game.Screen());
			game.Run(At17m + " 5");
			Assert.Contains("(Label-TapCollect) | 17", game.Screen());

			game.Run(At150m + " 5"); // beyond 101 yards (92.4 m) plus 5 m
			Assert.Contains("text: (Label-NothingFound)\n", game.Screen()); // and no distance
			Assert.False(SceneController.GameScreen.distanceIndicator.Shown);
		}

		[Fact]
		public void MovingMoreThan100mReloadsNearbyItems()
		{
			using var game = PlayAt(At17m + " 5");
			game.Run("wait 5");
			int requests = Host.StartedRequests;
			game.Run("gps 41.88022 -87.6312 5", "wait 6"); // 80 m from where the items were loaded
			Assert.Equal(requests, Host.StartedRequests);
			game.Run("gps 41.88112 -87.6312 5", "wait 6"); // 180 m
			Assert.Equal(requests + 1, Host.StartedRequests);
		}

		[Fact]
		public void CollectPutsTheItemIntoTheVault()
		{
			using var game = PlayAt(AtUnionStation + " 5");
			Assert.Contains("(Label-TapCollect) | 11", game.Screen());
			game.Run("tap Collect");

			Assert.Same(SceneController.DisplayScreen, game.Current);
			string display = game.Screen();
			Assert.Contains("Union Station Great Hall | The hall's skylight is over 100 feet above the floor.", display);
			Assert.Contains("| 5 | points", display);
			STL250Item collected = Assert.Single(Vault.vaultItems);
			Assert.Equal("102", collected.ID);
			Assert.NotNull(collected.ClaimedID); // the server's claim id
			Assert.Empty(Vault.pending4ClaimItems);
			Assert.False(Has(Vault.nearbyItems, "102"));
			Assert.False(Has(Vault.missingItems, "102"));
			Assert.True(SceneController.MissingScreen.forceUpdateWhenShown);
			Assert.True(SceneController.VaultScreen.forceUpdateWhenShown);
		}

		[Fact]
		public void CollectingOnAnInaccurateFixLeavesNoARItemOnTheCollectedItem()
		{
			using var game = PlayAt(At17m + " 5");
			game.Run(At17m + " 20", "tap Collect", "tap Next");
			Assert.DoesNotContain("ar item: Adams Street Roasters", game.Screen());
		}

		[Fact]
		public void AnItemOfNoVendorAfterAVendorsShowsThePrefabIcon()
		{
			using var game = PlayAt(At17m + " 5");
			ARItem arItem = Object.FindObjectOfType<ARItem>();
			Assert.Equal("3d-trash-bottle", arItem.iconObj.material.mainTexture.name);
			game.Run(AtUnionStation + " 5", "wait 6");
			Assert.Contains("ar item: Union Station Great Hall", game.Screen());
			Assert.Same(arItem, Object.FindObjectOfType<ARItem>());
			Assert.Same(AR.ARItemPrefab.GetComponent<ARItem>().iconObj.material.mainTexture, arItem.iconObj.material.mainTexture);
		}

		[Fact]
		public void ItemImageThatFailsToLoadLeavesTheIcon()
		{
			using var game = PlayAt(At17m + " 5");
			string display = game.Run("net off", "tap Collect", "wait 1", "screen");
			Assert.Contains("Adams Street Roasters | A free pastry with any coffee.", display);
			Assert.DoesNotContain("(image", display);
			Assert.True(SceneController.DisplayScreen.itemIcon.gameObject.activeSelf);
		}

		[Fact]
		public void CollectedItemDoesNotComeBackInAR()
		{
			using var game = PlayAt(At17m + " 5");
			game.Run("tap Collect");
			Assert.Contains("Adams Street Roasters | A free pastry with any coffee.", game.Screen());
			Assert.Contains("| 3 | points", game.Screen()); // a vendor's item

			game.Run("tap Next", "wait 5");
			string ar = game.Screen();
			Assert.Equal(GameState.AR, GameScreenController.state);
			Assert.DoesNotContain("Adams Street Roasters", ar);
			Assert.Contains("(Label-NothingFound)", ar);
			Assert.Contains("ar item: State Street Deli, 396 m", ar);
			Assert.False(Has(AR.itemObjects, "101"));
		}

		[Fact]
		public void ViewMapShowsMarkersAndZoomsWithinLimits()
		{
			using var game = PlayAt(At17m + " 5");
			game.Run("tap Collect", "tap Next", "wait 5");
			game.Run("tap View Map");
			Assert.Equal(GameState.Map, GameScreenController.state);
			string map = game.Screen();
			Assert.Contains("map: zoom 17, 8 markers, 1 ghost", map); // 7 missing items, 1 in the vault
			Assert.Contains("buttons: [+] [-]", map);
			Assert.DoesNotContain("camera: preview on", map);

			MapNav mapNav = SceneController.GameScreen.mapContainer;
			mapNav.minZoom = 16;
			mapNav.maxZoom = 18;
			game.Run("tap +", "tap +");
			Assert.Equal(18, mapNav.zoom);
			game.Run("tap -", "tap -", "tap -");
			Assert.Equal(16, mapNav.zoom);

			SceneController.TabBar.splitButtonPrefab.layer = 9; // marks the buttons made from it
			game.Run("tap Play");
			Assert.Equal(9, game.Find("Missing").layer);
			Assert.Equal(GameState.AR, GameScreenController.state);
			string ar = game.Screen();
			Assert.Contains("camera: preview on", ar);
			Assert.Contains("(Label-NothingFound)", ar);
			Assert.DoesNotContain("map: zoom", ar);
		}

		[Fact]
		public void PlayTabRestartsGPSThatTimedOut()
		{
			using var game = SignUpAndPlay(null);
			game.Run("tap Skip", "wait 20"); // no fix for 20 s after the start: GPS gives up
			game.Run(At17m + " 5", "wait 5");
			Assert.False(_GPSController.isGPSRunning);
			Assert.Contains("Waiting for an accurate GPS signal...", game.Screen());

			game.Run("tap View Map", "tap Play", "wait 5");
			Assert.True(_GPSController.isGPSRunning);
			string ar = game.Screen();
			Assert.DoesNotContain("Waiting for an accurate GPS signal...", ar);
			Assert.Contains("ar item: Adams Street Roasters, 17 m", ar);
		}
	}
}
