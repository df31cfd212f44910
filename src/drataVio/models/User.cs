/*
 * Holds the current player's state and exposes it through the shared profile interfaces, so the
 * views that show other players can show this one too. Profile members such as built buildings,
 * group, group rank and decorations are computed on each read, from this object's dictionaries or
 * from the global town and group models. Assigning any of them throws NotImplementedException.
 * Other getters pick the active unit bonus and skin, count pending friend requests, and turn rank
 * points into a percentage toward the next rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using drataVio.models.profiles;
using drataVio.models.types;

namespace drataVio.models {
    public sealed class User : ChangeEventSource<User>, IProfile, IUserProfile, IUserProfileable
    {
        public const int USERNAME_MIN_LENGTH = 3;
        public const int USERNAME_MAX_LENGTH = 32;

        /* IProfile */
        public string name { get; set; }
        public string image { get; set; }
        public void Accept(IProfileView view) => view.Visit((IUserProfile) this);

        /* IUserProfile */
        public int userID { get; set; }
        public int rank { get; set; }

        /* IUserProfileable */
        public List<int> townDecorations {
            // Keeps only decorations flagged true in the inventory and returns their IDs as a new
            // list on each read.
            get => townDecorationInventory.Where(e => e.Value).Select(e => e.Key).ToList();
            set => throw new NotImplementedException();
        }

        public Dictionary<string, DateTime> townVisits {
            // Returns a fresh empty dictionary on every read, so changes made to the returned
            // object are not kept.
            get => new Dictionary<string, DateTime>();
            set => throw new NotImplementedException();
        }

        public List<string> builtBuildings {
            // Lists the keys of town buildings whose level is above zero, reading the global town
            // model each time.
            get => Models.town.buildings.Where(e => e.Value.level > 0).Select(e => e.Key).ToList();
            set => throw new NotImplementedException();
        }

        public IGroupProfile group {
            get => hasGroup ? (IGroupProfile) Models.group : null;
            set => throw new NotImplementedException();
        }

        public int groupRank {
            // Reads this user's entry from the group member dictionary keyed by userID. Without a
            // group it returns 0 and never touches the dictionary.
            get => hasGroup ? Models.group.members[userID].groupRank : 0;
            set => throw new NotImplementedException();
        }

        public int groupID {
            get => Models.group.groupID;
            set => throw new NotImplementedException();
        }

        public string groupImage {
            get => Models.group.image ?? String.Empty;
            set => throw new NotImplementedException();
        }

        public List<Achievement> latestAchievements {
            get {
                // Picks achievements with a stage above zero, newest dtDone first, at most three.
                // Entries with a null dtDone sort after all dated ones in descending order.
                return achievements.Values
                    .Where(x => x.stage > 0)
                    .OrderByDescending(x => x.dtDone)
                    .Take(3)
                    .Cast<Achievement>()
                    .ToList();
            }
            set => throw new NotImplementedException();
        }

        public string friendStatus {
            // The current player's own profile always reports no friendship state.
            get => "none";
            set => throw new NotImplementedException();
        }

        public int iteration { get; set; }

        public bool hasGroup {
            get {
                // Membership is inferred only from the group model having a positive groupID, so 0
                // or a negative ID means no group.
                return Models.group.groupID > 0;
            }
        }

        public string currentUnitBonus {
            get {
                // Returns the key of the first entry flagged true in the dictionary's enumeration
                // order, or "default" when none is set. currentUnitSkin works the same way, with
                // "alpha" as its fallback.
                foreach (var v in unitBonusItems) {
                    if (v.Value) {
                        return v.Key;
                    }
                }
                return "default";
            }
        }
        public string currentUnitSkin {
            get {
                foreach (var v in unitSkins) {
                    if (v.Value) {
                        return v.Key;
                    }
                }
                return "alpha";
            }
        }

        // Level specific stuff it's here because hmmm...
        public int rankProgress {
            get {
                var ranks = Models.con.ranks;
                // ranks[rank - 1] is the point total where the current rank starts (0 at rank 0),
                // and ranks[rank] is where the next rank begins. Example: rank 2, ranks[1] = 300,
                // ranks[2] = 600 and rankPoints = 450 give (450 - 300) / 300 * 100 = 50.
                double prevpoints = rank == 0 ? 0 : ranks[rank - 1];
                double rankNeeded = ranks[rank] - prevpoints;
                // Capping at rankNeeded keeps the result at most 100 when points pass the next
                // threshold. The int cast truncates, so 99.9 becomes 99.
                double rankAchived = Math.Min(rankPoints - prevpoints, rankNeeded);
                return (int)(rankAchived / rankNeeded * 100);
            }
        }

        public int GetOpenFriendRequests() {
            // Counts friend entries whose status is exactly "pending".
            return friendList.Sum(f => f.status == "pending" ? 1 : 0);
        }

        public bool CanJoinGroup() {
            // Joining and creating a group share one requirement: the radome building must have a
            // level above zero.
            return Models.town.buildings["radome"].level > 0;
        }

        public bool CanCreateGroup() {
            return Models.town.buildings["radome"].level > 0;
        }

        public override Models.Types type => Models.Types.user;

        #region values
        public int rankPoints;
        public string email;
        public int coin;
        public bool hasEmail;
        public bool hasFacebook;
        public int numUnreadMessages;
        public int numUnreadAchievements;
        public int numUnreadQuests;
        public int numUnreadNews;
        public int numUnreadBattles;
        public List<Friend> friendList;
        public Dictionary<int, UserAchievement> achievements;
        public Dictionary<int, UserQuest> quests;
        public Dictionary<string, bool> premiumItems;
        public Dictionary<string, DateTime> durationItems;
        public Dictionary<string, bool> unitBonusItems;
        public Dictionary<string, bool> unitSkins;
        public Dictionary<string, int> boosterItems;
        public Dictionary<string, bool> settings;
        public List<string> tutorial;
        public Dictionary<int, bool> avatarItems;
        public int changeOpponentToken;


        #endregion
        public XmasEvent xmasEvent;

        public Dictionary<int, bool> townDecorationInventory;
        public bool hasPlayAccount;

        public bool bannedFromChat;

        public bool mustAcceptTerms;

        // challenge
        public int challengeLevel;
        public int challengeRank;
        public int challengeRankPoints;

        /// <summary>
        /// Adds the player's progress values and completion time to an achievement;
        /// latestAchievements sorts by dtDone.
        /// </summary>
        public sealed class UserAchievement : Achievement {
            public int progress;
            public int offset;
            public int required;
            public DateTime? dtDone;
        }

        public sealed class UserQuest : Quest {
            public int progress;
            public int required;
            public DateTime? dtEnd;
        }

        /// <summary>
        /// Friend entry in friendList; GetOpenFriendRequests compares its status against "pending".
        /// </summary>
        public sealed class Friend : UserProfile {
            public bool online;
            public string status;
            public int iteration;
        }

        public sealed class XmasEvent {
            public int stars;
            public int starsNeeded;
        }
    }
}
