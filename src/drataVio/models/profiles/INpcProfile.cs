/*
 * Profile that adds a faction string to the shared name and image.
 */
namespace drataVio.models.profiles {
	public interface INpcProfile : IProfile {
		string faction { get; set; }
	}
}
