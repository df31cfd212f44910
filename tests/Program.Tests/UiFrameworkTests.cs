/*
 * Checks the UI framework's windows in the Game scene. Window.Show picks a page from the window's
 * content by its tag, and a dotted tag opens a page collection on the named tab. FullscreenWindow
 * controls share one controller that records the single active tag. Each test starts the scene
 * anew and works through the static UiController.
 */
using System;
using System.Linq;
using prefabs;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	[Collection("Engine")]
	public class UiFrameworkTests
	{
		/// <summary>The host's Game scene, started.</summary>
		static Window Start()
		{
			Scenes.StartApp(Host.Scenes.BuildGame);
			return UiController.content.window;
		}

		/// <summary>The window's page of the tag.</summary>
		static Page Page(Window window, string tag)
		{
			// Single fails if no child, or more than one, carries the tag.
			return window.content.transform.Cast<Transform>().Single(t => t.CompareTag(tag)).GetComponent<Page>();
		}

		[Fact]
		public void WindowShowsTheTaggedPageAfterItsInitAndHidesTheOthers()
		{
			var window = Start();
			var money = Page(window, "moneyOverview");
			var next = Page(window, "nextList");
			bool activeAtInit = true;

			Window.Show("moneyOverview");
			// The callback runs before the page is activated, which is why activeAtInit ends up
			// false.
			Window.Show<NextListPage>("nextList", p => activeAtInit = p.gameObject.activeSelf);

			Assert.True(Window.IsVisible());
			Assert.False(money.gameObject.activeSelf);
			Assert.True(next.gameObject.activeSelf);
			Assert.False(activeAtInit);
			Assert.Equal(next.GetTitle(), window.title.text);

			// A tag with no page throws InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => Window.Show("nowhere"));

			// Closing the shown page hides the page and the whole window.
			next.Close();
			Assert.False(Window.IsVisible());
			Assert.False(next.gameObject.activeSelf);
		}

		[Fact]
		public void DottedTagOpensTheCollectionOnItsTabAndTabButtonsSwitchTabs()
		{
			var window = Start();
			var tabs = ((PageCollection)Page(window, "battleReports")).tabs;

			// "revenges" names the collection's second tab.
			Window.Show("battleReports.revenges");

			Assert.True(tabs[1].page.gameObject.activeInHierarchy);
			Assert.False(tabs[0].page.gameObject.activeSelf);
			Assert.Equal(tabs[1].page.GetTitle(), window.title.text);

			tabs[0].button.GetComponent<Button>().onClick.Invoke();
			Assert.True(tabs[0].page.gameObject.activeInHierarchy);
			Assert.False(tabs[1].page.gameObject.activeSelf);
			Assert.Equal(tabs[0].page.GetTitle(), window.title.text);

			// A tab page closes the window it was registered with through its collection.
			tabs[0].page.Close();
			Assert.False(Window.IsVisible());

			// The collection's own tag shows its first tab.
			Window.Show("battleReports.none");
			Assert.True(tabs[0].page.gameObject.activeInHierarchy);
		}

		[Fact]
		public void FullscreenWindowShowAndHideKeepTheControllersActiveTag()
		{
			Start();
			var controller = UiController.overlay.fullscreenWindow;
			var windows = controller.transform.Cast<Transform>().Select(t => t.GetComponent<FullscreenWindow>());
			var blocked = windows.Single(w => w.CompareTag("userBlocked"));
			var update = windows.Single(w => w.CompareTag("updateWarning"));

			// Showing one fullscreen window hides the one shown before and moves the active tag to
			// the new one.
			update.Show();
			Assert.Equal("updateWarning", controller.activeTag);
			Assert.True(update.gameObject.activeInHierarchy);

			blocked.Show();
			Assert.Equal("userBlocked", controller.activeTag);
			Assert.False(update.gameObject.activeSelf);

			// Hide works on the controller rather than on one window, clearing the tag to empty
			// and hiding the shown window.
			FullscreenWindow.Hide();
			Assert.Equal(string.Empty, controller.activeTag);
			Assert.False(controller.IsVisible());
			Assert.False(blocked.gameObject.activeSelf);
		}
	}
}
