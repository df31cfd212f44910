/*
 * Builds a layered avatar image from a dot-separated string of at least ten integers. The avatar
 * item picked by the second value decides, through its sex, fixed positions for each clothing
 * layer; these are set at once. Sprites are assigned later, in a handler added to
 * ResourceHolder.LoadResourceEvent. Required layers throw on ids of zero or less, while optional
 * layers are hidden instead.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using scene;

namespace prefabs {
	public class AvatarLogo : MonoBehaviour {
		public Image bg;
		public Image avatar;
		public Image pants;
		public Image shirt;
		public Image vest;
		public Image scarf;
		public Image head;
		public Image hands;
		public Image gloves;
		public Image weapon;
		public Image frame;

		/// <summary>
		/// Indices: 0 background, 1 avatar (also hands), 2 pants, 3 shirt, 4 vest, 5 scarf, 6 head,
		/// 7 gloves, 8 weapon, 9 frame. Example: "1.2.3.4.0.0.5.0.0.1" hides the vest, scarf,
		/// gloves and weapon.
		/// </summary>
		public void SetData(string valueString) {
			int[] values;
			try {
				// Any parse failure, such as the empty part in "1..2", is rethrown as an
				// ArgumentException that carries the message but not the inner exception.
				values = valueString.Split('.').Select(v => int.Parse(v)).ToArray();
			} catch (Exception ex) {
				throw new ArgumentException("valueString = " + valueString
						+ " cannot be parsed - " + ex.Message);
			}
			// More than ten values are accepted, and the extra values are ignored.
			if (values.Length < 10) {
				throw new ArgumentException("valueString = " + valueString
						+ " doesn't have 10 components");
			}
			AvatarItem avatar = Models.con.avatarItems[values[1]];
			// Any sex value other than "male" uses the second set of offsets.
			if (avatar.sex == "male") {
				pants.rectTransform.anchoredPosition = new Vector2(0f, -438f);
				shirt.rectTransform.anchoredPosition = new Vector2(0f, -139f);
				vest.rectTransform.anchoredPosition = new Vector2(72f, -139f);
				scarf.rectTransform.anchoredPosition = new Vector2(120f, -139f);
				head.rectTransform.anchoredPosition = new Vector2(106f, 0f);
				hands.rectTransform.anchoredPosition = new Vector2(0f, -376f);
				gloves.rectTransform.anchoredPosition = new Vector2(0f, -371f);
				weapon.rectTransform.anchoredPosition = new Vector2(0f, -202f);
			} else {
				pants.rectTransform.anchoredPosition = new Vector2(0f, -439f);
				shirt.rectTransform.anchoredPosition = new Vector2(0f, -144f);
				vest.rectTransform.anchoredPosition = new Vector2(54f, -144f);
				scarf.rectTransform.anchoredPosition = new Vector2(96f, -128f);
				head.rectTransform.anchoredPosition = new Vector2(77f, 0f);
				hands.rectTransform.anchoredPosition = new Vector2(0f, -389f);
				gloves.rectTransform.anchoredPosition = new Vector2(0f, -389f);
				weapon.rectTransform.anchoredPosition = new Vector2(0f, -209f);
			}
			// All id lookups happen inside this handler, so an unknown id fails there and not
			// during SetData.
			ResourceHolder.LoadResourceEvent += resources => {
				bg.sprite = resources.avatarBgNamed[values[0]];
				SetupImage(resources, this.avatar, values[1]);
				SetupHands(resources, hands, values[1]);
				SetupImage(resources, pants, values[2]);
				SetupImage(resources, shirt, values[3]);
				SetupImageOptional(resources, vest, values[4]);
				SetupImageOptional(resources, scarf, values[5]);
				SetupImageOptional(resources, head, values[6]);
				SetupImageOptional(resources, gloves, values[7]);
				SetupImageOptional(resources, weapon, values[8]);
				frame.sprite = resources.avatarFrameNamed[values[9]];
			};
		}

		private static void SetupImage(ResourceHolder resources, Image image, int id) {
			if (id <= 0) {
				throw new ArgumentException("id = " + id + " must be set for image = " + image.name);
			}
			image.sprite = resources.avatarItemsNamed[id];
		}

		/// <summary>
		/// Also reactivates the layer, because an earlier call may have hidden it.
		/// </summary>
		private static void SetupImageOptional(ResourceHolder resources, Image image, int id) {
			if (id <= 0) {
				image.SetActive(false);
				return;
			}
			image.sprite = resources.avatarItemsNamed[id];
			image.SetActive(true);
		}

		/// <summary>
		/// Same as SetupImage, but reads the hands table, keyed by the avatar id.
		/// </summary>
		private static void SetupHands(ResourceHolder resources, Image image, int id) {
			if (id <= 0) {
				throw new ArgumentException("id = " + id + " must be set for image = " + image.name);
			}
			image.sprite = resources.avatarHandsNamed[id];
		}
	}
}
