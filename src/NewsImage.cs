/*
 * Displays a news image fetched from a URL, sizes its LayoutElement to the downloaded texture and
 * can turn the whole image into a link. SetImage starts the download coroutine and, when the link
 * is not empty, adds a colour-tinted Button that opens the link. The coroutine later sets the
 * sprite and the preferred size.
 */
using System;
using System.Collections;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class NewsImage : MonoBehaviour
{
    public Image img;
    private LayoutElement _layout;

    void Start()
    {
        _layout = GetComponent<LayoutElement>();
    }

    public void SetImage(string imageUrl, float width = -1, float height = -1, string linkUrl = null)
    {
        // The download runs as a coroutine, so the sprite and size arrive frames later, while the
        // button is wired up at once.
        StartCoroutine(download(imageUrl, width, height));
        if (!String.IsNullOrEmpty(linkUrl))
        {
            Button button = gameObject.AddComponent<Button>();
            var colors = button.colors;
            colors.highlightedColor = UiController.HIGHLIGHTED_COLOR;
            colors.pressedColor = UiController.PRESSED_COLOR;
            button.colors = colors;
            button.transition = Selectable.Transition.ColorTint;
            button.targetGraphic = img;
            button.onClick.AddListener(() => { Application.OpenURL(linkUrl); });
        }
    }

    /// <summary>
    /// Waits until the WWW request finishes, then loads the bytes into the 1×1 placeholder texture,
    /// which takes on the image's real size.
    /// </summary>
    IEnumerator download(string url, float requestedWidth = -1, float requestedHeight = -1)
    {
        var texture = new Texture2D(1, 1);
        WWW www = new WWW(url);
        yield return www;
        www.LoadImageIntoTexture(texture);
        var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        img.sprite = sprite;
        
        // Scaling
        Vector2 originalSize = GetComponent<RectTransform>().sizeDelta;
        // The width is the texture width, capped at the RectTransform width, and a requested width
        // is capped the same way. The height follows the aspect ratio: an 800×400 texture in a
        // 600-wide rect gives 600×300, or 300×150 when 300 is requested.
        float aspectRatio = (float) texture.width / (float) texture.height;
        float width = texture.width;
        if (requestedWidth != -1)
        {
            width = requestedWidth > originalSize.x ? originalSize.x : requestedWidth;
        }
        else if (texture.width > originalSize.x)
        {
            width = originalSize.x;
        }

        _layout.preferredWidth = width;
        _layout.preferredHeight = _layout.preferredWidth/aspectRatio;
    }
}
