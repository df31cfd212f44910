/*
 * Sends a request to cancel the user's application to the group with the given ID.
 */
namespace drataVio.core.actions {

	public sealed class CancelApplication : AbstractUpdate <DefaultResult> {

		public CancelApplication (int groupID) : base("cancelApplication") {
			AddField("groupID", groupID);
		}
	}
}
