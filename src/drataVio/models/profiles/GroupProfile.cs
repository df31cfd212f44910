/*
 * Defines the basic group profile and a fuller group model in the prefabs namespace. Extension
 * methods answer questions about a group by comparing it against the current player and the global
 * group model. Opening a group page goes straight to the full-screen "group" overlay for the
 * player's own group. Any other group is first loaded with a GetGroup request and then passed to
 * the group pages controller.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using prefabs;
using scene.ui;
using UnityEngine;

namespace drataVio.models.profiles {
    public class GroupProfile : IGroupProfile
    {
        public string name { get; set; }
        public string image { get; set; }
        public void Accept(IProfileView view) => view.Visit(this as IGroupProfile);

        public int groupID { get; set; }
        public string tag { get; set; }
        public string bossName { get; set; }
        public int numMembers { get; set; }
    }


    public static class GroupHelpers
    {
        /// <summary>
        /// A group counts as mine only when the player has a group and the IDs match, so a profile
        /// with groupID 0 never matches.
        /// </summary>
        public static bool IsMyGroup(this IGroupProfile group) {
            return Models.user.hasGroup && group.groupID == Models.group.groupID;
        }

        public static bool IsBoss(this IGroupProfile group) {
            return IsMyGroup(group) && Models.group.GetBossID() == Models.user.userID;
        }

        public static string GroupText(this IGroupProfile group) {
            // With tag "AB" and name "Wolves" this yields "[AB] Wolves". Without a tag, the result
            // still starts with the separating space.
            string groupTag = string.IsNullOrEmpty(group.tag) ? string.Empty : $"[{group.tag}]";
            return $"{groupTag} {group.name}";
        }

        public static void DisplayProfile(this IGroupProfile group) {
            DisplayProfile(group.groupID);
        }

        public static bool CanEditGroup(this IGroupProfile group) {
            if (!group.IsMyGroup()) return false;
            // Editing is granted to the boss or a vice found in the member list; a player missing
            // from that list gets false.
            foreach (var m in Models.group.members.Values) {
                if (m.userID == Models.user.userID) {
                    if (m.boss || m.vice) return true;
                }
            }
            return false;
        }

        public static int GetBossID(this IGroupProfileable group) {
            // First throws InvalidOperationException when no member is flagged boss.
            return group.members.Values.First(v => v.boss).userID;
        }

        public static void DisplayProfile(int groupID) {
            // IDs of zero or below open nothing.
            if (groupID <= 0) return;
            if (Models.user.hasGroup && Models.group.groupID == groupID) {
                UiController.overlay.ShowFullscreen("group");
            }
            else {
                new GetGroup(groupID).Run(result => {
                    UiController.overlay.ShowFullscreen<prefabs.GroupPagesController>(
                        "group",
                        p => p.ShowGroup(result.group));
                });
            }
        }
    }
}

namespace prefabs {
public class GroupProfileModel : GroupProfile, IGroupProfileable {
    public int rankPoints { get; set; }
    public Dictionary<int, Group.Member> members { get; set; }
    public string profileText { get; set; }
    public string motd { get; set; }
    public bool applying { get; set; }
    public bool searching { get; set; }
    public List<Achievement> achievements { get; set; }
    public int groupWarsTotal { get; set; }
    public int groupWarsWon { get; set; }
}
}
