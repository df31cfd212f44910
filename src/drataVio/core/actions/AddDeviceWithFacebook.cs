/*
 * Requests addDeviceWithFacebook with a Facebook token and reads the reply as a DefaultResult.
 */
using drataVio.models;
using drataVio.models.profiles;


namespace drataVio.core.actions
{
	public class AddDeviceWithFacebook:AbstractUpdate<DefaultResult> {
		public AddDeviceWithFacebook(string facebookToken):base("addDeviceWithFacebook") {
			this.AddField("facebookToken", facebookToken);
		}
	}
}
