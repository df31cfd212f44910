/*
 * Fetches the user's battle list with a GET request, passing whether the user has unread battles.
 * Each entry's sector predicates pass sectorID to Constants.Sector.
 */
using System;
using System.Collections.Generic;
using drataVio.models;
using drataVio.models.profiles;

using Constants = drataVio.models.Constants;

namespace drataVio.core.actions {

	public class GetBattles : AbstractUpdate <GetBattles.Result> {

		public GetBattles () : base("getBattles", HttpMethod.Get) {
			// Sends true when numUnreadBattles is above zero. For example, 3 gives true and 0
			// gives false.
			AddField("hasUnreadBattles", Models.user.numUnreadBattles > 0);
		}

		public sealed class BattleEntry {
			public int battleID;
			public int sectorID;
			public DateTime dtEnd;
			public string role;
			public string result;
			public IProfile opponent;
			public int revengeID;

			/// <summary>
			/// These checks use the same Constants.Sector rules as GetBattleInfo.Result, so the
			/// list and the detail view classify a sector ID the same way.
			/// </summary>
			public bool IsChallenge () {
				return Constants.Sector.IsChallenge (sectorID);
			}
			public bool IsGroupWar () {
				return Constants.Sector.IsGroupWar (sectorID);
			}
			public bool IsRevenge () {
				return Constants.Sector.IsRevenge (sectorID);
			}
			public bool IsDuel () {
				return Constants.Sector.IsDuel (sectorID);
			}
			public bool IsTown () {
				return Constants.Sector.IsTown (sectorID);
			}

		}

		public sealed class Result : DefaultResult {
			public List<BattleEntry> battles;
		}
	}
}
