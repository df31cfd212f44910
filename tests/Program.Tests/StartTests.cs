/*
 * Starts the app from the LoadingScreen scene on a reset engine, and checks that it reaches the
 * Game scene with the Server's user loaded, an initApp request sent, and the name-or-login prompt
 * open.
 */
using drataVio.models;
using GameServer;
using scene.ui;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
	[Collection("Engine")]
	public class StartTests
	{
		[Fact]
		public void TheStartLoadsTheGameWithTheServersPlayerAndOpensTheNamePrompt()
		{
			EngineLoop.Reset();
			Scenes.ResetStatics();
			Host.Scenes.Register();
			SceneManager.LoadScene("LoadingScreen");

			Assert.True(EngineLoop.RunUntil(() => UiController.overlay && UiController.overlay.fullscreenWindow.activeTag == "nameOrLogin", 15));
			Assert.Equal("Game", SceneManager.GetActiveScene().name);
			Assert.Equal((int)Server.Model("user")["userID"], Models.user.userID);
			Assert.Contains(Server.Requests(), r => r.action == "initApp");
		}
	}
}
