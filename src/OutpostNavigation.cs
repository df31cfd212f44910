/*
 * Styles one navigation button on an outpost page: full colour when active, greyscale and half
 * transparent when not. A click plays the button sound and tells the owning page to activate the
 * section this button targets.
 */
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class OutpostNavigation : MonoBehaviour
{
    public prefabs.OutpostPage parent;
    public prefabs.AOutpostSection target;
    public Image image;
    public CanvasGroup canvasGroup;

    public void SetActive(bool active)
    {
        // A null material makes the Image use its default material; the page's shared greyscaler
        // material is applied only while inactive.
        image.material = (active) ? null : parent.greyscaler;
        canvasGroup.alpha = (active) ? 1f : 0.5f;
    }

    // per event
    public void OnClick()
    {
        Sound.BUTTON.Play();

        // change current section
        parent.ActivateSection(target);
    }
}
