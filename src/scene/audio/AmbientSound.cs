/*
 * A named ambient sound whose Play hands itself to SoundController.PlayAmbient; DEFAULT is one
 * shared instance named default.
 */
namespace scene.audio
{
	public class AmbientSound : IPlayableAudio {

		public static readonly AmbientSound DEFAULT = new AmbientSound("default");

		public readonly string name;

		public AmbientSound(string name)
		{
			this.name = name;
		}

		public void Play() {
			SoundController.PlayAmbient(this);
		}
	}
}
