/*
 * Action "sendMessage" whose recipients travel as one JSON array string. The int overload first
 * builds a one-element array for a single user.
 */
using System.Collections.Generic;
using drataVio.models.messaging;
using Newtonsoft.Json;

namespace drataVio.core.actions
{
    public sealed class SendMessage : AbstractUpdate<DefaultResult>
    {
        public SendMessage(int recipient, string message, string writeAs)
            : this(UserIDToRecipientArray(recipient), message, writeAs){}


        public SendMessage(IEnumerable<Recipient> recipients, string message, string writeAs)
            :base("sendMessage")
        {
            AddField("message", message);
            AddField("writeAs", writeAs);
            AddField("recipients", JsonConvert.SerializeObject(recipients));
        }

        /// <summary>
        /// This must be static because it runs inside the this(...) initializer, where instance
        /// members are unavailable; for example, 42 becomes [Recipient(42, "user")].
        /// </summary>
        private static Recipient[] UserIDToRecipientArray(int userID)
        {
            return new[] { new Recipient(userID, "user") };
        }

    }
}
