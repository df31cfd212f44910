/*
 * Holds the game's configuration tables and reads them from, or writes them to, a data file whose
 * name includes the app version. After deserialization it builds the ordered battle and defense
 * unit arrays from the unit table. It then subscribes a handler that fills each entry's sprites
 * once `ResourceHolder` raises its load event, and the handler ends by firing change notifications
 * for constants, town and user. The nested types describe single table entries and compute
 * localized text, prices, durations and unlock state from them and from the current user and town
 * in `Models`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models.profiles;
using scene;
using UnityEngine;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Object = UnityEngine.Object;

namespace drataVio.models
{
	public sealed class Constants : ChangeEventSource<Constants>
	{
		/// <summary>
		/// Because the app version is part of the name, a build reads only the file written by the
		/// same version; the wildcard pattern below covers the files of every version and is handed
		/// to `SaveOne` together with it.
		/// </summary>
		private static readonly string SERIALIZATION_FILE = "constants-" + App.APP_VERSION + ".data";
		private static readonly string ALL_SERIALIZATION_FILES = "constants*.data";

		/// <summary>
		/// The order here sets the order of `battleUnits`, because the join keeps the order of this
		/// outer array; index i pairs with index i of `_defenseUnits`.
		/// </summary>
		private static readonly string[]
			_battleUnits = { "trooper", "engineer", "support", "assault", "recon", "specops" };

		private static readonly string[] _defenseUnits = {
			"trooper2", "gunner", "support2", "assault2", "sniper", "response"
		};

		/// <summary>
		/// Each battle unit maps to its defense counterpart, and the next dictionary is the exact
		/// inverse. Both must change together with the two arrays above, or lookups such as the
		/// icon copy in `loadResources` throw `KeyNotFoundException`.
		/// </summary>
		private static readonly Dictionary<string, string> _battleUnit2defenseUnit = new Dictionary<string, string> {
			{ "trooper", "trooper2" },
			{ "engineer", "gunner" },
			{ "support", "support2" },
			{ "assault", "assault2" },
			{ "recon", "sniper" },
			{ "specops", "response" }
		};

		private static readonly Dictionary<string, string> _defenseUnit2battleUnit = new Dictionary<string, string> {
			{ "trooper2", "trooper" },
			{ "gunner", "engineer" },
			{ "support2", "support" },
			{ "assault2", "assault" },
			{ "sniper", "recon" },
			{ "response", "specops" }
		};

		public Game game;
		public Dictionary<string, Building> buildings;
		public Dictionary<string, Unit> units;
		public Dictionary<int, Achievement> achievements;
		public Dictionary<int, Quest> quests;
		public List<int> ranks;
		public Dictionary<string, UnitBonusItem> unitBonusItems;
		public Dictionary<string, UnitSkin> unitSkins;
		public Dictionary<string, BoosterItem> boosterItems;
		public Dictionary<string, PremiumItem> premiumItems;
		public Dictionary<string, DurationItem> durationItems;
		public List<UnitPosition> battlePositions;
		public List<UnitPosition> defensePositions;
		public Dictionary<string, TradeWare> tradeWares;
		public Dictionary<int, Outpost> outposts;
		public Dictionary<int, AvatarItem> avatarItems;
		public Dictionary<int, TownDecoration> townDecorations;
		public Dictionary<int, Dictionary<string, int>> townMapLoot;

		public int[] challengeRanks;
		public int[][] challengeUnits;
		public int[] challengeRankPoints;
		public Dictionary<string, int>[] challengeAwards;

		[JsonIgnore]
		public Dictionary<string, string> battleUnit2defenseUnit
		{
			get { return _battleUnit2defenseUnit; }
		}

		[JsonIgnore]
		public Dictionary<string, string> defenseUnit2battleUnit
		{
			get { return _defenseUnit2battleUnit; }
		}
		
		[JsonIgnore]
		public Unit[] battleUnits { get; internal set; }
		
		[JsonIgnore]
		public Unit[] defenseUnits { get; internal set; }

		[JsonIgnore]
		public List<Sprite> groupMemberStatusIcons { get; internal set; }

		[JsonIgnore]
		public Dictionary<int, Sprite> rankIcons { get; internal set; }

		[JsonIgnore]
		public Dictionary<string, Sprite> effectIcons { get; internal set; }

		public override Models.Types type
		{
			get { return Models.Types.con; }
		}

		/// <summary>
		/// A missing or unreadable file gives a fresh, empty instance: its tables are null,
		/// `OnDeserialized` has not run, `battleUnits` is null and no resource handler is
		/// subscribed.
		/// </summary>
		public static Constants TryReadFromFile()
		{
			Constants constants = new FileSerializer<Constants>().Load(SERIALIZATION_FILE);

			if (constants == null)
				return new Constants();

			return constants;
		}

		public void SaveToFile()
		{
			new FileSerializer<Constants>().SaveOne(SERIALIZATION_FILE, ALL_SERIALIZATION_FILES, this);
		}

		/// <summary>
		/// This throws if `rankIcons` is still null because resources have not loaded yet, or if
		/// the rank has no icon.
		/// </summary>
		public Sprite GetRankSprite(int rank)
		{
			return rankIcons[rank];
		}

		/// <summary>
		/// This runs after the deserializer fills the public fields, so `units` is already
		/// populated. The join drops any listed type that has no entry in `units`. If "recon" is
		/// missing, for example, `battleUnits` holds five units and its indices no longer line up
		/// with `defenseUnits`.
		/// </summary>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext ctx)
		{
			battleUnits = (from unitType in _battleUnits
			               join u in units.Values on unitType equals u.type
			               select u).ToArray();

			defenseUnits = (from unitType in _defenseUnits
			                join u in units.Values on unitType equals u.type
			                select u).ToArray();

			loadResources();
		}

		/// <summary>
		/// Each call adds one more anonymous handler to the static event and never removes it, so
		/// every handler assigns the sprites again each time the event is raised.
		/// </summary>
		public void loadResources()
		{
			ResourceHolder.LoadResourceEvent += delegate(ResourceHolder resources)
			{
				foreach (var unitIcon in resources.unitIconsNamed)
				{
					// Every key in `unitIconsNamed` must be a battle unit type, because its icon
					// is also copied to the paired defense unit through the mapping, and an
					// unknown key throws.
					units[unitIcon.Key].typeIcon = unitIcon.Value;
					units[_battleUnit2defenseUnit[unitIcon.Key]].typeIcon = unitIcon.Value;
				}

				foreach (var buildingImage in resources.buildingsNamed)
				{
					var building = buildings[buildingImage.Key];
					building.image = buildingImage.Value;

					var resource = building.resource;
					// Buildings with an empty resource get no effect icons. For a production
					// building with resource "x", the primary icon is the sprite "x" and the
					// secondary one is "xDepot". A storage building gets only "xDepot". Any other
					// class uses the sprite named after the building type instead.
					if (!string.IsNullOrEmpty(resource))
					{
						if (building.clazz == "production")
						{
							building.primaryEffectIcon = resources.resourcesNamed[resource];
							building.secondaryEffectIcon = resources.resourcesNamed[resource + "Depot"];
						}
						else if (building.clazz == "storage")
						{
							building.primaryEffectIcon = resources.resourcesNamed[resource + "Depot"];
						}
						else
						{
							building.primaryEffectIcon = resources.resourcesNamed[buildingImage.Key];
						}
					}
				}

				foreach (var buildingIcon in resources.buildingIconsNamed)
				{
					buildings[buildingIcon.Key].iconTransparent = buildingIcon.Value;
				}

				// The capacity is only a size hint taken from `resources.ranks`; the entries
				// themselves come from `ranksNamed`.
				rankIcons = new Dictionary<int, Sprite>(resources.ranks.Length);
				foreach (var rankIcon in resources.ranksNamed)
				{
					rankIcons.Add(rankIcon.Key, rankIcon.Value);
				}

				foreach (var unitIcon in resources.unitIconsNamed)
				{
					units[unitIcon.Key].typeIcon = unitIcon.Value;
				}

				foreach (var boosterIcon in resources.boosterIconsNamed)
				{
					boosterItems[boosterIcon.Key].icon = boosterIcon.Value;
				}

				// This expects at least three status sprites, in index order 0 to 2.
				groupMemberStatusIcons = new List<Sprite> {
					resources.groupMemberStatus[0],
					resources.groupMemberStatus[1],
					resources.groupMemberStatus[2]
				};

				foreach (var premiumItem in premiumItems.Values)
				{
					premiumItem.icon = resources.premiumIconsNamed[premiumItem.type];
				}

				// `durationItems` may be missing from the data; `premiumItems`, `unitBonusItems`
				// and `unitSkins` must be present, or the loops throw `NullReferenceException`.
				if (durationItems != null)
				{
					foreach (var durationItem in durationItems.Values)
					{
						durationItem.icon = resources.durationIconsNamed[durationItem.type];
					}
				}

				foreach (var unitBonusItem in unitBonusItems.Values)
				{
					unitBonusItem.image = resources.unitBonusImagesNamed[unitBonusItem.type];
					unitBonusItem.icon = resources.unitBonusIconsNamed[unitBonusItem.type];
				}

				foreach (var unitSkin in unitSkins.Values)
				{
					unitSkin.image = resources.unitSkinsNamed[unitSkin.type];
				}

				// The non-short-circuit `|=` makes sure all three `MaybeFireChanged` calls run,
				// and the combined flag tells `Models` whether any of them fired.
				var changed = ChangeEventSource<Constants>.MaybeFireChanged(this, null);
				changed |= ChangeEventSource<Town>.MaybeFireChanged(Models.town, null);
				changed |= ChangeEventSource<User>.MaybeFireChanged(Models.user, null);
				Models.MaybeFireChanged(changed);
			};
		}

		#region Helper Classes

		[Serializable]
		public sealed class Game
		{
			public int gameID = 213;
			public int sectorChangeCoins;
			public int duelChangeCoins;
			public int nextJobCoins;
			public int hofGroupsCoinsFirst;
			public int hofGroupsCoinsSecond;
			public int hofGroupsCoinsThird;
			public int hofGroupsCoinsTopTen;
			public int hofUsersCoinsFirst;
			public int hofUsersCoinsSecond;
			public int hofUsersCoinsThird;
			public int hofUsersCoinsTopTen;
			public int happeningCoinsFirst;
			public int happeningCoinsSecond;
			public int happeningCoinsThird;
			public int happeningCoinsTopTen;
			public int videoCoins;
			public int groupWarMaxDuration;
			public int groupWarMaxPoints;
			public int groupWarTickSeconds;
			public int revengeSeconds;
			public int resetAllTrainingCoins;
			public int resetUnitTrainingCoins;
			public int maxSkillPower;
			public int maxSkillHealth;
			public int maxSkillMedEvac;
			public string androidAppStore;
			public string iosAppStore;
			public string wpAppStore;

			/// <summary>
			/// Only Android gets `androidAppStore`; every other platform value falls through to
			/// `iosAppStore`.
			/// </summary>
			[JsonIgnore]
			public string storeUrl
			{
				get
				{
					switch (Application.platform)
					{
						case RuntimePlatform.Android:
							return androidAppStore;
						default:
							return iosAppStore;
					}
				}
			}
		}

		[Serializable]
		public sealed class Building
		{
			public string type;
			/// <summary>
			/// The empty defaults keep the string checks in `loadResources` from meeting null when
			/// the data leaves these fields out.
			/// </summary>
			public string clazz = string.Empty;
			public string resource = string.Empty;
			public int maxLevel;

			[JsonIgnore]
			public Sprite image;

			[JsonIgnore]
			public Sprite icon { get; internal set; }

			[JsonIgnore]
			public Sprite iconTransparent { get; internal set; }

			[JsonIgnore]
			public Sprite primaryEffectIcon { get; internal set; }

			[JsonIgnore]
			public Sprite secondaryEffectIcon { get; internal set; }
		}

		[Serializable] 
		public sealed class Unit
		{
			public string type;
			public string clazz;
			public int mainLevel;
			public int duration;
			public int health;
			public types.Ware costs;
			public Dictionary<string, int> power;

			[JsonIgnore]
			public Sprite typeIcon { get; internal set; }

			[JsonIgnore]
			public Sprite image { get; internal set; }

			/// <summary>
			/// The sprite is not returned. It is handed to the callback when the resource event is
			/// raised, looked up under the skin type, an underscore and the unit type. For example,
			/// skin "s" with unit "trooper" uses the key "s_trooper".
			/// </summary>
			public void GetSkinnedImage(UnitSkin skin, ResourceHolder.SpriteHelperDelegate spriteHelperDelegate)
			{
				ResourceHolder.LoadResourceEvent += delegate(ResourceHolder resources)
				{
					spriteHelperDelegate(resources.unitsNamed[skin.type + "_" + type]);
				};
			}

			/// <summary>
			/// A unit is unlocked once the town's "main" building reaches `mainLevel`; for example,
			/// `mainLevel` 5 with main at level 5 gives true.
			/// </summary>
			public bool IsUnlocked()
			{
				return Models.town.buildings["main"].level >= mainLevel;
			}

			public string GetTitle()
			{
				return Models.i18n.Get(string.Format("units_{0}_name", type));
			}

			/// <summary>
			/// With the "timeUnits" premium item, the duration is scaled by 1 + effect/100. For
			/// example, an effect of -20 turns 100 into 100 × 0.8 = 80. Without the item, the
			/// stored duration is returned unchanged.
			/// </summary>
			public double GetDuration()
			{
				var userHasTimeBonus = Models.user.premiumItems.ContainsKey("timeUnits");

				return userHasTimeBonus
				       	? duration*
				       	  (1 + 0.01*Models.con.premiumItems["timeUnits"].effects["time.units"])
				       	: duration;
			}
		}

		[Serializable]
		public sealed class Achievement
		{
			public int acvID;
			public string clazz;
			public string category;
			public string type;
			public string subtype;
			public List<int> stages;
			public List<int> scores;
			public List<int> coinRewards;

			public string GetTitle()
			{
				return Models.i18n.Get("acv_" + acvID + "_title");
			}

			/// <summary>
			/// Stage is 1-based and clamped to 1..`stages.Count`, so stage 0 reads `stages[0]`. An
			/// empty `stages` list throws. The text keyed by the stage number is tried first, and
			/// the generic text is the fallback. "N0" formats the number with group separators and
			/// no decimals.
			/// </summary>
			public string GetDescription(int stage)
			{
				var lang = "acv_" + acvID + "_text";
				if (stage < 1) stage = 1;
				if (stage > stages.Count) stage = stages.Count;

				var stageNum = stages[stage - 1];
				var stagenumStr = stageNum.ToString("N0");

				var desc = Models.i18n.TryGet(lang + "_" + stageNum, "stageNum", stagenumStr);

				return desc ?? Models.i18n.Get(lang, "stageNum", stagenumStr);
			}

			/// <summary>
			/// A single-entry list applies to every stage. Otherwise the list is indexed by stage
			/// directly, from 0, unlike the 1-based `GetDescription`. `GetScore` follows the same
			/// rule.
			/// </summary>
			public int GetReward(int stage)
			{
				return coinRewards.Count == 1 ? coinRewards[0] : coinRewards[stage];
			}

			public int GetScore(int stage)
			{
				return scores.Count == 1 ? scores[0] : scores[stage];
			}

			public string GetScoreText(int stage)
			{
				var score = GetScore(stage);

				// The singular label is used only when the score is exactly 1; 0 takes the plural.
				return string.Format("{0} {1}", score, score == 1 ? Models.i18n.Get("acv.points.sg") : Models.i18n.Get("acv.points.pl"));
			}

			public void GetIcon(ResourceHolder.SpriteHelperDelegate spriteHelperDelegate)
			{
				ResourceHolder.LoadResourceEvent += delegate (ResourceHolder resources) {
					spriteHelperDelegate(resources.achievementsNamed[acvID]);
				};
			}

			/// <summary>
			/// This returns null when the user has no entry for this achievement, because
			/// `TryGetValue` leaves the out value at its default.
			/// </summary>
			public User.UserAchievement GetUserAchievement()
			{
				User.UserAchievement achievement;
				Models.user.achievements.TryGetValue(acvID, out achievement);

				return achievement;
			}
		}

		[Serializable]
		public sealed class Quest
		{
			public int questID;
			public int acvID;
			public bool isDaily;
			public bool isLevel = true;
			public Dictionary<int, float> awards = new Dictionary<int, float>();

			public string GetTitle(int level)
			{
				string title = Models.i18n.Get("quest." + questID + ".title");
				if (isLevel)
				{
					title += " (" + level + ")";
				}
				return title;
			}

			public string GetDescription(int required)
			{
				return Models.i18n.Get("quest." + questID + ".description", "value", required.ToString("N0"));
			}

			/// <summary>
			/// Only quests with `acvID` 0 read `awards`, and they throw if the level has no award.
			/// Quests tied to an achievement always return 0.
			/// </summary>
			public float GetReward(int level)
			{
				float reward = 0f;
				if (acvID == 0)
				{
					reward = awards[level];
				}
				return reward;
			}

			public void GetIcon(ResourceHolder.SpriteHelperDelegate spriteHelperDelegate)
			{
				ResourceHolder.LoadResourceEvent += delegate (ResourceHolder resources) {
					spriteHelperDelegate(resources.questsNamed[questID]);
				};
			}
		}

		public sealed class UnitBonusItem
		{
			public string type;
			public Dictionary<string, double> effects;
			public int coin;
			public int sort;

			[JsonIgnore]
			public Dictionary<string, Sprite> effectIcons { get; internal set; }

			[JsonIgnore]
			public Sprite image { get; internal set; }

			[JsonIgnore]
			public Sprite icon { get; internal set; }
		}

		public sealed class UnitSkin
		{
			public string type;
			public string name;
			public int coin;
			public int sort;

			[JsonIgnore]
			public Sprite image { get; internal set; }
		}

		public sealed class BoosterItem
		{
			public string type;
			public int charges;
			public int coin;
			public Dictionary<string, double> effects;

			[JsonIgnore]
			public string title
			{
				get { return Models.i18n.Get(string.Format("booster_{0}_title", type)); }
			}

			[JsonIgnore]
			public string description
			{
				get { return Models.i18n.Get(string.Format("booster_{0}_description", type)); }
			}

			[JsonIgnore]
			public Sprite icon { get; internal set; }
		}

		public sealed class PremiumItem
		{
			public string type;
			public Dictionary<string, double> effects;
			public int coin;

			[JsonIgnore]
			public Sprite icon { get; internal set; }
		}

		public sealed class DurationItem
		{
			public string type;
			public int duration;
			public int coin;

			[JsonIgnore]
			public Sprite icon { get; internal set; }
		}

		public sealed class UnitPosition
		{
			public int position;
			public double effectValue;
		}

		public sealed class TradeWare
		{
			public int risk;
			public int revenue;
			public double average;
		}

		public class Outpost
		{
			public int outpostID;
			public string name;
			public int duration;
			public int speed; // percentage
		}

		public class AvatarItem
		{
			public int id;
			public string sex;
			public string slot;
			public int slotID;
			public string name;
			public int price;
			public DateTime? dtStart;
			public DateTime? dtEnd;

			/// <summary>
			/// Items count as equal only by `id`; this overload does not replace `object.Equals`.
			/// </summary>
			public bool Equals(AvatarItem item)
			{
				return id == item.id;
			}

			public override string ToString()
			{
				return sex + "." + slot + "." + slotID;
			}

			/// <summary>
			/// Both bounds are optional and inclusive, checked against server time: no start means
			/// it is already on sale, and no end means it never expires.
			/// </summary>
			public bool IsBuyable()
			{
				return (!dtStart.HasValue || dtStart.Value <= App.ServerNow) &&
					(!dtEnd.HasValue || dtEnd.Value >= App.ServerNow);
			}

			/// <summary>
			/// Owned items cost 0. For shirts and heads, the user's owned items in the same slot
			/// are counted. The price applies only once that count exceeds 2: with two owned
			/// shirts, a new shirt costs 0; with three, it costs the full price. Every owned item
			/// ID must exist in `Models.con.avatarItems`, or the lookup throws.
			/// </summary>
			public int GetUserPrice()
			{
				if (Models.user.avatarItems.ContainsKey(id))
				{
					return 0;
				}

				if (slot == "shirt" || slot == "head")
				{
					var count = 0;
					foreach (var avataritemID in Models.user.avatarItems.Keys)
					{
						count += (Models.con.avatarItems[avataritemID].slot == slot) ? 1 : 0;

						if (count > 2)
						{
							return price;
						}
					}
					return 0;
				}

				return price;
			}
		}

		public class TownDecoration
		{
			public int id;
			public int position;
			public string currency;
			public int price;
			public Dictionary<string, int> wares;

			public string GetName()
			{
				return Models.i18n.Get(string.Format("townDecoration_{0}_name", id));
			}
		}

		#endregion

		/// <summary>
		/// The ID ranges are town 0–9 and group war 200–209, both inclusive, duel exactly 500,
		/// revenge exactly 501, and challenge 1000 or higher with no upper limit. IDs outside
		/// these, such as negative ones, match no check.
		/// </summary>
		public static class Sector
		{
			public const int TOWN_SECTOR_START_ID = 0;
			public const int TOWN_SECTOR_END_ID = 9;
			public const int GROUPWAR_SECTOR_START_ID = 200;
			public const int GROUPWAR_SECTOR_END_ID = 209;
			public const int DUEL_SECTOR_ID = 500;
			public const int REVENGE_SECTOR_ID = 501;
			public const int CHALLENGE_SECTOR_START_ID = 1000;

			public static bool IsChallenge(int sectorID)
			{
				return sectorID >= CHALLENGE_SECTOR_START_ID;
			}

			public static bool IsGroupWar(int sectorID)
			{
				return sectorID >= GROUPWAR_SECTOR_START_ID && sectorID <= GROUPWAR_SECTOR_END_ID;
			}

			public static bool IsRevenge(int sectorID)
			{
				return sectorID == REVENGE_SECTOR_ID;
			}

			public static bool IsDuel(int sectorID)
			{
				return sectorID == DUEL_SECTOR_ID;
			}

			public static bool IsTown(int sectorID)
			{
				return sectorID >= TOWN_SECTOR_START_ID && sectorID <= TOWN_SECTOR_END_ID;
			}
		}
	}
}
