/*
 * Serializable state of a unit item: not bought, bought, or active.
 */
using System;

[Serializable]
public enum UnitItemState {
	NOT_BOUGHT,
	BOUGHT,
	ACTIVE,
}
