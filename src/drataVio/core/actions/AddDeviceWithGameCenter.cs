/*
 * Sends the same five Game Center fields as AddCredentialsGameCenter under the
 * addDeviceWithGameCenter action, and reads the reply into that class's Result type.
 */
using drataVio.models;
using drataVio.models.profiles;


namespace drataVio.core.actions
{
	public class AddDeviceWithGameCenter:AbstractUpdate<AddCredentialsGameCenter.Result> {
		public AddDeviceWithGameCenter(string playerID, string publicKeyUrl, string signatureBase64, string saltBase64, string timestamp): base("addDeviceWithGameCenter") {
			this.AddField("playerID", playerID);
			this.AddField("publicKeyUrl", publicKeyUrl);
			this.AddField("signatureBase64", signatureBase64);
			this.AddField("saltBase64", saltBase64);
			this.AddField("timestamp", timestamp);
		}
	}
}
