/*
 * Profile page whose user data and group data can be refreshed separately.
 */
namespace prefabs.profile {
	public interface IProfilePage {
		void RefreshUser();
		void RefreshGroup();
	}
}
