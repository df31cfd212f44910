/*
 * Concrete profile classes. The admin profile has a localized fixed name and a fixed image, and
 * its setters discard values. The user profile has settable basic fields, and its extended form
 * adds the full set of settable fields that profile pages read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace drataVio.models.profiles
{
    public class AdminProfile : IAdminProfile
    {
        public string name
        {
            get { return Models.i18n.Get("admin"); }
            set { }
        }

        public string image
        {
            get { return "1.1.1"; }
            set { }
        }

        /// <summary>
        /// Dispatches as an admin profile, so ProfileSelector and ProfileRenderer call their admin
        /// handler.
        /// </summary>
        public void Accept(IProfileView view) => view.Visit((IAdminProfile) this);
    }

    public class UserProfile : IProfile, IUserProfile
    {
        public string name { get; set; }
        public string image { get; set; }
        public void Accept(IProfileView view) => view.Visit((IUserProfile) this);
        public int userID { get; set; }
        public int rank { get; set; }
        public IGroupProfile group { get; set; }
        public int groupRank { get; set; }
    }

    public class UserProfileable : UserProfile, IUserProfileable
	{
		public List<drataVio.models.types.Achievement> latestAchievements {get; set;}
        public string friendStatus { get; set; }
        public int iteration { get; set; }
        public List<int> townDecorations { get; set; }
        public Dictionary<string, DateTime> townVisits { get; set; }
        public List<string> builtBuildings { get; set; }
    }
}
