using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using drataVio.core.actions;
using drataVio.models;
using GameServer;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>The outposts with their transports, and the tutorial, as a player runs them, in the host's Game scene.</summary>
	[Collection("Engine")]
	public class OutpostJobTests : IDisposable
	{
		static readonly string[] MODELS = { "user", "town", "map", "wares" };
		readonly JsonNode[] _models = MODELS.Select(Server.Model).ToArray();
		readonly List<string> _errors = new List<string>();
		int _requests;

		public OutpostJobTests()
		{
			Debug.logged += OnLogged;
		}

		/// <summary>The host's Game scene, started; the requests are counted from here.</summary>
		GameController Start()
		{
			EngineLoop.Reset();
			_errors.Clear(); // the earlier scene's teardown is no part of the job
			_requests = Server.Requests().Count;
			Scenes.StartApp(Host.Scenes.BuildGame);
			return GameController.instance;
		}

		void OnLogged(LogType type, string text)
		{
			if (type == LogType.Exception)
				_errors.Add(text);
		}

		/// <summary>Nothing threw; the server's player is as the data file holds it, the device keeps no step.</summary>
		public void Dispose()
		{
			Debug.logged -= OnLogged;
			_requests = 0;
			Forget(Completed());
			for (int i = 0; i < MODELS.Length; i++)
				Server.Set("models", MODELS[i], _models[i]);
			Assert.True(_errors.Count == 0, string.Join("\n", _errors));
		}

		/// <summary>Changes the server's model, a version on; the next reply carries it.</summary>
		static void Edit(string model, Action<JsonNode> edit)
		{
			var now = Server.Model(model);
			now["version"] = (int)now["version"] + 1;
			edit(now);
			Server.Set("models", model, now);
		}

		/// <summary>The server's oil transport, in that state, under way from seconds ago to seconds from now.</summary>
		static void Transport(string status, int amount = 0, int start = 0, int end = 0)
		{
			Edit("map", map => map["transports"]["oil"] = JsonNode.Parse("{\"outpostID\": 1, \"wareType\": \"oil\", \"status\": \"" + status + "\", \"amount\": " + amount
				+ (end == 0 ? "" : ", \"dtStart\": \"" + DateTime.UtcNow.AddSeconds(start).ToString("o") + "\", \"dtEnd\": \"" + DateTime.UtcNow.AddSeconds(end).ToString("o") + "\"") + "}"));
		}

		IEnumerable<ReceivedRequest> Requests()
		{
			return Server.Requests().Skip(_requests);
		}

		ReceivedRequest Sent(string action)
		{
			Assert.True(EngineLoop.RunUntil(() => Requests().Any(r => r.action == action), 10), action + " not sent");
			var request = Requests().Last(r => r.action == action);
			_requests = Server.Requests().IndexOf(request) + 1;
			return request;
		}

		static void Until(Func<bool> condition)
		{
			Assert.True(EngineLoop.RunUntil(condition, 10));
		}

		/// <summary>A tap on the parent's button of that name.</summary>
		static void Tap(GameObject parent, string button)
		{
			parent.transform.Find(button).GetComponent<Button>().onClick.Invoke();
		}

		/// <summary>The outpost page of a ware, under the outpost window.</summary>
		static OutpostPage Outpost(string ware)
		{
			return UiController.content.window.content.GetComponentsInChildren<OutpostPage>(true).Single(p => p.type == ware);
		}

		/// <summary>Taps the page's button to that section and returns the section.</summary>
		static T Go<T>(OutpostPage page) where T : AOutpostSection
		{
			page.navigations.Single(n => n.target is T).GetComponent<Button>().onClick.Invoke();
			var section = (T)page.sections.Single(s => s is T);
			Assert.True(section.gameObject.activeInHierarchy);
			return section;
		}

		/// <summary>The tutorial steps completed since the start (ModifyUser("tutorialComplete", name)).</summary>
		string[] Completed()
		{
			return Requests().Where(r => r.action == "modifyUser" && r.fields["field"] == "tutorialComplete").Select(r => r.fields["value"]).ToArray();
		}

		/// <summary>The device forgets that the steps were completed; the player's model still holds them.</summary>
		static void Forget(IEnumerable<string> steps)
		{
			foreach (var step in steps)
				PlayerPrefs.DeleteKey(step);
		}

		/// <summary>The step the feedback shows (its text's key), after a tap on its button that goes on to the next.</summary>
		static string Continue()
		{
			TutorialFeedback shown = null;
			Until(() => (shown = UiController.overlay.feedback.showContainer.GetComponentInChildren<TutorialFeedback>()) != null);
			shown.button.onClick.Invoke();
			EngineLoop.RunFrames(1);
			return shown.text.text.Replace("#tutorial.step.", "");
		}

		/// <summary>The texts of the tutorial steps that the feedback shows or holds in its queue.</summary>
		static string[] Tutorials()
		{
			return UiController.overlay.feedback.GetComponentsInChildren<TutorialFeedback>(true).Select(f => f.text.text).ToArray();
		}

		[Fact]
		public void AnOutpostRunsItsTransportFromTheTownAndTheMap()
		{
			Edit("user", user => user["iteration"] = 3);
			var game = Start();
			var hud = UiController.headUpDisplay;
			Until(() => Tutorials().Contains("#tutorial.step.outpostAvailable"));
			hud.ShowBuildingMenu("oil");
			hud.buildingMenu._btnOutpost.onClick.Invoke();
			var oil = Outpost("oil");
			var buildings = (OutpostSectionBuildings)oil.sections[0];
			Assert.True(buildings.gameObject.activeInHierarchy);
			Assert.Contains("#tutorial.step.outpostMenu", Tutorials());
			buildings.production.outpostButton.onClick.Invoke();
			Assert.Equal("oilProduction", Sent("upgradeBuilding").fields["type"]);

			var transport = Go<OutpostSectionTransport>(oil);
			Assert.True(transport.button.interactable);
			Transport("active", 40, -1, 30);
			transport.button.onClick.Invoke();
			Assert.Equal("oil", Sent("startTransport").fields["wareType"]);

			Window.Hide(true);
			Tap(hud.main, "Map");
			var truck = game.map.transportIcons[0];
			Until(() => truck.activeSelf);
			var at = truck.transform.localPosition;
			Until(() => truck.transform.localPosition.x > at.x);
			game.map.ProcessTouch(Camera.main.WorldToScreenPoint(game.map.regions[0].region.transform.position));
			Assert.True(transport.gameObject.activeInHierarchy);
			Until(() => !game.map.camera.IsAnimating());

			transport.button.onClick.Invoke();
			Transport("unloading", 40);
			UiController.overlay.dialog.btn1.onClick.Invoke();
			Assert.Equal("oil", Sent("finishTransport").fields["wareType"]);
			Until(() => transport.buttonCaption.text == "#outpost.transport.unload");
			// The town's oil storage holds none (0 of 0): unloading shows the full storage and sends nothing.
			transport.button.onClick.Invoke();
			Assert.Equal("#town.storage.full.title", UiController.overlay.dialog.title.text);
			UiController.overlay.dialog.btn1.onClick.Invoke();

			Tap(hud.main, "Map");
			Edit("town", town => town["maxWares"]["oil"] = 100);
			new Refresh().Run();
			Sent("refresh");
			Assert.DoesNotContain(Server.Requests(), r => r.action == "unloadTransport");
			Until(() => Models.town.maxWares["oil"] == 100);
			var icon = game.town.buildingList.Single(b => b.CompareTag("oil")).waresIcon;
			Until(() => icon.gameObject.activeSelf);
			// The storage takes part of the load: the rest stays on the transport, and the dialog says so.
			Transport("unloading", 10);
			Edit("town", town => town["wares"]["oil"] = 40);
			Scenes.Tap(icon);
			Assert.Equal("oil", Sent("unloadTransport").fields["wareType"]);
			Until(() => UiController.overlay.dialog.message.text.StartsWith("#outpost.unload.partial"));
			UiController.overlay.dialog.btn1.onClick.Invoke();
			Transport("loading");

			hud.ShowBuildingMenu("oil");
			hud.buildingMenu._btnOutpost.onClick.Invoke();
			var sell = Go<OutpostSectionSell>(oil);
			Assert.True(sell.btnSell.interactable);
			sell.btnSell.onClick.Invoke();
			Assert.Equal("oil", Sent("sellTradeWare").fields["wareType"]);
			// Sold out, and the depot holds more: the page moves on to the transport.
			Until(() => transport.gameObject.activeInHierarchy);
			Go<OutpostSectionList>(oil);
			Assert.Equal("oil", Sent("getTransports").fields["wareType"]);
			Until(() => oil.GetComponentsInChildren<TransportEntry>().Any(e => e.resultText.text == "#outpost.list.result.arrival"));

			oil.GetComponentInParent<OutpostPages>().tabs[2].button.GetComponent<Button>().onClick.Invoke();
			var hint = (OutpostSectionHint)Outpost("gold").sections[4];
			Assert.True(hint.gameObject.activeInHierarchy && hint.btnStart.interactable);
			hint.btnStart.onClick.Invoke();
			var assigned = Sent("assignOutpost");
			Assert.Equal(("gold", "2"), (assigned.fields["wareType"], assigned.fields["outpostID"]));
		}

		[Fact]
		public void TutorialStepsShowInTurnWaitForTheirMomentAndNotAgainOnceCompleted()
		{
			Edit("user", user => user["name"] = "Mayor");
			var game = Start();
			Assert.Equal(new[] { "welcome", "welcome2" }, new[] { Continue(), Continue() });
			Until(() => Completed().SequenceEqual(new[] { "training", "radomeReady" }));
			Assert.Equal("welcome3", Continue());
			Until(() => Completed().Contains("welcome"));
			// With the welcome done, the factory's wares get their step.
			Assert.Equal(new[] { "training", "radomeReady", "transferWares" }, new[] { Continue(), Continue(), Continue() });
			Tap(UiController.headUpDisplay.main, "Map");
			Assert.Equal("mapView", Continue());
			// A step is sent again when its popup is continued (ATutorialStep.Complete).
			var completed = Completed().Distinct();
			Assert.Equal(new[] { "training", "radomeReady", "welcome", "transferWares", "mapView" }, completed);

			Forget(completed);
			game = Start();
			Tap(UiController.headUpDisplay.main, "Map");
			Until(() => game.map.gameObject.activeSelf);
			EngineLoop.RunFrames(30);
			Assert.Empty(Tutorials());
		}
	}
}
