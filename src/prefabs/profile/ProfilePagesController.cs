using drataVio.models.profiles;
using UnityEngine;

namespace prefabs.profile
{
    public class ProfilePagesController : FullscreenWindow
    {
        public IUserProfileable user { get; private set; }

        public void SetUser(IUserProfileable user) { this.user = user; }
        public void ShowProfile() { }
        public void ShowProfile(IUserProfileable user) { SetUser(user); ShowProfile(); }
        public void ShowAchievements() { }
        public void ShowMedals() { }
        public void ShowAvatar() { }
    }
}
