using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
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
	/// <summary>
	/// The jobs of issue 12 (friends, player search, profiles, rankings, news, quests, events,
	/// tutorial) as a player runs them in the host's Game scene against the server stand-in.
	/// Each test puts back the server state it changed.
	/// </summary>
	[Collection("Engine")]
	public class SocialJobTests : IDisposable
	{
		const string IMAGE = "1.1.1.1.0.0.0.0.0.1";

		static GameObject _prefabs;
		readonly List<Action> _restore = new List<Action>();
		readonly List<string> _errors = new List<string>();

		public void Dispose()
		{
			Debug.logged -= OnLogged;
			_restore.ForEach(a => a());
		}

		void OnLogged(LogType type, string message)
		{
			if (type == LogType.Exception)
				_errors.Add(message);
		}

		/// <summary>
		/// The host's Game scene with the resources (sprites named as the models key them), every
		/// unset prefab of the feedback popups, and what pages adds under the window's content;
		/// from then on the log's exceptions are kept.
		/// </summary>
		void Start(Action<GameObject> pages = null)
		{
			typeof(ResourceHolder).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Scenes.StartApp(() =>
			{
				Host.Scenes.BuildGame();
				_prefabs = new GameObject("Prefabs");
				_prefabs.SetActive(false);
				var resources = Scenes.Child(_prefabs, "Resources").AddComponent<ResourceHolder>();
				foreach (var field in typeof(ResourceHolder).GetFields().Where(f => f.FieldType.IsArray))
					field.SetValue(resources, Array.CreateInstance(field.FieldType.GetElementType(), 0));
				foreach (var field in typeof(ResourceHolder).GetFields().Where(f => f.FieldType == typeof(Sprite[])
					&& typeof(ResourceHolder).GetField(f.Name + "Named")?.FieldType != typeof(ResourceHolder.Bundle<string, Sprite>)))
					field.SetValue(resources, Enumerable.Range(0, 6).Select(i => new Sprite { name = i.ToString() }).ToArray());
				resources.transform.SetParent(null);
				resources.gameObject.SetActive(true);
				Prefabs(UiController.overlay.feedback);
				pages?.Invoke(UiController.content.window.content);
			});
			Debug.logged += OnLogged;
		}

		/// <summary>
		/// The unset prefab fields of its components and their children's get prefabs, built as
		/// the host builds its objects.
		/// </summary>
		static T Prefabs<T>(T component) where T : Component
		{
			foreach (var c in component.GetComponentsInChildren<Component>(true))
				foreach (var field in c.GetType().GetFields().Where(f => f.Name.EndsWith("Prefab") && f.GetValue(c) == null))
					field.SetValue(c, field.FieldType == typeof(GameObject) ? Host.Scenes.Add<Transform>(_prefabs, field.Name).gameObject
						: (object)Prefabs(Add(field.FieldType, _prefabs, field.Name)));
			return component;
		}

		/// <summary>A child object built while hidden (its Awake after its links are set).</summary>
		static T Add<T>(GameObject parent, string name) where T : Component
		{
			return (T)Add(typeof(T), parent, name);
		}

		static Component Add(Type type, GameObject parent, string name)
		{
			var component = (Component)typeof(Host.Scenes).GetMethod("Add").MakeGenericMethod(type).Invoke(null, new object[] { _prefabs, name });
			component.gameObject.SetActive(false);
			component.transform.SetParent(parent.transform, false);
			return component;
		}

		/// <summary>A hidden window page tagged as Window.Show finds it.</summary>
		static T Page<T>(GameObject content, string tag) where T : Component
		{
			var page = Prefabs(Add<T>(content, tag));
			page.tag = tag;
			return page;
		}

		/// <summary>Changes a model of the server stand-in, newer than the one the client holds.</summary>
		void SetModel(string name, Action<JsonObject> change)
		{
			var model = Server.Model(name).AsObject();
			var old = model.DeepClone();
			change(model);
			model["version"] = (int)model["version"] + 1;
			Server.Set("models", name, model);
			_restore.Add(() =>
			{
				old["version"] = (int)Server.Model(name)["version"] + 1;
				Server.Set("models", name, old);
			});
		}

		void SetResult(string action, string json)
		{
			var old = Server.Set("results", action, JsonNode.Parse(json));
			_restore.Add(() => Server.Set("results", action, old));
		}

		static ReceivedRequest Sent(int since, string action)
		{
			Assert.True(EngineLoop.RunUntil(() => Server.Requests().Skip(since).Any(r => r.action == action), 10), action);
			return Server.Requests().Skip(since).Last(r => r.action == action);
		}

		static void RunUntil(Func<bool> condition)
		{
			Assert.True(EngineLoop.RunUntil(condition, 10));
		}

		// ==[ friends ]========================================================

		[Fact]
		public void FriendlistListsTheUsersFriendsBehindTheAddButtonAndInvitesByMail()
		{
			SetModel("user", user => user["friendList"] = JsonNode.Parse(
				"[{\"userID\":1002,\"name\":\"Rival\",\"image\":\"" + IMAGE + "\",\"rank\":1,\"online\":true,\"status\":\"active\"}," +
				"{\"userID\":1003,\"name\":\"Asked\",\"image\":\"" + IMAGE + "\",\"rank\":2,\"online\":false,\"status\":\"pending\"}]"));
			FriendlistPage page = null;
			Start(content =>
			{
				page = Page<FriendlistPage>(content, "friends");
				page.friendlistScroller = Host.Scenes.Scroller<FriendlistScroller, FriendlistRowEntity>(page.gameObject);
				var row = page.friendlistScroller.GetComponent<InfiniteScroll>().itemBase.GetComponent<FriendlistRowEntity>();
				row.friendlistItems = Enumerable.Range(0, 5).Select(i => Prefabs(Add<FriendlistItem>(row.gameObject, "Item" + i))).ToArray();
			});

			Window.Show("friends");
			EngineLoop.Frame();

			var first = page.friendlistScroller.transform.Find("0").GetComponent<FriendlistRowEntity>();
			Assert.True(first.addFriendButton.activeSelf);
			Assert.Equal(new[] { "Rival", "Asked" }, first.friendlistItems.Where(i => i.gameObject.activeSelf).Select(i => i._textName.text));
			Assert.False(first.friendlistItems[0]._pendingLayer.activeSelf);
			Assert.True(first.friendlistItems[1]._pendingLayer.activeSelf);

			page.ShowInvitationPopup();
			Assert.StartsWith("mailto:?subject=", Application.openedUrls.Last());
			// Facebook's stand-in is never logged in: the request ends in the error dialog.
			page.invitationPopup.SendFacebookInvitation();
			Assert.Equal(Models.i18n.Get("friends.errFbNotLoggedIn"), UiController.overlay.dialog.message.text);
			Assert.Empty(_errors);
		}

		// ==[ player search ]==================================================

		[Fact]
		public void PlayerSearchFindsRivalWhoIsAddedAsFriendAndMessagedAndAnEmptySearchShowsTheHint()
		{
			PlayerSearchPage page = null;
			Start(content =>
			{
				page = Page<PlayerSearchPage>(content, "playerSearch");
				page.playerSearchScroller = Host.Scenes.Scroller<PlayerSearchScroller, PlayerSearchResultEntry>(page.gameObject);
				Prefabs(page);
			});
			Window.Show("playerSearch");
			Assert.True(page.noData.activeSelf);

			int since = Server.Requests().Count;
			page.searchTerm.text = "Riv";
			page.StartSearch();
			Assert.True(page.loadingHint.activeSelf);
			Assert.Equal("Riv", Sent(since, "searchUsers").fields["name"]);
			RunUntil(() => !page.loadingHint.activeSelf);
			Assert.False(page.noData.activeSelf);
			var row = page.playerSearchScroller.transform.Find("0").GetComponent<PlayerSearchResultEntry>();
			Assert.Equal("Rival", row.userName.text);
			Assert.True(row.addFriend.gameObject.activeSelf);
			Assert.False(row.removeFriend.gameObject.activeSelf);

			// The server answers with the asked player: the row offers to take the request back.
			row.AddFriend();
			Assert.Equal("1002", Sent(since, "addFriend").fields["userID"]);
			RunUntil(() => row.removeFriend.gameObject.activeSelf);
			Assert.False(row.addFriend.gameObject.activeSelf);
			row.RemoveFriend();
			Assert.Equal("1002", Sent(since, "removeFriend").fields["userID"]);
			RunUntil(() => row.addFriend.gameObject.activeSelf);

			row.StartSendMessage();
			row.message.text = " Hello ";
			row.SendMessage();
			var message = Sent(since, "sendMessage").fields;
			Assert.Equal("Hello", message["message"]);
			Assert.Equal("[{\"id\":1002,\"type\":\"user\"}]", message["recipients"]);
			RunUntil(() => !row.sendMessageContainer.activeSelf);

			SetResult("searchUsers", "{\"users\": []}");
			page.searchTerm.text = "nobody";
			page.StartSearch();
			RunUntil(() => !page.loadingHint.activeSelf);
			Assert.True(page.noData.activeSelf);
			Assert.False(page.playerSearchScroller.gameObject.activeSelf);
			Assert.Empty(_errors);
		}
	}
}
