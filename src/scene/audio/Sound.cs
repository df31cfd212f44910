/*
 * Named sound effects played through SoundController.PlaySound; each name must match the
 * GameObject name of an entry in the controller's soundSources, or the lookup there throws.
 */
namespace scene.audio {
	public class Sound : IPlayableAudio {
		public readonly string name;

		public Sound (string name) {
			this.name = name;
		}

		/// <summary>
		/// These are shared instances, and adding a new one also needs a matching AudioSource in
		/// soundSources.
		/// </summary>
		public static readonly Sound BUTTON = new Sound("buttonClick");
		public static readonly Sound WINDOW_OPEN = new Sound("windowOpen");
		public static readonly Sound WINDOW_CLOSE = new Sound("windowClose");
		public static readonly Sound TRANSFER_WARES = new Sound("transferWares");
		public static readonly Sound COINS_SPENT = new Sound("coinsSpent");
		public static readonly Sound NEW_MESSAGE = new Sound("newMessage");
		public static readonly Sound FEEDBACK = new Sound("feedback");
		public static readonly Sound VICTORY = new Sound("victory");
		public static readonly Sound DEFEAT = new Sound("defeat");

		public void Play () {
			SoundController.PlaySound(this);
		}
	}
}
