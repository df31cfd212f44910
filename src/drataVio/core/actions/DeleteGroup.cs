/*
 * Sends a request with no fields to delete the user's group.
 */
namespace drataVio.core.actions {

	public sealed class DeleteGroup : AbstractUpdate <DefaultResult> {

		public DeleteGroup () : base("deleteGroup") {
		}
	}
}
