using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using drataVio.models;
using GameServer;
using prefabs;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	[Collection("Engine")]
	public class TownJobTests : IDisposable
	{
		readonly List<string> _errors = new List<string>();

		public TownJobTests()
		{
			Debug.logged += OnLogged;
		}

		public void Dispose()
		{
			Debug.logged -= OnLogged;
		}

		void OnLogged(LogType type, string text)
		{
			if (type == LogType.Exception || type == LogType.Error)
				_errors.Add(text);
		}

		/// <summary>
		/// The host's Game scene, started, with window pages (each added under the window's content by
		/// Host.Scenes.Add, tagged with its name, hidden).
		/// </summary>
		static void Start(params Func<GameObject, Component>[] pages)
		{
			Scenes.StartApp(() =>
			{
				Host.Scenes.BuildGame();
				var content = UiController.content.window.content;
				foreach (var add in pages)
				{
					var page = add(content);
					page.tag = page.name;
					page.gameObject.SetActive(false);
				}
				content.SetActive(true);
			});
		}

		/// <summary>The server's model with a newer version and the change, sent as a modelsEvent with the next reply.</summary>
		static void ServerChanges(string model, Action<JsonObject> change)
		{
			var now = Server.Model(model).AsObject();
			now["version"] = (int)now["version"] + 100;
			change(now);
			Server.AddEvent(new JsonObject { ["$type"] = "modelsEvent", [model] = now }.ToJsonString());
		}

		static JsonObject Next(int id, string clazz, string type, double seconds, int num = 1)
		{
			return new JsonObject
			{
				["nextID"] = id, ["clazz"] = clazz, ["type"] = type, ["num"] = num, ["total"] = num, ["completed"] = 0,
				["dtStart"] = DateTime.UtcNow.ToString("o"), ["dtEnd"] = DateTime.UtcNow.AddSeconds(seconds).ToString("o")
			};
		}

		static ReceivedRequest Sent(string action, int count = 1)
		{
			Assert.True(EngineLoop.RunUntil(() => Server.Requests().Count(r => r.action == action) >= count, 10), action + " not sent");
			return Server.Requests().Last(r => r.action == action);
		}

		static void ConfirmDialog()
		{
			var dialog = UiController.overlay.dialog;
			Assert.True(dialog.gameObject.activeSelf && dialog.btn1.interactable);
			dialog.btn1.onClick.Invoke();
		}

		[Fact]
		public void ABuildingIsUpgradedFromItsMenuBoughtAndStartedWhenTheSlotIsTakenAndFinishedWithCoins()
		{
			Start(c => Host.Scenes.Add<BuildingUpgradePage>(c, "buildingUpgrade"));
			UiController.headUpDisplay.ShowBuildingMenu("main");
			UiController.headUpDisplay.buildingMenu._btnInfo.onClick.Invoke();
			var page = UiController.content.window.content.GetComponentInChildren<BuildingUpgradePage>();
			Assert.Equal("Upgrade", page.btnUpgrade.label.text);

			ServerChanges("town", town => town["next"] = new JsonObject { ["7"] = Next(7, "building", "main", 36000), ["8"] = Next(8, "building", "barracks", 60) });
			page.OnUpgradeButtonClick();
			Assert.Equal("main", Sent("upgradeBuilding").fields["type"]);
			Assert.True(EngineLoop.RunUntil(() => page.btnUpgrade.label.text == "Finish for 120 coins", 5));

			// 120 coins are more than the player's 100: the coin shop opens instead.
			page.OnUpgradeButtonClick();
			Sent("getPay3Url");
			Assert.True(EngineLoop.RunUntil(() => Application.openedUrls.Contains("https://pay.example/coins"), 5));

			var walls = Host.Scenes.Add<BuildItem>(UiController.overlay.gameObject, "wall");
			walls.Init(Models.town.buildings["wall"]);
			Assert.Equal("Start for 10 coins", walls.btnUpgrade.label.text);
			walls.OnUpgradeButtonClick();
			ConfirmDialog();
			Assert.Equal("wall", Sent("buyAndStartBuilding").fields["type"]);

			var barracks = Host.Scenes.Add<BuildItem>(UiController.overlay.gameObject, "barracks");
			barracks.Init(Models.town.buildings["barracks"]);
			barracks.OnUpgradeButtonClick();
			ConfirmDialog();
			Assert.Equal("8", Sent("finishNext").fields["nextID"]);
			Assert.DoesNotContain(Server.Requests(), r => r.action == "finishNext" && r.fields["nextID"] == "7");
			Assert.Empty(_errors);
		}
	}
}
