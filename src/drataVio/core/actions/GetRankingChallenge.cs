/*
 * Fetches the challenge ranking with a GET request. It returns two lists: the range around the
 * player and the top players.
 */
using System;
using System.Collections.Generic;
using drataVio.models.profiles;

namespace drataVio.core.actions {

	public sealed class GetRankingChallenge : AbstractUpdate <GetRankingChallenge.Result> {

		public GetRankingChallenge () :
			base("getRankingChallenge", HttpMethod.Get, ADDITIONAL_MAPPINGS) {
		}

		/// <summary>
		/// Reuses GetRanking.UserRankProfile for "userRank", so entries here carry the same
		/// position, score and challengeRank fields.
		/// </summary>
		private static readonly Dictionary<string, Type>
			ADDITIONAL_MAPPINGS = new Dictionary<string, Type> () {
				{ "userRank", typeof(GetRanking.UserRankProfile) }
			};
		
		public sealed class Result : DefaultResult {
			public List<IProfile> myRangeRanking;
			public List<IProfile> topPlayersRanking;
		}
	}
}
