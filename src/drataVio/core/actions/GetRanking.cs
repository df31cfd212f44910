/*
 * Fetches a ranking list of one RankingType, optionally around the player and for a chosen month
 * index. RankingType fixes the set of valid type strings, and FromString turns them back into
 * shared instances. ADDITIONAL_MAPPINGS passes the base the profile subclasses declared here,
 * which carry position and score fields.
 */
using System;
using System.Collections.Generic;
using drataVio.models.profiles;

namespace drataVio.core.actions {

	public sealed class GetRanking : AbstractUpdate <GetRanking.Result> {

		/// <summary>
		/// Defaults: no player range and month index 0.
		/// </summary>
		public GetRanking (RankingType type, bool showPlayerRange = false, int yearMonthIndex = 0) :
			base("getRanking", HttpMethod.Get, ADDITIONAL_MAPPINGS) {
			// Sends the type's string form, for example "groupHof" for GROUP_HOF.
			AddField("type", type.ToString ());
			AddField("yearMonthIndex", yearMonthIndex);
			AddField("showPlayerRange", showPlayerRange);
		}

		/// <summary>
		/// A static field, so it is set before any instance is built and can be passed in the base
		/// constructor call. It pairs the "userRank" and "groupRank" keys with the types below.
		/// </summary>
		private static readonly Dictionary<string, Type>
			ADDITIONAL_MAPPINGS = new Dictionary<string, Type> () {
				{ "userRank", typeof(UserRankProfile) },
				{ "groupRank", typeof(GroupRankProfile) },
			};

		/// <summary>
		/// Has a private constructor, so the seven static fields are the only instances. Because of
		/// that, reference equality works for comparing types.
		/// </summary>
		public sealed class RankingType {

			private readonly string _type;
			private readonly bool _isHof;

			/// <summary>
			/// isHof defaults to false. The static fields below all pass it explicitly.
			/// </summary>
			private RankingType (string type, bool isHof=false) {
				_type = type;
				_isHof = isHof;
			}

			public static readonly RankingType BATTLE = new RankingType ("battle", false);

			public static readonly RankingType HOF = new RankingType ("hof", true);

			public static readonly RankingType CHALLENGE = new RankingType ("challenge", false);

			public static readonly RankingType TOWN = new RankingType ("town", false);

			public static readonly RankingType GROUP = new RankingType ("group", false);

			public static readonly RankingType GROUP_HOF = new RankingType ("groupHof", true);

			/// <summary>
			/// One of three types with the HOF flag set, along with HOF and GROUP_HOF.
			/// </summary>
			public static readonly RankingType HAPPENING = new RankingType ("happening",true);

			public bool IsHof () {
				return _isHof;
			}

			public override string ToString () {
				return _type;
			}

			/// <summary>
			/// Exact inverse of ToString for all seven types. The match is case-sensitive, so
			/// "Battle" throws ArgumentException.
			/// </summary>
			public static RankingType FromString (string type) {
				switch(type) {
					case "battle":
						return BATTLE;
					case "hof":
						return HOF;
					case "challenge":
						return CHALLENGE;
					case "town":
						return TOWN;
					case "group":
						return GROUP;
					case "groupHof":
						return GROUP_HOF;
					case "happening":
						return HAPPENING;
					default:
						throw new ArgumentException ("type = " + type);
				}
			}
		}

		public sealed class GroupRankProfile : GroupProfile {
			public int position;
			public int score;
		}
		
		public sealed class UserRankProfile : UserProfile {
			public int position;
			public int score;
			public int challengeRank;
		}

		public sealed class Result : DefaultResult {
			public string type;
			public List<IProfile> ranking;
			public IProfile player;
			public bool showPlayerRange;

			/// <summary>
			/// Initialised empty, so it is never null even if nothing fills it.
			/// </summary>
			public List<IProfile> leaders = new List<IProfile> ();

			public int yearMonthIndex;
			public List<string> yearMonth;
		}
	}
}
