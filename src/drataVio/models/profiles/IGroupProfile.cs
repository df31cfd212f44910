/*
 * Group profiles come in two layers. IGroupProfile adds an id, a tag, a boss name and a member
 * count to the name and image from IProfile. IGroupProfileable extends it with detail such as
 * members keyed by int, achievements, profile text and group war totals.
 */
using System.Collections.Generic;
using drataVio.models.types;

namespace drataVio.models.profiles {
	public interface IGroupProfileable : IGroupProfile {
		int rankPoints { get; set; }
		Dictionary<int, Group.Member> members { get; set; }
		string profileText { get; set; }
		string motd { get; set; }
		bool applying { get; set; }
		bool searching { get; set; }
		List<Achievement> achievements { get; set; }
		int groupWarsTotal { get; set; }
		int groupWarsWon { get; set; }
	}

	public interface IGroupProfile : IProfile {
		int groupID { get; set; }
		string tag { get; set; }
		string bossName { get; set; }
		int numMembers { get; set; }
	}
}
