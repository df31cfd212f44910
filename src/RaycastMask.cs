/*
 * Lets UI raycasts hit an Image only where the sprite pixel under the pointer is not fully
 * transparent. It does this by mapping the screen point into the sprite's texture, for both sliced
 * and simple images. The canvas raycaster calls IsRaycastLocationValid on every hit test, and the
 * sprite is read again on each call.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (RectTransform))]
[RequireComponent(typeof (Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter {
	private Image _image;
	private Sprite _sprite;

	// Use this for initialization
	void Start () {
		_image = GetComponent<Image>();
	}

	public bool IsRaycastLocationValid (Vector2 sp, Camera eventCamera) {
		_sprite = _image.sprite;
		
		var rect = transform as RectTransform;
		Vector2 local;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, sp, eventCamera, out local);

		// Shifts the pivot-relative local point so that (0,0) is the rect's bottom-left corner;
		// for example, pivot 0.5 with width 200 turns local x -100 into 0.
		var point = new Vector2(local.x + (rect.pivot.x * rect.rect.width),
		                        local.y + (rect.pivot.y * rect.rect.height));
		
		var textureRect = _sprite.textureRect;
		var spriteRect = rect.rect;
		
		int texX = 0;
		int texY = 0;

		switch (_image.type) {
			case Image.Type.Sliced:
				var bords = _sprite.border;
				// In sliced mode the corners keep their pixel size, so a point inside a border
				// maps one-to-one from that edge of the texture.
				if (point.x < bords.x) {
					texX = Mathf.FloorToInt(textureRect.x + point.x);
				} else if (point.x > spriteRect.width - bords.z) {
					texX = Mathf.FloorToInt(textureRect.x + textureRect.width - (spriteRect.width - point.x));
				} else {
					// Middle region: the distance past the left border is scaled from the
					// stretched rect width to the unstretched texture width between the borders.
					texX = Mathf.FloorToInt(textureRect.x + bords.x + ((point.x - bords.x) / (spriteRect.width - bords.x - bords.z)) * (textureRect.width - bords.x - bords.z));
				}

				if (point.y < bords.y) {
					texY = Mathf.FloorToInt(textureRect.y + point.y);
				} else if (point.y > spriteRect.height - bords.w) {
					texY = Mathf.FloorToInt(textureRect.y + textureRect.height - (spriteRect.height - point.y));
				} else {
					texY = Mathf.FloorToInt(textureRect.y + bords.y + ((point.y - bords.y) / (spriteRect.height - bords.y - bords.w)) * (textureRect.height - bords.y - bords.w));
				}

				break;
			case Image.Type.Simple:
			default:
				// Simple and every other image type stretch the whole texture proportionally over
				// the rect; for example, point.x 50 of width 100 on a 64-pixel texture starting at
				// x 0 gives texX 32.
				texX = Mathf.FloorToInt(textureRect.x + textureRect.width * point.x / spriteRect.width);
				texY = Mathf.FloorToInt(textureRect.y + textureRect.height * point.y / spriteRect.height);
				break;
		}
		
		try {
			Color color = _sprite.texture.GetPixel(texX, texY);
			return color.a > 0f;
		} catch (UnityException) {
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
			Destroy(this);
			return false;
		}
	}
}
