/*
 * Contract for an event object that acts when Fire is called.
 */
namespace drataVio.core.serverEvent {
	public interface IServerEvent {
		void Fire();
	}
}
