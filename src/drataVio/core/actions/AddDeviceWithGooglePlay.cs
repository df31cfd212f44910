/*
 * Sends a Google Play player id and access token, reading the reply as
 * AddCredentialsGooglePlay.Result.
 */
using drataVio.models;
using drataVio.models.profiles;


namespace drataVio.core.actions
{
	public class AddDeviceWithGooglePlay:AbstractUpdate<AddCredentialsGooglePlay.Result> {
		public AddDeviceWithGooglePlay(string playerID,string accessToken): base("addDeviceWithGooglePlay") {
			this.AddField("playerID", playerID);
			this.AddField("accessToken", accessToken);
		}
	}
}
