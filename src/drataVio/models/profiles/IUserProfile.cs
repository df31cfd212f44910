/*
 * User profiles come in two layers. IUserProfile adds an id, a rank and group membership to
 * IProfile. IUserProfileable adds latest achievements, friend status, iteration, town decorations,
 * built buildings and town visits, each visit keyed by string with a DateTime.
 */
using System.Collections.Generic;
using drataVio.models.types;

namespace drataVio.models.profiles {
	public interface IUserProfileable : IUserProfile {
		List<Achievement> latestAchievements { get; set; }
		string friendStatus { get; set; }
		int iteration { get;  set; }
		List<int> townDecorations { get; set; }
		List<string> builtBuildings { get; set; }
		Dictionary<string,System.DateTime> townVisits { get; set; }
	}

	public interface IUserProfile : IProfile {
		int userID { get; set; }
		int rank { get; set; }
		IGroupProfile group { get; set; }
		int groupRank { get; set; }
	}
}
