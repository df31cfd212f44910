/*
 * A duel carries the opponent, its units, positions, wares, bonus and skin, and finds its running
 * battle among the map's active battles under the fixed duel sector ID, returning null when none
 * is registered.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.models.profiles;
using drataVio.models.types;
using UnityEngine;

namespace drataVio.models
{
	public sealed class Duel
	{
		public IUserProfileable opponent;
		public Dictionary<string, int> units;
		public Dictionary<string, int> positions;
		public Ware wares;
		public string unitBonus;
		public string unitSkin;

		public bool IsBattleActive()
		{
			return Models.map.activeBattles.ContainsKey(Constants.Sector.DUEL_SECTOR_ID);
		}

		public Map.ActiveBattle GetActiveBattle()
		{
			if (!IsBattleActive())
			{
				return null;
			}
			return Models.map.activeBattles[Constants.Sector.DUEL_SECTOR_ID];
		}
	}
}
