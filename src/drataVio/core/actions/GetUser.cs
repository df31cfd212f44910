/*
 * Fetches one user's profile by user ID with a GET request.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions {

	public sealed class GetUser : AbstractUpdate <GetUser.Result> {
		
		public GetUser (int userID) : base("getUser", HttpMethod.Get) {
			AddField("userID", userID);
		}
		
		public class Result : DefaultResult {
			public IUserProfileable user;
		}
	}
}
