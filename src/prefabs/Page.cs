/*
 * Base for pages hosted in a Window. Register stores the window and reparents the page under its
 * content. Show<T> runs an optional initializer on the page cast to T before the plain Show, and
 * Close hides the owning window, so Register must come first.
 */
using UnityEngine;

namespace prefabs
{
  public abstract class Page : MonoBehaviour
  {
    public delegate void InitDelegate<T>(T wc) where T : Page;

    protected Window _window;

    public abstract string GetTitle();

    public virtual void Register(Window window)
    {
      _window = window;
      transform.SetParent(window.content.transform);
    }

    public virtual Rect GetDimensions()
    {
      return (transform as RectTransform).rect;
    }

    public virtual void Show(string tag)
    {
      gameObject.SetActive(true);
    }

    public virtual void Show<T>(string tag, InitDelegate<T> initDelegate) where T : Page
    {
      if (initDelegate != null)
      {
        initDelegate(this as T);
      }

      Show(tag);
    }

    public virtual void Hide()
    {
      gameObject.SetActive(false);
    }

    public virtual void Close()
    {
      _window.HideWindow(true);
    }
  }
}
