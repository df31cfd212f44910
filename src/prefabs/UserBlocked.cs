/*
 * Blocked-user window whose only action opens the support page and quits the game.
 */
using UnityEngine;
using UnityEngine.UI;
using scene.ui;
using scene.audio;
using drataVio;

namespace prefabs
{
	public class UserBlocked : FullscreenWindow {

		public void OnClick() {
			Application.OpenURL("http://support.quadario.example/?productID=211");
			scene.GameController.instance.Quit();
		}
	}
}
