using UnityEngine;
using scene.ui;

namespace prefabs
{
	/// <summary>
	/// A page of the overlay's FullscreenWindowController, keyed by its Unity tag. Showing and
	/// hiding go through the controller so its activeTag stays right.
	/// </summary>
	public class FullscreenWindow : MonoBehaviour
	{
		public static void Hide()
		{
			UiController.overlay.HideFullscreen();
		}

		public void Show()
		{
			UiController.overlay.ShowFullscreen(tag);
		}
	}
}
