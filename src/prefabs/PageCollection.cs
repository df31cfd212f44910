using System;
using System.Linq;
using UnityEngine;

namespace prefabs
{
  /// <summary>
  /// A window page of tab pages: each tab's page carries the whole dotted tag ("outpost.oil"),
  /// the collection the part before the dot. A tag naming no tab shows the first tab.
  /// </summary>
  public class PageCollection : Page
  {
    [Serializable]
    public class Tab
    {
      public TabButton button;
      public TabPage page;
      public Sprite icon;
      public Sprite iconDisabled;

      public void OnTabClick()
      {
        Window.Show(page.tag);
      }
    }

    public Tab[] tabs;

    private Tab _activeTab;

    void Awake()
    {
      foreach (var tab in tabs)
      {
        tab.button.SetData(tab.icon, tab.iconDisabled);
        tab.button.RegisterTarget(tab);
      }
    }

    public override string GetTitle()
    {
      return _activeTab != null ? _activeTab.page.GetTitle() : string.Empty;
    }

    public override void Register(Window window)
    {
      base.Register(window);
      foreach (var tab in tabs)
        tab.page.Register(window);
    }

    /// <summary>
    /// The init goes to the tab page, which is shown after the collection so its OnEnable runs
    /// after the init.
    /// </summary>
    public override void Show<T>(string tag, InitDelegate<T> initDelegate)
    {
      _activeTab = tabs.FirstOrDefault(t => t.page.CompareTag(tag)) ?? tabs[0];
      foreach (var tab in tabs)
      {
        tab.page.Hide();
        tab.button.SetActive(tab == _activeTab);
      }

      Show(tag);
      _activeTab.page.Show(tag, initDelegate);
    }
  }
}
