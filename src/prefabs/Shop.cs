/*
 * Controls the shop screen: showing, hiding, animated entry and exit, and switching between tabbed
 * pages. For the coins tag, ShowPage fetches a payment URL and opens it in the browser. For any
 * other tag, it shows the shop, colours each tab by whether its tag matches and activates only the
 * page with that tag. MaybeHide, run as an animation event, keeps the object active only while the
 * fade-in state plays.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;

namespace prefabs
{
  public class Shop : MonoBehaviour
  {
    public Transform tabs;
    public Transform pages;
    public Transform borders;

    private static readonly Color ACTIVE_BG_COLOR = new Color32(40, 80, 100, 255);
    private static readonly Color INACTIVE_BG_COLOR = new Color32(42, 41, 39, 255);
    private static readonly Color HIGHLIGHT_BG_COLOR = new Color32(126, 126, 126, 255);
    private static readonly Color PRESSED_BG_COLOR = new Color32(100, 199, 244, 255);

    public void Show()
    {
      gameObject.SetActive(true);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
    }

    public bool IsActive()
    {
      return gameObject.activeSelf;
    }

    public void MaybeHide(AnimationEvent e)
    {
      // Called from an animation clip: during ShopFadeIn the shop stays active, and in any other
      // state, such as the end of ShopFadeOut, it is deactivated.
      gameObject.SetActive(e.animatorStateInfo.IsName("ShopFadeIn"));
    }

    public void SlideIn()
    {
      // Each of the four animators gets its matching slide-in clip at once, so the parts animate
      // together.
      var animator = GetComponent<Animator>();
      animator.Play("ShopFadeIn");

      var pagesAnimator = pages.GetComponent<Animator>();
      pagesAnimator.Play("ShopSlideIn");

      var tabsAnimator = tabs.GetComponent<Animator>();
      tabsAnimator.Play("ShopTabsSlideIn");

      var bordersAnimator = borders.GetComponent<Animator>();
      bordersAnimator.Play("ShopBordersSlideIn");
    }

    public void SlideOut()
    {
      scene.audio.Sound.WINDOW_CLOSE.Play();

      var animator = GetComponent<Animator>();
      animator.Play("ShopFadeOut");

      var pagesAnimator = pages.GetComponent<Animator>();
      pagesAnimator.Play("ShopSlideOut");

      var tabsAnimator = tabs.GetComponent<Animator>();
      tabsAnimator.Play("ShopTabsSlideOut");

      var bordersAnimator = borders.GetComponent<Animator>();
      bordersAnimator.Play("ShopBordersSlideOut");
    }

    public void ShowPage(string pageTag)
    {
      if (pageTag == "shop_coins")
      {
        new GetPay3Url().Run(result =>
        {
          Application.OpenURL(result.url);
        });
      }
      else
      {
        Show();

        foreach (Transform tab in tabs)
        {
          var button = tab.GetComponent<Button>();
          ColorBlock colors = button.colors;

          // The selected tab uses one colour for every button state, so hovering or pressing does
          // not change it; other tabs keep their hover and press feedback.
          if (tab.CompareTag(pageTag))
          {
            colors.normalColor = ACTIVE_BG_COLOR;
            colors.highlightedColor = ACTIVE_BG_COLOR;
            colors.pressedColor = ACTIVE_BG_COLOR;
          }
          else
          {
            colors.normalColor = INACTIVE_BG_COLOR;
            colors.highlightedColor = HIGHLIGHT_BG_COLOR;
            colors.pressedColor = PRESSED_BG_COLOR;
          }

          button.colors = colors;
        }

        foreach (Transform page in pages)
        {
          page.gameObject.SetActive(page.CompareTag(pageTag));
        }
      }
    }
  }
}
