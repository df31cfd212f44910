/*
 * Fetches one battle by ID with a GET request. The result holds both profiles, the start and end
 * time, the winner, and a Battle record with each side's team, the loot, rank points and the list
 * of turns. Result's sector predicates pass sectorID to the matching Constants.Sector check, so
 * the battle kind comes from the sector ID alone.
 */
using System;
using System.Collections.Generic;
using drataVio.models.profiles;
using drataVio.models.types;

using Constants = drataVio.models.Constants;

namespace drataVio.core.actions {

	public sealed class GetBattleInfo : AbstractUpdate <GetBattleInfo.Result> {
		
		public GetBattleInfo (int battleID) : base("getBattleInfo", HttpMethod.Get) {
			AddField("battleID", battleID);
		}
		
		/// <summary>
		/// One side's setup and outcome. The unit dictionaries are keyed by string; startUnits
		/// holds counts at the start and endUnits counts at the end.
		/// </summary>
		public sealed class BattleTeam {
			public Dictionary<string, int> startUnits;
			public Dictionary<string, int> endUnits;
			public List<string> boosters;
			public Dictionary<string, int> positions;
			public string unitBonus;
			public string unitSkin;
		}
		
		public sealed class Battle {
			public BattleTeam attacker;
			public BattleTeam defender;
			/// <summary>
			/// Sent with the battle data; the code here does not read it.
			/// </summary>
			public int medEvac;
			public Ware loot;
			public int rankPoints;
			public List<TurnStruct> turns;
		}
		
		/// <summary>
		/// The two IProfile fields hold the interface type, so any profile implementation can fill
		/// them.
		/// </summary>
		public sealed class Result : DefaultResult {
			public int battleID;
			public int sectorID;
			public string winner;
			public int revengeID;
			public IProfile attacker;
			public IProfile defender;
			public Battle battle;
			public DateTime dtStart;
			public DateTime dtEnd;

			/// <summary>
			/// Each predicate depends only on sectorID. Which of them are true for a given ID
			/// depends on the Constants.Sector rules.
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
		
		/// <summary>
		/// A struct; each element of turns is one of these.
		/// </summary>
		public struct TurnStruct {
			public List<int[]> a;
			public List<int[]> d;
		}
	}
}
