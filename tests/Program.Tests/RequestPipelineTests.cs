/*
 * Drives the client's request pipeline end to end. Each test starts the app, sets off requests or
 * model changes, then pumps engine frames with EngineLoop.RunUntil until a condition holds or its
 * limit runs out. Server.Requests() is a growing log of everything the client sent, so tests take
 * the newest entry or skip past a count taken earlier. Listeners added to static event sources are
 * removed in finally blocks, and server values changed with Server.Set are put back there, because
 * every test in the "Engine" collection shares one engine and one server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.core.serverEvent;
using drataVio.models;
using GameServer;
using prefabs;
using scene.ui;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// xUnit runs the tests of one collection one after another, so no other test touches the
	/// shared engine state while one of these runs.
	/// </summary>
	[Collection("Engine")]
	public class RequestPipelineTests
	{
		[Fact]
		public void StartingSendsInitAppWithTheSocketIdKeepsTheTokenAndFetchesThePaymentOffer()
		{
			var app = Scenes.StartApp();

			// Last, because earlier tests may also have started the app and the log keeps their
			// initApp requests; the newest one belongs to this start.
			var initApp = Server.Requests().Last(r => r.action == "initApp");
			Assert.False(string.IsNullOrEmpty(initApp.fields["socketID"]));
			Assert.False(string.IsNullOrEmpty(app.deviceIdentifier.GetToken()));
			Assert.Equal(1001, Models.user.userID);
			Assert.Equal(213, Models.con.game.gameID);
			// The offer is fetched after start, so frames are pumped until it arrives.
			Assert.True(EngineLoop.RunUntil(() => Models.payment.HasActiveOffer(), 10));
			Assert.Equal(7, Models.payment.offer.offerID);

			// An offer whose end has passed already is fetched again after the refresh time, not at once.
			var dtEnd = Server.Set("payment", "dtEnd", "2020-01-01T00:00:00Z");
			int fetched = 0;
			EventHandler<ChangedArgs<Payment>> onPayment = (sender, e) => fetched++;
			ChangeEventSource<Payment>.Changed += onPayment;
			try
			{
				Payment.Refresh();
				// Two changes are expected: one from this Refresh and one from the later refetch.
				// The next check then proves that no third fetch follows at once, so an ended
				// offer does not cause a refetch loop.
				Assert.True(EngineLoop.RunUntil(() => fetched == 2, 10));
				Assert.False(EngineLoop.RunUntil(() => fetched > 2, 1));
			}
			finally
			{
				ChangeEventSource<Payment>.Changed -= onPayment;
				Server.Set("payment", "dtEnd", dtEnd);
			}
		}

		[Fact]
		public void ARequestUpdatesTheModelsFiresTheirEventsAndTheServerEventsAndCallsItsSuccess()
		{
			Scenes.StartApp();
			var changed = new List<User>();
			EventHandler<ChangedArgs<User>> onUser = (sender, e) => changed.Add(e.Now);
			ClearMapEvent cleared = null;
			ClearMapEvent.OnClearMapEventDelegate onCleared = e => cleared = e;
			DefaultResult success = null;
			int successThread = 0;
			ChangeEventSource<User>.Changed += onUser;
			ClearMapEvent.On += onCleared;
			try
			{
				changed.Clear();
				// The queued event goes out with the next reply, so ModifyUser's reply carries it
				// together with the changed user model.
				Server.AddEvent("{\"$type\":\"clearMapEvent\",\"townMapStats\":{\"killed\":7}}");
				new ModifyUser("name", "Bob").Run(result => {
					success = result;
					successThread = Environment.CurrentManagedThreadId;
				});
				Assert.True(EngineLoop.RunUntil(() => success != null, 10));

				// The success callback runs on the test's own thread, not on the thread that
				// received the reply.
				Assert.Equal(Environment.CurrentManagedThreadId, successThread);
				Assert.Equal("Bob", Models.user.name);
				Assert.Equal((string)Server.Model("user")["name"], Models.user.name);
				// Exactly one User change fires, and it carries the model that is now stored.
				Assert.Equal(new[] { Models.user }, changed);
				Assert.Equal(7, cleared.townMapStats.killed);
				// The reply's time string and its server tick count describe the same instant.
				Assert.Equal(JsonExtension.FromTimeString(success.time).Ticks, success.server);
			}
			finally
			{
				ChangeEventSource<User>.Changed -= onUser;
				ClearMapEvent.On -= onCleared;
			}
		}

		/// <summary>The host's Game scene's fullscreen window of the tag.</summary>
		static GameObject Fullscreen(string tag)
		{
			// Single throws unless exactly one child of the fullscreen window carries the tag.
			return UiController.overlay.fullscreenWindow.transform.Cast<Transform>().Single(t => t.CompareTag(tag)).gameObject;
		}

		[Fact]
		public void ErrorCodesShowTheBlockedUpdateAndJsonErrorScreens()
		{
			var app = Scenes.StartApp(Host.Scenes.BuildGame);
			// The game's own requests at its start (the name prompt's check) are done before the failing ones.
			for (int count = -1; count != Server.Requests().Count; EngineLoop.RunUntil(() => false, 1))
				count = Server.Requests().Count;
			// Each key is the error code the server fails the next request with, paired with the
			// screen that code must bring up.
			var screens = new Dictionary<int, GameObject> { { 4, Fullscreen("userBlocked") }, { 5, Fullscreen("updateWarning") }, { 1, app.errorController.internalJson } };
			bool ended = false, succeeded = false;
			// OnEndRequest fires when a request finishes, failed or not, so the loop can wait for
			// each failure to be handled.
			App.EndRequestDelegate onEnd = () => ended = true;
			App.OnEndRequest += onEnd;
			try
			{
				foreach (var screen in screens)
				{
					ended = false;
					Server.FailNext(screen.Key);
					new Refresh().Run(result => succeeded = true);
					Assert.True(EngineLoop.RunUntil(() => ended, 10));
					// The code is passed as the message so a failure shows which code brought up
					// no screen.
					Assert.True(screen.Value.activeSelf, "code " + screen.Key);
				}
				// None of the failing requests called its success callback.
				Assert.False(succeeded);

				// An exception while a reply is handled is reported to the server with its request.
				int before = Server.Requests().Count;
				// The callback throws while the reply is handled, which must result in a
				// reportClientError request that names the message and the failed request's
				// action.
				new Refresh().Run(result => throw new InvalidOperationException("page failed"));
				Assert.True(EngineLoop.RunUntil(() => Server.Requests().Skip(before).Any(r => r.action == "reportClientError" && r.fields["message"] == "page failed" && r.fields["parameter"].Contains("action=refresh")), 10));
			}
			finally
			{
				App.OnEndRequest -= onEnd;
			}
		}

		[Fact]
		public void ARequestMadeWhileDisconnectedIsHeldAndSentOnceConnected()
		{
			Scenes.StartApp();
			Server.DropConnections();
			// Waits until the client itself sees the drop; until then a request would still go out
			// at once.
			Assert.True(EngineLoop.RunUntil(() => !SocketConnection.IsConnected(), 10));
			int before = Server.Requests().Count;

			bool success = false;
			new Refresh().Run(result => success = true);
			Assert.True(EngineLoop.RunUntil(() => success, 10));

			var sent = Server.Requests().Skip(before).Select(r => r.action);
			// After reconnecting, the client sends initApp first and only then the held refresh.
			Assert.Equal(new[] { "initApp", "refresh" }, sent);

			// The connection drops again while the held requests go out: the later one waits for the next connection.
			Server.DropConnections();
			Assert.True(EngineLoop.RunUntil(() => !SocketConnection.IsConnected(), 10));
			// Declared as null first so the lambda can refer to itself and unsubscribe.
			App.StartRequestDelegate dropAgain = null;
			dropAgain = () => {
				// Starts that happen while disconnected are ignored; only a start on a live
				// connection triggers the drop.
				if (!SocketConnection.IsConnected())
					return;
				// Unsubscribes before dropping so the connection is dropped only once.
				App.OnStartRequest -= dropAgain;
				Server.DropConnections();
				// Blocks the start handler for up to 5000 ms until the client sees the drop, so
				// the request being started runs into a dead connection.
				System.Threading.SpinWait.SpinUntil(() => !SocketConnection.IsConnected(), 5000);
			};
			App.OnStartRequest += dropAgain;
			success = false;
			// Two requests are held; only the second one's success is awaited, which proves the
			// later request waits for the next connection and is still sent.
			new Refresh().Run();
			new Refresh().Run(result => success = true);
			Assert.True(EngineLoop.RunUntil(() => success, 10));
		}

		[Fact]
		public void ATimerTicksEveryPeriodThenReportsZeroAndEnds()
		{
			Scenes.StartApp();
			var ticks = new List<double>();
			bool done = false, droppedDone = false;
			// The timer ends 1.5 s from server time and ticks every second. The first tick
			// therefore reports about 0.5 s left, within 0.01 to 1, and the end reports 0 and then
			// calls the done callback.
			TimerController.RegisterTimer(App.ServerNow.AddSeconds(1.5), ticks.Add, 1, () => done = true);
			// The handle returned by RegisterTimer is deregistered at once, so this timer's done
			// callback must never run.
			TimerController.DeregisterTimer(TimerController.RegisterTimer(App.ServerNow.AddSeconds(1), () => droppedDone = true));

			Assert.True(EngineLoop.RunUntil(() => done, 5));
			Assert.Equal(2, ticks.Count);
			Assert.InRange(ticks[0], 0.01, 1);
			Assert.Equal(0, ticks[1]);
			Assert.False(droppedDone);
		}

		[Fact]
		public void ANewerModelFiresOnceToItsTypesListenersAndAStaleOneKeepsTheStoredModel()
		{
			var fired = new List<string>();
			Models.ChangeHandlerSimple onAll = () => fired.Add("all");
			Models.ChangeHandlerSimple onMap = () => fired.Add("map");
			Models.AddListener(Models.Types.all, onAll);
			Models.AddListener(Models.Types.map, onMap);
			try
			{
				fired.Clear();
				// Version two above the stored one (2 when no All is stored) is surely newer.
				var newer = new All { version = (Models.all?.version ?? 0) + 2 };
				// MaybeUpdate returns the model that was stored before; FireIfUpdated compares it
				// with the new one to decide whether a change fires.
				var old = ChangeEventSource<All>.MaybeUpdate(newer);
				Models.MaybeFireChanged(ChangeEventSource<All>.FireIfUpdated(old, newer));
				// Only listeners of type all are told, not those of map.
				Assert.Equal(new[] { "all" }, fired);

				// One below the stored version, so it counts as stale.
				var stale = new All { version = newer.version - 1 };
				old = ChangeEventSource<All>.MaybeUpdate(stale);
				Models.MaybeFireChanged(ChangeEventSource<All>.FireIfUpdated(old, stale));
				// The stale model is not stored, and no further event fires.
				Assert.Same(newer, Models.all);
				Assert.Equal(new[] { "all" }, fired);
			}
			finally
			{
				Models.RemoveListener(onAll);
				Models.RemoveListener(onMap);
			}
		}
	}
}
