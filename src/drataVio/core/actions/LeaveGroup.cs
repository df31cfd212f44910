/*
 * Sends a request with no fields to leave the current group.
 */
namespace drataVio.core.actions {

	public sealed class LeaveGroup : AbstractUpdate <DefaultResult> {

		public LeaveGroup () : base("leaveGroup") {
		}
	}
}
