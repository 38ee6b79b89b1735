// The start: the scene comes up with the login screen, or the main screen for a remembered login.
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void NobodySignedInShowsLoginScreen()
		{
			using var game = new GameFixture();
			game.Start();
			Assert.Same(SceneController.LoginScreen, game.Current);
			string screen = game.Screen();
			Assert.Contains("screen: loginScreen", screen);
			Assert.Contains("[Sign Up]", screen);
			Assert.Contains("[Sign in with Facebook]", screen);
		}

		[Fact]
		public void LoginMethodWithoutTokenShowsLoginScreen()
		{
			using var game = new GameFixture();
			PlayerPrefs.SetInt("LoginMethod", (int)LoginProvider.facebook);
			game.Start();
			Assert.Same(SceneController.LoginScreen, game.Current);
		}
	}
}
