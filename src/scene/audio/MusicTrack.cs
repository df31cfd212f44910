/*
 * Names a music track and hands it to SoundController, which plays the music source whose
 * GameObject has the same name.
 */
namespace scene.audio {
	public class MusicTrack : IPlayableAudio {
		public readonly string name;

		public MusicTrack (string name) {
			this.name = name;
		}

		public static readonly MusicTrack DEFAULT = new MusicTrack("default");
		public static readonly MusicTrack BATTLE = new MusicTrack("battle");

		public void Play () {
			SoundController.PlayMusic(this);
		}
	}
}
