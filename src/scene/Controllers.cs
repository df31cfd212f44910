/*
 * Static shortcuts that read each scene controller from GameController.instance on every access,
 * so they follow whichever instance last ran Awake and throw a NullReferenceException if none has
 * yet.
 */
using drataVio.map;
using drataVio.town;
using battle;

namespace scene {

	// helper class for accessing controllers
	public static class Controllers {
		public static BattleController battle => GameController.instance.battle;
		public static TownController town => GameController.instance.town;
		public static NpcTownController npc => GameController.instance.npc;
		public static ChallengeTownController challenge => GameController.instance.challenge;
		public static GroupWarTownController groupWar => GameController.instance.groupWar;
		public static MapController map => GameController.instance.map;
	}

}
