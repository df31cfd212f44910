/*
 * Asks whether a user name is taken; the result also says whether credentials exist.
 */
namespace drataVio.core.actions {

	public class CheckNameExists : AbstractUpdate <CheckNameExists.CheckNameExistsResult> {
		
		public CheckNameExists (string username) : base("checkNameExists") {
			AddField("name", username);
		}
		
		public class CheckNameExistsResult : DefaultResult {
			public bool nameExists;
			public bool credentialsExist;
		}
	}
}
