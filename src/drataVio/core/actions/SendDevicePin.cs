/*
 * Action "sendDevicePin" that pairs the given email with Unity's
 * SystemInfo.deviceUniqueIdentifier, sent as "udid".
 */
using System;
using UnityEngine;

namespace drataVio.core.actions{
    

	public class SendDevicePin : AbstractUpdate<DefaultResult>
    {

        public SendDevicePin(String email)
            : base("sendDevicePin")
        {
            AddField("udid", SystemInfo.deviceUniqueIdentifier);
            AddField("email", email);
        }
    }
	
}
