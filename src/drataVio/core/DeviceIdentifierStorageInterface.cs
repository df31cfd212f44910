/*
 * Contract for storing a device token and checking whether the device is unchanged.
 */
namespace drataVio.core {
	public interface DeviceIdentifierStorageInterface {
		bool MaybeUpdate(DeviceIdentifier deviceIdentifier, string newToken);
		bool IsSameDevice();
		string GetToken();
	}
}
