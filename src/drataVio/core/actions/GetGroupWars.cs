using System;
using System.Collections.Generic;
using drataVio.models.profiles;

namespace drataVio.core.actions {

	/// <summary>
	/// Fetches the group's war list with a GET request.
	/// </summary>
	public sealed class GetGroupWars : AbstractUpdate <GetGroupWars.Result> {
	
		public GetGroupWars () : base("getGroupWars", HttpMethod.Get) {
		}
	
		public class Result : DefaultResult {
			public List<GroupWarEntry> groupWars;
		}
	
		public class GroupWarEntry {
			public int warID;
			public GroupProfile opponent;
			public DateTime dtStart;
			public DateTime? dtEnd;
			public int points;
			public int opponentPoints;
	
			/// <summary>
			/// Same rule as GetGroupWarInfo.IsVictory: the war must have ended, and a tie is not a
			/// win.
			/// </summary>
			public bool IsVictory () {
				return dtEnd.HasValue && points > opponentPoints;
			}
	
			public bool IsActive () {
				return !dtEnd.HasValue;
			}
		}
	}
}
