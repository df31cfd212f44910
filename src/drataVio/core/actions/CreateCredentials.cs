/*
 * Sends an email and password pair to create login credentials.
 */
namespace drataVio.core.actions {

	public class CreateCredentials : AbstractUpdate <DefaultResult> {

		public CreateCredentials (string email, string password) : base("createCredentials") {
			AddField("email", email);
			AddField("password", password);
		}
	}
}
