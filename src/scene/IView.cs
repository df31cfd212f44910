/*
 * Minimal scene view: initialization, access to its camera, and an active flag that can be read or
 * set.
 */
namespace scene {
	public interface IView {
		void Init();
		ACameraController GetCamera();
		bool IsActive();
		void SetActive(bool active);
	}
}
