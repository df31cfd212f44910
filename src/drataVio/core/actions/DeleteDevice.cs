/*
 * Sends a request to remove a registered device, using the device's token.
 */
using drataVio.models;

namespace drataVio.core.actions {

	public sealed class DeleteDevice : AbstractUpdate <DefaultResult> {

		public DeleteDevice (GetDevices.UserDevice device) : base("deleteDevice") {
			// Only the token is sent. A null device throws NullReferenceException here.
			AddField("deviceToken", device.token);
		}
	}
}
