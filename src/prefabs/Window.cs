using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;

namespace prefabs
{
  /// <summary>
  /// The content window: shows one page at a time, keyed by the Unity tag of each child of content.
  /// A dotted tag ("outpost.oil") opens the page of the part before the dot, a PageCollection,
  /// on the tab of the whole tag.
  /// </summary>
  public class Window : MonoBehaviour
  {
    public GameObject content;
    public Text title;
    /// <summary>
    /// Sized to the shown page's dimensions.
    /// </summary>
    public RectTransform frame;

    private Dictionary<string, Page> _pages;

    private static Window instance
    {
      get { return scene.ui.UiController.content.window; }
    }

    public static void Show(string tag)
    {
      Show<Page>(tag, null);
    }

    public static void Show<T>(string tag, Page.InitDelegate<T> initDelegate) where T : Page
    {
      instance.ShowPage(tag, initDelegate);
    }

    public static void Hide()
    {
      Hide(false);
    }

    /// <summary>
    /// With tween the close sound plays, and only if the window was visible.
    /// </summary>
    public static void Hide(bool tween)
    {
      instance.HideWindow(tween);
    }

    public static bool IsVisible()
    {
      return instance.gameObject.activeSelf;
    }

    /// <summary>
    /// The page map is built on first use; every child of content registers itself with this
    /// window. ToDictionary throws on duplicate keys, so every page needs a distinct tag.
    /// </summary>
    private Dictionary<string, Page> Pages()
    {
      if (_pages == null)
      {
        _pages = content
          .Children()
          .Select(go => go.GetComponent<Page>())
          .ToDictionary(page => page.tag);
        foreach (var page in _pages.Values)
          page.Register(this);
      }
      return _pages;
    }

    private void ShowPage<T>(string tag, Page.InitDelegate<T> initDelegate) where T : Page
    {
      Page page;
      if (!Pages().TryGetValue(tag.Split('.')[0], out page))
        throw new InvalidOperationException("window page tag not found (tag = " + tag + ")");

      // All pages go inactive first, so showing the page again runs its OnEnable after the init.
      foreach (var p in _pages.Values)
        p.Hide();
      gameObject.SetActive(true);

      page.Show(tag, initDelegate);

      if (title != null)
        title.text = page.GetTitle();
      if (frame != null)
      {
        var rect = page.GetDimensions();
        frame.sizeDelta = new Vector2(rect.width, rect.height);
      }
    }

    public void HideWindow(bool tween)
    {
      if (tween && gameObject.activeSelf)
        scene.audio.Sound.WINDOW_CLOSE.Play();

      gameObject.SetActive(false);
      if (_pages == null)
        return;
      foreach (var page in _pages.Values)
        page.Hide();
    }
  }
}
