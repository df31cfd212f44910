/*
 * Sends a Facebook token as the only extra field of an addCredentialsFacebook request.
 */
using scene.ui;

namespace drataVio.core.actions
{
	public class AddCredentialsFacebook:AbstractUpdate<DefaultResult> {
		public AddCredentialsFacebook(string facebookToken):base("addCredentialsFacebook") {
			this.AddField("facebookToken", facebookToken);
		}
	}
}
