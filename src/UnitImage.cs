/*
 * Wraps a UI Image so its sprite can be swapped and its alpha set to full, or dimmed to 0.2 to
 * mark a unit as unavailable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitImage : MonoBehaviour {
    private Image _image;

    public Sprite sprite {
        get { return _image.sprite; }
        set { _image.sprite = value; }
    }

    private void Awake() {
        _image = GetComponent<Image>();
    }

    public void SetAvailability(bool available) {
        Color color = _image.color;
        color.a = available ? 1f : 0.2f;
        _image.color = color;
    }
}
