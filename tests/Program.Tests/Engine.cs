using System;
using System.IO;
using System.Reflection;
using drataVio;
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// Every test shares the engine's and the models' static state, so all run in this one
	/// collection, one after the other, with the server stand-in started once before the first.
	/// </summary>
	[CollectionDefinition("Engine")]
	public class EngineCollection : ICollectionFixture<ServerFixture>
	{
	}

	/// <summary>
	/// Starts the server stand-in on 127.0.0.1 (a free port) and points App.BASE_URL and Payment's
	/// endpoint at it before App is touched; the data folder is a fresh temp folder.
	/// </summary>
	public sealed class ServerFixture : IDisposable
	{
		readonly string _dataPath = Path.Combine(Path.GetTempPath(), "ProgramTests-" + Guid.NewGuid().ToString("N"));

		public ServerFixture()
		{
			string url = "http://127.0.0.1:" + GameServer.Server.Start(0) + "/";
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
			Environment.SetEnvironmentVariable("PAYMENT_URL", url);
			Application.persistentDataPath = _dataPath;
		}

		public void Dispose()
		{
			GameServer.Server.Stop();
			if (Directory.Exists(_dataPath))
				Directory.Delete(_dataPath, true);
		}
	}

	/// <summary>The scenes as Unity holds them, built for tests.</summary>
	public static class Scenes
	{
		/// <summary>
		/// A fresh engine that loads "LoadingScreen" (App with its ErrorController and
		/// FacebookController, the LoadingScreenController beside it) and runs frames until App is
		/// connected (InitApp done, models loaded) and the loading screen has moved on to "Game",
		/// which builds what the test gives (nothing by default).
		/// </summary>
		public static App StartApp(Action buildGame = null)
		{
			EngineLoop.Reset();
			// App.Awake's Payment.Init and Chat.Init run once per process in Unity; a new App
			// after Reset needs them undone.
			typeof(ChangeEventSource<Payment>).GetProperty("instance").SetValue(null, null);
			typeof(App).Assembly.GetType("drataVio.models.chat.Chat").GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			EngineLoop.RegisterScene("LoadingScreen", BuildLoadingScreen);
			EngineLoop.RegisterScene("Game", buildGame ?? (() => { }));
			SceneManager.LoadScene("LoadingScreen");
			Assert.True(EngineLoop.RunUntil(() => SocketConnection.IsConnected() && SceneManager.GetActiveScene().name == "Game", 10));
			return App.instance;
		}

		/// <summary>An inactive child object.</summary>
		public static GameObject Child(GameObject parent, string name, string tag = "Untagged")
		{
			var child = new GameObject(name) { tag = tag };
			child.SetActive(false);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		static void BuildLoadingScreen()
		{
			var app = new GameObject("App");
			app.SetActive(false);
			var errors = app.AddComponent<ErrorController>();
			errors.networkNotReachable = Child(app, "networkNotReachable");
			errors.internalJson = Child(app, "internalJson");

			var loading = new GameObject("LoadingScreen");
			loading.SetActive(false);
			var screen = loading.AddComponent<LoadingScreenController>();
			screen.errorController = errors;
			screen.slider = loading.AddComponent<Slider>();
			screen.txtProgress = loading.AddComponent<Text>();
			screen.lowMemoryWarning = Child(loading, "lowMemoryWarning");

			var main = app.AddComponent<App>();
			main.loadingScreenController = screen;
			main.errorController = errors;
			main.facebook = app.AddComponent<FacebookController>();
			loading.SetActive(true);
			app.SetActive(true);
		}
	}
}
