using System;
using System.IO;
using System.Linq;
using System.Reflection;
using drataVio;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using scene;
using scene.ui;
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
		/// A fresh engine that loads the host's "LoadingScreen" (App with its ErrorController and
		/// FacebookController, the LoadingScreenController beside it) and runs frames until App is
		/// connected (InitApp done, models loaded) and the loading screen has moved on to "Game",
		/// which builds what the test gives (nothing by default); or until the start the test gives (a blocked player's never connects).
		/// </summary>
		public static App StartApp(Action buildGame = null, Func<bool> started = null)
		{
			EndConnection();
			EngineLoop.Reset();
			ResetStatics();
			EngineLoop.RegisterScene("LoadingScreen", Host.Scenes.BuildLoadingScreen);
			EngineLoop.RegisterScene("Game", buildGame ?? (() => { }));
			SceneManager.LoadScene("LoadingScreen");
			Assert.True(EngineLoop.RunUntil(started ?? (() => SocketConnection.IsConnected() && SceneManager.GetActiveScene().name == "Game"), 10));
			return App.instance;
		}

		/// <summary>
		/// Closes the last test's connection and forgets its requests, so that no reply still on its
		/// way (nor its timeout) reaches the next test's app; the engine's reset drops what was posted.
		/// </summary>
		static void EndConnection()
		{
			const BindingFlags STATIC = BindingFlags.NonPublic | BindingFlags.Static;
			typeof(SocketConnection).GetMethod("Close", STATIC).Invoke(null, null);
			((System.Collections.IDictionary)typeof(SocketConnection).GetField("_pending", STATIC).GetValue(null)).Clear();
		}

		/// <summary>
		/// Gives what a new process starts with to the static state that outlives EngineLoop.Reset:
		/// App.Awake's once-only Payment.Init and Chat.Init, UiController's initialized flag, the models
		/// (a model of a newer version would keep the server's from loading), NextModelManager, the
		/// timers, and the static handlers (server events, Models' listeners) left by objects of
		/// destroyed scenes. The model change events keep the handlers of live objects: Settings subscribe
		/// there once for the life of the app.
		/// </summary>
		public static void ResetStatics()
		{
			const BindingFlags STATIC = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
			var program = typeof(App).Assembly;
			program.GetType("drataVio.models.chat.Chat").GetField("_instance", STATIC).SetValue(null, null);
			typeof(UiController).GetField("_isInitialized", STATIC).SetValue(null, false);
			foreach (var model in program.GetTypes().Where(t => t.BaseType is { IsGenericType: true } && t.BaseType.GetGenericTypeDefinition() == typeof(ChangeEventSource<>)))
			{
				model.BaseType.GetProperty("instance").SetValue(null, null);
				var changed = model.BaseType.GetField("_changed", STATIC);
				var live = ((Delegate)changed.GetValue(null))?.GetInvocationList().Where(h => !OfDestroyed(h.Target)).ToArray();
				changed.SetValue(null, live == null ? null : Delegate.Combine(live));
			}
			var mappings = typeof(Models).GetField("_changeHandlers", STATIC).GetValue(null);
			mappings.GetType().GetMethod("Clear").Invoke(mappings, null);
			typeof(drataVio.models.manager.NextModelManager).GetField("_instance", STATIC).SetValue(null, null);
			foreach (var timers in typeof(TimerController).GetFields(STATIC).Where(f => f.Name.EndsWith("imers")))
				((System.Collections.IList)timers.GetValue(null)).Clear();
			foreach (var type in program.GetTypes().Where(t => !t.ContainsGenericParameters))
				foreach (var handlers in type.GetFields(STATIC).Where(f => !f.IsInitOnly && typeof(Delegate).IsAssignableFrom(f.FieldType)))
					handlers.SetValue(null, null);
		}

		/// <summary>A tap on the button as the host's tap makes it: only while it is shown and interactable.</summary>
		public static void Press(Button button)
		{
			Assert.True(button.gameObject.activeInHierarchy && button.interactable, button.name + " can't be tapped");
			button.onClick.Invoke();
		}

		/// <summary>A tap on an object of the view as the host's tap makes it: the mouse pressed and released at its point on the screen, read by the next frames.</summary>
		public static void Tap(Component target)
		{
			var collider = target.GetComponent<Collider>();
			Input.Tap(Camera.main.WorldToScreenPoint(collider ? collider.bounds.center : target.transform.position));
			EngineLoop.RunFrames(3);
		}

		/// <summary>A handler of a destroyed object, or of a closure over one.</summary>
		static bool OfDestroyed(object target)
		{
			if (target is UnityEngine.Object o)
				return !o;
			return target != null && target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Any(f => f.GetValue(target) is UnityEngine.Object captured && !captured);
		}
	}
}
