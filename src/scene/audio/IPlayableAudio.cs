/*
 * Contract for anything that can be played through one Play call.
 */
namespace scene.audio {
	public interface IPlayableAudio {
		void Play();	
	}
}
