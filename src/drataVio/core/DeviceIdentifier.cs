using UnityEngine;

namespace drataVio.core {

	/// <summary>
	/// The device's id (udid) and the token the server gave it; the token is kept in PlayerPrefs
	/// together with the udid it belongs to.
	/// </summary>
	public class DeviceIdentifier {

		readonly DeviceIdentifierStorageInterface _storage = new PlayerPrefsDeviceIdentifierStorage();

		public static DeviceIdentifier Get() {
			return new DeviceIdentifier();
		}

		public string GetUdid() {
			return SystemInfo.deviceUniqueIdentifier;
		}

		public string GetUdidType() {
			return "unity";
		}

		public string GetToken() {
			return _storage.GetToken();
		}

		/// <summary>Stores the token the server returned when it differs from the stored one.</summary>
		public bool MaybeUpdate(string token) {
			return _storage.MaybeUpdate(this, token);
		}

		/// <summary>A token stored for another udid (a copied data folder) counts as none.</summary>
		sealed class PlayerPrefsDeviceIdentifierStorage : DeviceIdentifierStorageInterface {
			const string TOKEN = "deviceToken";
			const string UDID = "deviceUdid";

			public bool MaybeUpdate(DeviceIdentifier deviceIdentifier, string newToken) {
				if (string.IsNullOrEmpty(newToken) || newToken == GetToken())
					return false;
				PlayerPrefs.SetString(UDID, deviceIdentifier.GetUdid());
				PlayerPrefs.SetString(TOKEN, newToken);
				PlayerPrefs.Save();
				return true;
			}

			public bool IsSameDevice() {
				return PlayerPrefs.GetString(UDID) == SystemInfo.deviceUniqueIdentifier;
			}

			public string GetToken() {
				return IsSameDevice() ? PlayerPrefs.GetString(TOKEN) : string.Empty;
			}
		}
	}
}
