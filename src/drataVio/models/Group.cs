/*
 * Models a player group with its profile data, members, applicants and group war state, and checks
 * the current user's rights through a flag mask. Members and applicants build on `UserProfile`.
 * War sectors look up their running battles in the map model, and the war end time comes from the
 * constants.
 */
using System;
using System.Collections.Generic;
using drataVio.core;
using drataVio.models.profiles;
using drataVio.models.types;
using Object = UnityEngine.Object;

namespace drataVio.models
{
	public class Group : ChangeEventSource<Group>, IGroupProfileable
	{
		/// <summary>
		/// The values are bit flags, so several rights combine with `|` into one `userRights` mask.
		/// </summary>
		[Flags] public enum Rights
		{
			NONE = 0,
			WRITE_MAIL = 1 << 0, // 1 (Rechte lesen, Nachrichten an Gruppenmitglieder senden)
			QUEUE_WAR = 1 << 1, // 2 (Für Gruppenkrieg eintragen, austragen, Kämpfe starten)
			EDIT_GROUP = 1 << 2, // 4 (Gruppeneinstellungen ändern, Mitglieder entfernen, Mutterhafen verleihen, Dorf aufgeben)
			EDIT_MEMBER = 1 << 3, // 8 (Mitgliederränge festlegen)
			DELETE_GROUP = 1 << 4, // 16 (Gruppe auflösen)
		};

		public const int MAX_MEMBERS = 20;
		public const int NAME_MIN_LENGTH = 3;
		public const int NAME_MAX_LENGTH = 32;
		public const int TAG_MIN_LENGTH = 2;
		public const int TAG_MAX_LENGTH = 4;

		public int level;
		public int numUnreadMessages;
		public List<Applicant> applicants;
		public int numUnreadApplications;
		public GroupWarRegistration groupWarRegistration;
		public GroupWar groupWar;
		public Rights userRights;

		public void Accept(IProfileView view)
		{
			// The cast selects the group overload of `Visit`.
			view.Visit((IGroupProfile)this);
		}

		public class MemberStats
		{
			public Nullable<DateTime> lastOnline;
			public int numWars;
			public int numSectors;
			public int numBest;
			public int numDangerous;
			public int numActive;
			public int offensiveUnits;
			public int defensiveUnits;
		}

		public class Member : UserProfile
		{
			/// <summary>
			/// `new` hides the base members, so code holding a `UserProfile` reference still reads
			/// the base value rather than this rank-based one. Rank 1 is boss and rank 2 is vice.
			/// </summary>
			public new bool boss { get { return groupRank == 1; } }

			public new bool vice { get { return groupRank == 2; } }

			public bool online;
			public bool applicant;
			public Nullable<DateTime> dtJoin;
			public MemberStats stats;
		}

		public sealed class Applicant : UserProfile
		{
			public String message;
		}

		public class GroupWarRegistration
		{
			public IUserProfile member;
			public DateTime dt;
		}

		public class GroupWar
		{
			public const int MIN_MEMBERS = 3;

			public class Sector
			{
				public int sectorID;
				public IProfile owner;
				public int state = 100;
				public String unitBonus;
				public String unitSkin;
				public int points;
				public Dictionary<string, int> units;
				public Dictionary<string, int> positions;
				public Nullable<DateTime> dtBattleEnd;
				public DateTime dtConquer;
				public int nextState;
				public Nullable<DateTime> dtNextState;

				/// <summary>
				/// A battle counts as active only while its end time lies in the future and the map
				/// also lists it under this sector ID.
				/// </summary>
				public bool IsBattleActive()
				{
					return dtBattleEnd.HasValue && dtBattleEnd.Value > App.ServerNow && Models.map.activeBattles.ContainsKey(sectorID);
				}

				public Map.ActiveBattle GetActiveBattle()
				{
					return IsBattleActive() ? Models.map.activeBattles[sectorID] : null;
				}
			}

			public int warID;
			public DateTime dtStart;
			public IGroupProfile opponent;
			public int points;
			public int opponentPoints;
			public Sector[] sectors;

			/// <summary>
			/// The end time is the start plus the configured maximum duration in seconds; for
			/// example, a start of 12:00 with 3600 gives 13:00.
			/// </summary>
			[Newtonsoft.Json.JsonIgnore]
			public DateTime dtEnd { get { return dtStart + TimeSpan.FromSeconds(Models.con.game.groupWarMaxDuration); } }
		}

		#region IProfileable Impl

		public int groupID { get; set; }

		public string image { get; set; }

		public string name { get; set; }

		public string tag { get; set; }

		public string bossName { get; set; }

		public int numMembers { get; set; }

		public int rankPoints { get; set; }

		public Dictionary<int, Member> members { get; set; }

		public string profileText { get; set; }

		public string motd { get; set; }

		public bool applying { get; set; }

		public bool searching { get; set; }

		public List<Achievement> achievements { get; set; }

		public int groupWarsTotal { get; set; }

		public int groupWarsWon { get; set; }

		#endregion

		public override Models.Types type
		{
			get { return Models.Types.group; }
		}

		/// <summary>
		/// Every bit in `right` must be set: asking for `QUEUE_WAR | EDIT_GROUP` fails if either
		/// bit is missing.
		/// </summary>
		public bool HasUserRight(Rights right)
		{
			return (userRights & right) == right;
		}

		public bool CanRegisterForGroupWar()
		{
			// Withdrawing needs only the right, not the member count.
			return numMembers >= GroupWar.MIN_MEMBERS && HasUserRight(Rights.QUEUE_WAR);
		}

		public bool CanUnregisterFromGroupWar()
		{
			return HasUserRight(Rights.QUEUE_WAR);
		}
	}
}
