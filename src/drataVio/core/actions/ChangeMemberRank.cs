/*
 * Sends a request to set the member with the given user ID to a new rank.
 */
namespace drataVio.core.actions {

	public sealed class ChangeMemberRank : AbstractUpdate <DefaultResult> {

		public ChangeMemberRank (int userID, int newRank) : base("changeMemberRank") {
			AddField("userID", userID);
			AddField("newRank", newRank);
		}
	}
}
