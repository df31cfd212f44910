/*
 * Sends Game Center identity data as five string fields: player id, public key URL, signature,
 * salt and timestamp. The reply is read into a nested Result that extends DefaultResult.
 */
using System.Collections.Generic;

namespace drataVio.core.actions
{
    public class AddCredentialsGameCenter:AbstractUpdate<AddCredentialsGameCenter.Result> {
		public AddCredentialsGameCenter(string playerID, string publicKeyUrl, string signatureBase64, string saltBase64, string timestamp): base("addCredentialsGameCenter") {
            this.AddField("playerID", playerID);
			this.AddField("publicKeyUrl", publicKeyUrl);
			this.AddField("signatureBase64", signatureBase64);
			this.AddField("saltBase64", saltBase64);
			this.AddField("timestamp", timestamp);
        }

        /// <summary>
        /// Also used by AddDeviceWithGameCenter. It adds an account status, a list of achievements
        /// and long values keyed by string.
        /// </summary>
        public sealed class Result : DefaultResult {
            public string accountStatus;
            public List<PlayPlatformHelper.PlayPlatformAchievement> achievements;
            public Dictionary<string,long> rankings;
        }
    }
}
