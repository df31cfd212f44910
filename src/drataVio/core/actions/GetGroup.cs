/*
 * Fetches one group's profile by group ID with a GET request.
 */
using drataVio.models;
using prefabs;

namespace drataVio.core.actions {
	public sealed class GetGroup : AbstractUpdate <GetGroup.Result> {
		
		public GetGroup (int groupID) : base("getGroup", HttpMethod.Get) {
			AddField("groupID", groupID);
		}
		
		public class Result : DefaultResult {
			public GroupProfileModel group;
		}
	}
}
