/*
 * Sends a Google Play player id and access token. The nested Result, also used by
 * AddDeviceWithGooglePlay, adds account status, achievements and rankings to DefaultResult.
 */
using System.Collections.Generic;

namespace drataVio.core.actions
{
	public class AddCredentialsGooglePlay:AbstractUpdate<AddCredentialsGooglePlay.Result> {

		public AddCredentialsGooglePlay(string playerID,string accessToken): base("addCredentialsGooglePlay") {
			this.AddField("playerID", playerID);
			this.AddField("accessToken", accessToken);
		}
			
			
		public sealed class Result : DefaultResult {
			public string accountStatus;
			public List<PlayPlatformHelper.PlayPlatformAchievement> achievements;
			public Dictionary<string,long> rankings;
		}
	}
}
