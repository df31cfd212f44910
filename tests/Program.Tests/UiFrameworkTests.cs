using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using drataVio.core.serverEvent;
using drataVio.models;
using prefabs;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>A window page that records what its init had set when it was enabled.</summary>
	public class ProbePage : Page
	{
		public string init;
		public string initAtEnable;
		public override string GetTitle() { return "title " + tag; }
		void OnEnable() { initAtEnable = init; }
	}

	public class ProbeTabPage : TabPage
	{
		public string init;
		public string initAtEnable;
		public override string GetTitle() { return "tab " + tag; }
		void OnEnable() { initAtEnable = init; }
	}

	/// <summary>Stands for a scroller: sizes the content to its rows and records the rows it fills.</summary>
	public class ProbeScroller : MonoBehaviour, IInfiniteScrollSetup
	{
		public int count;
		public int setups;
		public readonly Dictionary<GameObject, int> rows = new Dictionary<GameObject, int>();

		public void OnPostSetupItems()
		{
			setups++;
			var scroll = GetComponent<InfiniteScroll>();
			scroll.onUpdateItem.AddListener(OnUpdateItem);
			((RectTransform)transform).sizeDelta = new Vector2(100, scroll.ItemScale * count);
		}

		public void OnUpdateItem(int index, GameObject obj) { rows[obj] = index; }
	}

	[Collection("Engine")]
	public class UiFrameworkTests
	{
		static GameObject Child(GameObject parent, string name, string tag = "Untagged")
		{
			var go = new GameObject(name) { tag = tag };
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>
		/// The UI as the Game scene holds it: UiController with the content window and the overlay
		/// (fullscreen windows, feedback). Pages are added by the caller before Build.
		/// </summary>
		sealed class Ui
		{
			public readonly GameObject root;
			public readonly Window window;
			public readonly OverlayController overlay;

			public Ui()
			{
				EngineLoop.Reset();
				root = new GameObject("UI");
				root.SetActive(false);
				var ui = root.AddComponent<UiController>();
				ui._content = Child(root, "Content").AddComponent<ContentController>();
				var windowGo = Child(ui._content.gameObject, "Window");
				windowGo.SetActive(false);
				window = windowGo.AddComponent<Window>();
				window.content = Child(windowGo, "Pages");
				window.title = Child(windowGo, "Title").AddComponent<Text>();
				ui._content.window = window;

				overlay = ui._overlay = Child(root, "Overlay").AddComponent<OverlayController>();
				var fullscreen = Child(overlay.gameObject, "Fullscreen");
				fullscreen.SetActive(false);
				overlay.fullscreenWindow = fullscreen.AddComponent<FullscreenWindowController>();
				var feedback = Child(overlay.gameObject, "Feedback");
				overlay.feedback = feedback.AddComponent<FeedbackController>();
				overlay.feedback.showContainer = Child(feedback, "Show");
				overlay.feedback.queueContainer = Child(feedback, "Queue");
				overlay.feedback.queueContainer.SetActive(false);
			}

			public T Page<T>(string tag, GameObject parent = null) where T : Component
			{
				var go = Child(parent ?? window.content, tag, tag);
				go.SetActive(false);
				return go.AddComponent<T>();
			}

			public Ui Build()
			{
				root.SetActive(true);
				return this;
			}
		}

		[Fact]
		public void WindowShowsTheTaggedPageAfterItsInitAndHidesTheOthers()
		{
			var ui = new Ui();
			var menu = ui.Page<ProbePage>("menu");
			var details = ui.Page<ProbePage>("sectorDetails");
			ui.Build();

			Window.Show("menu");
			Window.Show<ProbePage>("sectorDetails", p => p.init = "sector 4");

			Assert.True(Window.IsVisible());
			Assert.False(menu.gameObject.activeSelf);
			Assert.True(details.gameObject.activeSelf);
			Assert.Equal("sector 4", details.initAtEnable);
			Assert.Equal("title sectorDetails", ui.window.title.text);

			// Showing the shown page again runs its OnEnable after the new init.
			Window.Show<ProbePage>("sectorDetails", p => p.init = "sector 5");
			Assert.Equal("sector 5", details.initAtEnable);

			Assert.Throws<InvalidOperationException>(() => Window.Show("nowhere"));

			details.Close();
			Assert.False(Window.IsVisible());
			Assert.False(details.gameObject.activeSelf);
		}

		[Fact]
		public void DottedTagOpensTheCollectionOnItsTabAndTabButtonsSwitchTabs()
		{
			var ui = new Ui();
			var collection = ui.Page<BattleReportPages>("battleReports");
			var tabs = new[] { "battleReports.reports", "battleReports.revenges" }.Select(tag =>
			{
				var page = ui.Page<ProbeTabPage>(tag, collection.gameObject);
				var button = Child(ui.root, "button " + tag).AddComponent<TabButton>();
				button.gameObject.AddComponent<Button>();
				button.icon = Child(button.gameObject, "icon").AddComponent<Image>();
				button.background = Child(button.gameObject, "bg").AddComponent<Image>();
				button.activeColor = Color.green;
				button.inactiveColor = Color.black;
				return new PageCollection.Tab { page = page, button = button };
			}).ToArray();
			collection.tabs = tabs;
			ui.Page<ProbePage>("menu");
			ui.Build();

			Window.Show<ProbeTabPage>("battleReports.revenges", p => p.init = "revenges");

			var revenges = tabs[1].page as ProbeTabPage;
			Assert.True(collection.gameObject.activeSelf);
			Assert.True(revenges.gameObject.activeInHierarchy);
			Assert.Equal("revenges", revenges.initAtEnable);
			Assert.False(tabs[0].page.gameObject.activeSelf);
			Assert.Equal("tab battleReports.revenges", ui.window.title.text);
			Assert.Equal(Color.green, tabs[1].button.background.color);
			Assert.Equal(Color.black, tabs[0].button.background.color);

			tabs[0].button.GetComponent<Button>().onClick.Invoke();
			Assert.True(tabs[0].page.gameObject.activeInHierarchy);
			Assert.False(revenges.gameObject.activeSelf);
			Assert.Equal("tab battleReports.reports", ui.window.title.text);

			// A tab page closes the window it was registered with through its collection.
			tabs[0].page.Close();
			Assert.False(Window.IsVisible());

			// The collection's own tag shows its first tab.
			Window.Show("battleReports");
			Assert.True(tabs[0].page.gameObject.activeInHierarchy);
		}

		[Fact]
		public void FullscreenWindowShowAndHideKeepTheControllersActiveTag()
		{
			var ui = new Ui();
			var controller = ui.overlay.fullscreenWindow;
			var group = ui.Page<FullscreenWindow>("group", controller.gameObject);
			var search = ui.Page<FullscreenWindow>("search", controller.gameObject);
			ui.Build();

			search.Show();
			Assert.Equal("search", controller.activeTag);
			Assert.True(search.gameObject.activeInHierarchy);

			group.Show();
			Assert.Equal("group", controller.activeTag);
			Assert.False(search.gameObject.activeSelf);

			FullscreenWindow.Hide();
			Assert.Equal(string.Empty, controller.activeTag);
			Assert.False(controller.IsVisible());
			Assert.False(group.gameObject.activeSelf);
		}

		[Fact]
		public void InfiniteScrollFillsTheVisibleRowsAndFollowsTheScrollPosition()
		{
			EngineLoop.Reset();
			var scrollRect = new GameObject("Scroll").AddComponent<ScrollRect>();
			((RectTransform)scrollRect.transform).sizeDelta = new Vector2(100, 300);
			var content = Child(scrollRect.gameObject, "Content");
			var scroller = content.AddComponent<ProbeScroller>();
			var scroll = content.AddComponent<InfiniteScroll>();
			scroll.itemBase = (RectTransform)Child(content, "Row").transform;
			scroll.itemBase.sizeDelta = new Vector2(100, 50);
			scroll.instantiateItemCount = 8;
			scroller.count = 20;

			scroll.Restart(Vector2.up);
			Assert.Equal(Enumerable.Range(0, 8), scroller.rows.Values.OrderBy(i => i));
			Assert.Equal(1000, ((RectTransform)content.transform).sizeDelta.y);
			Assert.False(scroll.itemBase.gameObject.activeSelf);

			// Halfway down, 350 of the 700 hidden units lie above the viewport: row 7 comes first.
			scrollRect.normalizedPosition = new Vector2(0, 0.5f);
			EngineLoop.Frame();
			Assert.Equal(Enumerable.Range(7, 8), scroller.rows.Values.OrderBy(i => i));
			var first = scroller.rows.First(r => r.Value == 7).Key;
			Assert.Equal(-350, ((RectTransform)first.transform).anchoredPosition.y);

			// A restart with new data runs the setup again without doubling the row listener.
			scroller.count = 3;
			scroller.rows.Clear();
			int calls = 0;
			scroll.onUpdateItem.AddListener((i, go) => calls++);
			scroll.Restart(Vector2.up);
			Assert.Equal(2, scroller.setups);
			Assert.Equal(8, scroller.rows.Count);
			Assert.Equal(0, calls);
		}

		[Fact]
		public void GOPoolReusesRowsAndTrimsThoseNotAddedAgain()
		{
			EngineLoop.Reset();
			var container = new GameObject("Container");
			var prefab = new GameObject("Row").AddComponent<Text>();
			var pool = GOPool.Create(prefab);

			pool.Mark();
			var rows = Enumerable.Range(0, 3).Select(i => pool.AddTo(container)).ToList();
			pool.Trim();
			Assert.Equal(3, container.transform.childCount);

			pool.Mark();
			var other = new GameObject("Other");
			Assert.Same(rows[0], pool.AddTo(container));
			Assert.Same(rows[1], pool.AddTo(other.transform));
			pool.Trim();
			EngineLoop.Frame();

			Assert.False(rows[2]);
			Assert.Equal(1, container.transform.childCount);
			Assert.Same(other.transform, rows[1].transform.parent);

			// Rows destroyed with their container are not handed out again.
			UnityEngine.Object.Destroy(container);
			EngineLoop.Frame();
			pool.Mark();
			var fresh = pool.AddTo(other);
			Assert.NotSame(rows[0], fresh);
			Assert.True(fresh);
		}

		[Fact]
		public void ListBoxPicksAndSetValueFireWhileSetSelectedIndexStaysSilent()
		{
			EngineLoop.Reset();
			var go = new GameObject("ListBox");
			go.SetActive(false);
			var box = go.AddComponent<ListBox>();
			box.title = Child(go, "Title").AddComponent<Text>();
			box.optionContainer = Child(go, "Options").transform;
			box.optionPrefab = Child(go, "Option").AddComponent<Button>();
			Child(box.optionPrefab.gameObject, "Label").AddComponent<Text>();
			go.SetActive(true);
			var fired = new List<int>();
			box.onValueChanged += b => fired.Add(b.valueInt);
			box.changeTitleToSelectedOption = true;

			box.SetOptions(new[] { 10, 20, 30 }, new[] { "ten", "twenty", "thirty" });
			Assert.Equal(-1, box.GetSelectedIndex());
			box.SetSelectedIndex(1);
			Assert.Empty(fired);
			Assert.Equal("twenty", box.title.text);

			box.optionContainer.GetChild(2).GetComponent<Button>().onClick.Invoke();
			box.SetValue(10);
			Assert.Equal(new[] { 30, 10 }, fired);
			Assert.Equal(0, box.GetSelectedIndex());
			Assert.Equal("ten", box.title.text);
		}

		static void ClearEvent(Type eventType)
		{
			eventType.GetField("On", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		[Fact]
		public void ServerEventQueuesItsPopupAndNextShowsTheFollowingOne()
		{
			if (Models.i18n == null)
				Localization.MaybeUpdate(new Localization());
			var ui = new Ui();
			var feedback = ui.overlay.feedback;
			var prefabs = Child(ui.root, "Prefabs");
			prefabs.SetActive(false);
			feedback.unlockChallengeFeedbackPrefab = Child(prefabs, "UnlockChallenge").AddComponent<UnlockChallengeFeedback>();
			feedback.unlockChallengeFeedbackPrefab.text = Child(feedback.unlockChallengeFeedbackPrefab.gameObject, "Text").AddComponent<Text>();
			ui.Build();
			// Handlers of controllers from earlier scenes would queue popups too.
			ClearEvent(typeof(UnlockChallengeEvent));
			feedback.RegisterEvents();

			new UnlockChallengeEvent { changeType = "unlock" }.Fire();
			new UnlockChallengeEvent { changeType = "lock" }.Fire();
			Assert.Equal(2, feedback.queueContainer.transform.childCount);
			Assert.Equal(0, feedback.showContainer.transform.childCount);

			feedback.Next();
			var shown = feedback.showContainer.transform.GetChild(0).GetComponent<UnlockChallengeFeedback>();
			Assert.True(shown.gameObject.activeInHierarchy);
			Assert.Equal(Models.i18n.Get("feedback.message.unlockChallenge.unlock"), shown.text.text);

			feedback.Next();
			EngineLoop.Frame();
			Assert.False(shown);
			var next = feedback.showContainer.transform.GetChild(0).GetComponent<UnlockChallengeFeedback>();
			Assert.Equal(Models.i18n.Get("feedback.message.unlockChallenge.lock"), next.text.text);
			Assert.Equal(0, feedback.queueContainer.transform.childCount);

			feedback.Next();
			EngineLoop.Frame();
			Assert.False(feedback.gameObject.activeSelf);
		}
	}
}
