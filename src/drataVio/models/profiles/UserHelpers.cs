/*
 * Extension methods for user profiles: a check for ownership by the current player, the rank icon
 * and localized rank text, the group text, and opening the full-screen profile page.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using Newtonsoft.Json;
using prefabs;
using prefabs.profile;
using scene.ui;
using UnityEngine;

namespace drataVio.models.profiles {
  public static class UserHelpers
	{
		public static bool IsMyUser(this IUserProfile user) {
            return user.userID == Models.user.userID;
        }

        public static Sprite RankIcon(this IUserProfile user) {
            return Models.con.GetRankSprite(user.rank);
        }
        
        /// <summary>
        /// Builds the translation key from the rank number; for example, rank 4 looks up "rank_4".
        /// </summary>
        public static string RankText(this IUserProfile user) {
            return Models.i18n.Get($"rank_{user.rank}");
        }

        public static string GroupText(this IUserProfile user) {
            return user.@group == null ? Models.i18n.Get("profile.noGroup") : user.@group.GroupText();
        }
    
		public static void DisplayProfile(this IUserProfile user) {
		    // A profile that already carries the full data opens directly; a basic one is reopened
		    // by userID.
		    var userProfileable = user as IUserProfileable;
		    if (userProfileable == null) DisplayProfile(user.userID);
            else ShowProfileWindow(userProfileable);
		}

        public static void DisplayProfile(int userID) {
            // IDs of zero or below open nothing. The current player is shown from the local model
            // without a request, and others are first fetched with GetUser.
            if (userID <= 0) return;
            if (Models.user.userID == userID) {
                ShowProfileWindow(Models.user);
            }
            else {
                new GetUser(userID).Run(result => {
                    ShowProfileWindow(result.user);
                });
            }
        }

        public static void ShowProfileWindow(IUserProfileable user) {
            UiController.overlay.ShowFullscreen<ProfilePagesController>(
                "profile",
                p => p.ShowProfile(user));
        }
	}
}
