/*
 * Sends an email address as the "email" field of an addCredentials request.
 */
using scene.ui;

namespace drataVio.core.actions {
    public class AddCredentials:AbstractUpdate<DefaultResult> {
		
		public AddCredentials(string email):base("addCredentials") {
			this.AddField("email", email);
		}
	}
}
