using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using drataVio.models;
using drataVio.models.profiles;
using GameServer;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	[Collection("Engine")]
	public class GroupJobTests : IDisposable
	{
		const string RIVALS = "{\"groupID\":5,\"name\":\"Rivals\",\"tag\":\"RIV\",\"bossName\":\"Rival\",\"numMembers\":1,\"image\":\"1.1.1\"";
		/// <summary>A member or applicant: the profile and the further fields given.</summary>
		static string Person(int userID, string name, string more = "")
		{
			return "{\"userID\":" + userID + ",\"name\":\"" + name + "\",\"image\":\"1.1.1.1.0.0.0.0.0.1\"" + more + "}";
		}

		/// <summary>The player's own group with all rights: the player as boss, the further members and the applicants.</summary>
		static JsonNode MyGroup(string members = "", string applicants = "")
		{
			return JsonNode.Parse("{\"version\":2,\"groupID\":9,\"name\":\"New Order\",\"tag\":\"NEW\",\"image\":\"2.1.1\",\"bossName\":\"Player\",\"numMembers\":1,\"userRights\":31,"
				+ "\"members\":{\"1001\":" + Person(1001, "Player", ",\"groupRank\":1,\"online\":true") + members + "},\"applicants\":[" + applicants + "],\"achievements\":[]}");
		}

		readonly List<string> _errors = new List<string>();
		readonly List<(string, string, JsonNode)> _serverData = new List<(string, string, JsonNode)>();
		GameObject _prefabs;

		/// <summary>The stand-in's player has a name (no name prompt covers the windows).</summary>
		public GroupJobTests()
		{
			var user = Server.Model("user");
			user["name"] = "Player";
			Put("models", "user", user);
		}

		/// <summary>Puts the server stand-in's data back.</summary>
		public void Dispose()
		{
			Debug.logged -= Logged;
			foreach (var (section, name, old) in Enumerable.Reverse(_serverData))
				Server.Set(section, name, old);
		}

		/// <summary>Sets a model or an action's result of the server stand-in for this test.</summary>
		void Put(string section, string name, JsonNode value)
		{
			_serverData.Add((section, name, Server.Set(section, name, value)));
		}

		/// <summary>The last request of the action the server stand-in received.</summary>
		static ReceivedRequest Sent(string action)
		{
			return Server.Requests().LastOrDefault(r => r.action == action);
		}

		/// <summary>A prefab as Unity keeps it: outside the scene, inactive.</summary>
		T Prefab<T>() where T : Component
		{
			return Host.Scenes.Add<T>(_prefabs, typeof(T).Name);
		}

		/// <summary>A scroller as a scroll view's content, with rows copied from one of TRow.</summary>
		static void InScrollView<TRow>(Component scroller) where TRow : Component
		{
			var view = Host.Scenes.Add<ScrollRect>(scroller.transform.parent.gameObject, "Scroll View");
			scroller.transform.SetParent(view.transform, false);
			scroller.GetComponent<InfiniteScroll>().itemBase = Host.Scenes.Add<TRow>(scroller.gameObject, "Row").GetComponent<RectTransform>();
		}

		/// <summary>Blank art, but the ranks and member states Constants looks up and the logo layers CreatePage draws from.</summary>
		static void Resources()
		{
			typeof(ResourceHolder).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			var holder = new GameObject("Resources");
			holder.SetActive(false);
			var resources = holder.AddComponent<ResourceHolder>();
			foreach (var field in typeof(ResourceHolder).GetFields().Where(f => f.FieldType.IsArray))
				field.SetValue(resources, Array.CreateInstance(field.FieldType.GetElementType(), 0));
			resources.ranks = Sprites(0, 6);
			resources.groupMemberStatus = Sprites(0, 3);
			resources.logoGroupBackground = Sprites(1, 15);
			resources.logoGroupMiddle = resources.logoGroupForeground = Sprites(1, 7);
			holder.SetActive(true);
		}

		static Sprite[] Sprites(int first, int count)
		{
			return Enumerable.Range(first, count).Select(i => new Sprite { name = i.ToString() }).ToArray();
		}

		/// <summary>The Game scene with the group window ("group") under the overlay's fullscreen windows.</summary>
		GroupPagesController StartWithGroupWindow()
		{
			GroupPagesController group = null;
			Scenes.StartApp(() =>
			{
				Host.Scenes.BuildGame();
				foreach (var pool in new[] { "_memberPool", "_acvPool" })
					typeof(SearchResultGroup).GetField(pool, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
				_prefabs = new GameObject("Prefabs");
				_prefabs.SetActive(false);
				Resources();
				group = Host.Scenes.Add<GroupPagesController>(UiController.overlay.fullscreenWindow.gameObject, "Group");
				group.gameObject.tag = "group";
				group.gameObject.SetActive(false);
				InScrollView<GroupListEntry>(group.searchPage.groupListScroller);
				var result = group.searchPage.result;
				result.memberPrefab = Prefab<GroupMember>();
				result.acvPrefab = Prefab<GroupAchievement>();
				result.acvPrefab.gameObject.AddComponent<Image>();
				result.membersContainer.SetActive(true);
				group.myGroupPage.memberPrefab = result.memberPrefab;
				group.myGroupPage.membersContainer.SetActive(true);
				group.createPage = Host.Scenes.Add<CreatePage>(group.gameObject, "Create");
				group.createPage.gameObject.SetActive(false);
				result.acvContainer.SetActive(true);
				var simpleLogo = Prefab<SimpleLogo>();
				var avatarLogo = Prefab<AvatarLogo>();
				foreach (var logo in group.GetComponentsInChildren<Logo>(true).Concat(_prefabs.GetComponentsInChildren<Logo>(true)))
				{
					logo.simpleLogoPrefab = simpleLogo;
					logo.avatarLogoPrefab = avatarLogo;
					logo.button = logo.button ? logo.button : logo.gameObject.AddComponent<Button>();
				}
			});
			Debug.logged += Logged;
			return group;
		}

		void Logged(LogType type, string text)
		{
			System.IO.File.AppendAllText("/tmp/j10/log.txt", type + ": " + text + "\n");
			if (type == LogType.Exception || text.StartsWith("DEBUGJ10"))
				_errors.Add(text);
		}

		[Fact]
		public void SearchAndViewGroups()
		{
			var con = Server.Model("con");
			con["achievements"]["7"] = JsonNode.Parse("{\"acvID\":7,\"stages\":[1,5],\"scores\":[1,2],\"coinRewards\":[0,0]}");
			Put("models", "con", con);
			Put("results", "getGroup", JsonNode.Parse("{\"group\":" + RIVALS + ",\"rankPoints\":1200,\"profileText\":\"Hi\",\"searching\":true,\"groupWarsTotal\":4,\"groupWarsWon\":3,"
				+ "\"members\":{\"1002\":{\"userID\":1002,\"name\":\"Rival\",\"image\":\"1.1.1.1.0.0.0.0.0.1\",\"rank\":1,\"groupRank\":1}},\"achievements\":[{\"acvID\":7,\"stage\":2}]}}"));
			Put("results", "searchGroups", JsonNode.Parse("{\"groups\":[" + RIVALS + ",\"score\":12345}]}"));
			var search = StartWithGroupWindow().searchPage;

			UiController.overlay.ShowFullscreen("group");
			Assert.True(EngineLoop.RunUntil(() => !search.loadingHint.activeSelf, 5));
			var row = search.groupListScroller.GetComponentsInChildren<GroupListEntry>().Single();
			Assert.Equal(("Rivals", "123"), (row.groupName.text, row.groupScore.text));
			row.ShowGroup();
			var result = search.result;
			Assert.True(EngineLoop.RunUntil(() => result.gameObject.activeSelf, 5));
			Assert.Equal("5", Sent("getGroup").fields["groupID"]);
			Assert.Equal("[RIV] Rivals", result.groupName.text);
			Assert.Equal("Rival", result.membersContainer.GetComponentInChildren<GroupMember>().memberName.text);
			Assert.Single(result.acvContainer.GetComponentsInChildren<GroupAchievement>());
			Assert.Equal(("1", 0.75f), (result.gwLost.text, result.gwRatio.fillAmount));

			// A search that finds nothing shows the no-data hint; the reset lists all groups again.
			Put("results", "searchGroups", JsonNode.Parse("{\"groups\":[]}"));
			search._searchTerm.text = "nothing";
			search.Search();
			Assert.True(EngineLoop.RunUntil(() => !search.loadingHint.activeSelf, 5));
			Assert.True(search.noDataHint.activeSelf && !search.groupListScroller.gameObject.activeSelf);
			Assert.Equal("nothing", Sent("searchGroups").fields["name"]);
			search.ResetSearch();
			Assert.True(EngineLoop.RunUntil(() => Sent("searchGroups").fields["name"] == "", 5));
			Assert.Empty(_errors);
		}

		[Fact]
		public void ApplyAndCancel()
		{
			var result = StartWithGroupWindow().searchPage.result;
			GroupHelpers.DisplayProfile(5);
			Assert.True(EngineLoop.RunUntil(() => result.gameObject.activeSelf, 5));
			Assert.True(result.applicationStart.gameObject.activeSelf);

			result.StartApplication();
			result.applicationText.text = " Let me in ";
			result.SubmitApplication();
			Assert.True(EngineLoop.RunUntil(() => result.applicationCancel.gameObject.activeSelf, 5));
			Assert.Equal(("5", "Let me in"), (Sent("addApplication").fields["groupID"], Sent("addApplication").fields["message"]));
			Assert.False(result.applicationText.gameObject.activeSelf);

			result.CancelApplication();
			Assert.True(EngineLoop.RunUntil(() => result.applicationStart.gameObject.activeSelf, 5));
			Assert.Equal("5", Sent("cancelApplication").fields["groupID"]);
			Assert.False(result.applicationCancel.gameObject.activeSelf);
			Assert.Empty(_errors);
		}

		[Fact]
		public void FoundAGroup()
		{
			var group = StartWithGroupWindow();
			UiController.overlay.ShowFullscreen("group");
			group.ShowCreate();
			var create = group.createPage;
			Assert.True(create.gameObject.activeSelf);

			// A name or tag of the wrong length is refused before anything is sent.
			create.nameInput.text = " No ";
			create.tagInput.text = "NEW";
			create.OnSubmit();
			Assert.Equal("#group.create.nameLengthError", UiController.overlay.dialog.message.text);
			create.nameInput.text = "New Order";
			create.tagInput.text = "NEWER";
			create.OnSubmit();
			Assert.Equal("#group.create.tagLengthError", UiController.overlay.dialog.message.text);
			Assert.Null(Sent("createGroup"));

			create.tagInput.text = "NEW";
			var logo = create.logo;
			logo.background.SetActive(15);
			logo.background.ShowNext();
			logo.middle.ShowPrev();
			Assert.StartsWith("1.", logo.GetCurrentImage());
			Put("models", "group", MyGroup());
			create.OnSubmit();
			var myGroup = group.myGroupPage;
			Assert.True(EngineLoop.RunUntil(() => myGroup.gameObject.activeSelf, 5));
			var sent = Sent("createGroup").fields;
			Assert.Equal(("New Order", "NEW", logo.GetCurrentImage()), (sent["name"], sent["tag"], sent["image"]));
			Assert.Equal("[NEW] New Order", myGroup.groupName.text);
			Assert.False(create.gameObject.activeSelf);
			Assert.Empty(_errors);
		}

		[Fact]
		public void AcceptAndRejectApplicants()
		{
			var newbie = ",\"1003\":" + Person(1003, "Newbie", ",\"groupRank\":5");
			Put("models", "group", MyGroup("", Person(1003, "Newbie", ",\"message\":\"Hi\"") + "," + Person(1004, "Spammer")));
			var page = StartWithGroupWindow().myGroupPage;
			UiController.overlay.ShowFullscreen("group");
			Assert.True(page.gameObject.activeSelf);
			GroupMember Row(string name) => page.membersContainer.GetComponentsInChildren<GroupMember>().Single(m => m.memberName.text == name);
			var dialog = UiController.overlay.dialog;

			Put("models", "group", MyGroup(newbie, Person(1004, "Spammer")));
			Row("Newbie").memberAction.onClick.Invoke();
			Assert.Equal("Hi", dialog.message.text);
			dialog.btn1.onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => page.memberCount.text == "2/20", 5));
			Assert.Equal("1003", Sent("addMember").fields["userID"]);

			Put("models", "group", MyGroup(newbie));
			Row("Spammer").memberAction.onClick.Invoke();
			dialog.btn2.onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => page.membersContainer.GetComponentsInChildren<GroupMember>().Length == 2, 5));
			Assert.Equal("1004", Sent("rejectApplication").fields["userID"]);
			Assert.Empty(_errors);
		}
	}
}
