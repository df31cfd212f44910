/*
 * Holds fullscreen pages as children keyed by tag, built on first enable, and shows one at a time.
 * Show hides the current page, looks up the tag and throws if it is absent, lets the caller
 * initialise the page as T, then activates it and records activeTag. Hide clears the tag and
 * deactivates every page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using drataVio.core;

namespace prefabs
{
	public class FullscreenWindowController : MonoBehaviour
	{
		private Dictionary<string, FullscreenWindow> _pages;

		public string activeTag { get; private set; }

		public delegate void FullscreenWindowInit<T>(T fw) where T : FullscreenWindow;

		private void OnEnable()
		{
			if(_pages == null)
			{
				// Duplicate child tags make ToDictionary throw.
				_pages = gameObject
					.Children()
					.ToDictionary
					(
						go => go.tag,
						go => go.GetComponent<FullscreenWindow>()
					);
			}
		}

		public void Hide()
		{
			if(gameObject.activeSelf)
			{
				scene.audio.Sound.WINDOW_CLOSE.Play();
				gameObject.SetActive(false);
			}

			activeTag = string.Empty;
			if(_pages == null)
				return;
			foreach(var page in _pages.Values)
				page.SetActive(false);
		}

		public void Show(string tag)
		{
			Show<FullscreenWindow>(tag, null);
		}

		public void Show<T>(string tag, FullscreenWindowInit<T> init) where T : FullscreenWindow
		{
			if(_pages != null)
				Hide();

			// Activating the object runs OnEnable, which builds _pages on first use, before the
			// lookup below.
			gameObject.SetActive(true);

			FullscreenWindow window;
			if(!_pages.TryGetValue(tag, out window))
				throw new InvalidOperationException("fullscreen window tag not found (tag = " + tag + ")");

			T pop = window as T;
			if(init != null)
				init(pop);

			activeTag = tag;
			pop.SetActive(true);
		}

		public bool IsVisible()
		{
			return gameObject.activeSelf;
		}
	}
}
