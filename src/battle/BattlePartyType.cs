/*
 * Serializable side of a battle, with explicit values 0 for OWN and 1 for OPPONENT.
 */
using System;

namespace battle {
	[Serializable]
	public enum BattlePartyType {
		OWN = 0,
		OPPONENT = 1
	}
}
