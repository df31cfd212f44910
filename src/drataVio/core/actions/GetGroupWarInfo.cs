/*
 * Fetches one group war by ID. It holds both groups' member stats and derives the war's state and
 * award winners from them. A war counts as active while dtEnd is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.models.profiles;

namespace drataVio.core.actions {

	public class GetGroupWarInfo : AbstractUpdate <GetGroupWarInfo.Result> {
		
		public GetGroupWarInfo (int warID) : base("getGroupWarInfo", HttpMethod.Get) {
			AddField("warID", warID);
		}
		
		public class Result : DefaultResult {
			public GroupWarInfo warInfo;
		}
		
		public class GroupWarInfo {
			public int warID;
			public DateTime dtStart;
			public DateTime? dtEnd;
			public GroupProfile opponent;
			
			public int hofPoints;
			public int opponentHofPoints;
			
			public int points;
			public int opponentPoints;
			
			public List<GroupWarMemberStats> members;
			public List<GroupWarMemberStats> opponentMembers;
			
			public bool IsVictory () {
				// Requires the war to be over and a strictly higher score. For example, 10 to 10
				// after the end gives false, and 12 to 10 gives true.
				return !IsActive () && points > opponentPoints;
			}
			public bool IsActive () {
				return !dtEnd.HasValue;
			}
			
			/// <summary>
			/// Joins our members and the opponent's members into one sequence, so each award below
			/// may name a player from either side.
			/// </summary>
			private IEnumerable<GroupWarMemberStats> allMembers {
				get {
					// Concat reads both lists, so a null list throws here.
					return members.Concat (opponentMembers);
				}
			}
			
			/// <summary>
			/// The award with the highest points.
			/// </summary>
			public GroupWarMemberStats GetMVP () {
				return allMembers.MaxBy (x => x.points);
			}
			public GroupWarMemberStats GetMostDangerous () {
				return allMembers.MaxBy (x => x.killed);
			}
			public GroupWarMemberStats GetMostActive () {
				return allMembers.MaxBy (x => x.ops);
			}
		}
		
		public class GroupWarMemberStats {
			public UserProfile profile;
			public int points;
			public int killed;
			public int lost;
			public int ops;
		}
	}
}
