/*
 * Sets a three-layer group logo from either three ids or a dot-separated string such as "3.1.7".
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using scene;

namespace prefabs {
	public class SimpleLogo : MonoBehaviour {
		public Image backgroundImage;
		public Image middleImage;
		public Image foregroundImage;

 		public void SetData(int background, int middle, int foreground) {
			// Sprites are assigned in a LoadResourceEvent handler, so a bad id fails there and not
			// here.
			ResourceHolder.LoadResourceEvent += resources => {
				backgroundImage.sprite = resources.logoGroupBackgroundNamed[background];
				middleImage.sprite = resources.logoGroupMiddleNamed[middle];
				foregroundImage.sprite = resources.logoGroupForegroundNamed[foreground];
			};
		}

		public void SetData(string valueString) {
			try {
				// Parts after the third are ignored. Fewer than three parts, or a non-numeric
				// part, becomes an ArgumentException that wraps the cause.
				var values = valueString.Split('.');
				SetData(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]));
			} catch (Exception ex) {
				throw new ArgumentException("cannot parse '" + valueString
						+ "' - " + ex.Message, ex);
			}
		}
	}
}
