/*
 * Sends a pin string as the only extra request field.
 */
using drataVio.models;

namespace drataVio.core.actions
{
    public class AddDeviceWithPin:AbstractUpdate<DefaultResult> {
		public AddDeviceWithPin(string pin):base("addDeviceWithPin") {
			this.AddField("pin", pin);
		}
	}
}
