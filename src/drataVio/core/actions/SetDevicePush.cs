/*
 * Action "setDevicePush" that sends a push provider name and the registration ID it issued.
 */
using System;

namespace drataVio.core.actions
{
    public class SetDevicePush : AbstractUpdate<DefaultResult>
    {
        public SetDevicePush(String providerName, String registrationId)
            : base("setDevicePush")
        {
            AddField("providerName", providerName);
            AddField("registrationId", registrationId);

        }
    }
}
