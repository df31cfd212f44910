/*
 * Sends an application to a group, carrying the group id and a free-text message as fields.
 */
using drataVio.models;

namespace drataVio.core.actions
{
	public sealed class AddApplication : AbstractUpdate<DefaultResult> {

			public AddApplication(int groupID, string message):base("addApplication") {
                AddField("groupID", groupID);
                AddField("message", message);
            }
	}

}
