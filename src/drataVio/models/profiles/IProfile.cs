/*
 * Base profile with a name and an image. Accept lets an IProfileView handle each profile kind
 * through the matching Visit overload.
 */
namespace drataVio.models.profiles {
	public interface IProfile {
		string name { get; set; }
		string image { get; set; }
		void Accept(IProfileView view);
	}

	public interface IProfileView {
		void Visit(IUserProfile profile);
		void Visit(INpcProfile profile);
		void Visit(IGroupProfile profile);
		void Visit(IAdminProfile profile);
	}
}
