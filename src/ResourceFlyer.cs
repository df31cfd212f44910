/*
 * Shows or hides the flyer's object; flyerText is the label it displays.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceFlyer : MonoBehaviour {
    public Text flyerText;

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
