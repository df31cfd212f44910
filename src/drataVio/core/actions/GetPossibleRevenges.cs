/*
 * Fetches the battles that can still be avenged with a GET request. Each entry has its deadline,
 * the role and result, a group-war flag, and the opponent.
 */
using System;
using System.Collections.Generic;
using drataVio.models.profiles;

namespace drataVio.core.actions {

	public class GetPossibleRevenges : AbstractUpdate <GetPossibleRevenges.Result> {

		public GetPossibleRevenges () : base("getPossibleRevenges", HttpMethod.Get) {
		}

		public sealed class RevengeEntry {
			public int battleID;
			public DateTime dtRevengeEnd;
			public string role;
			public string result;
			public bool isGroupWar;
			
			public IProfile opponent;
			public int revengeID;
		}

		public sealed class Result : DefaultResult {
			public List<RevengeEntry> battles;
		}
	}
}
