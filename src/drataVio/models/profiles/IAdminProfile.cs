namespace drataVio.models.profiles {
	/// <summary>
	/// Dispatched to IProfileView.Visit(IAdminProfile) through IProfile.Accept.
	/// </summary>
	public interface IAdminProfile : IProfile {
	}
}
