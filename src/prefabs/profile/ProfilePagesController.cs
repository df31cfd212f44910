using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.ui;
using UnityEngine;

namespace prefabs.profile
{
    /// <summary>
    /// Fullscreen window (tag "profile") with the profile, achievements, medals and avatar pages of
    /// one user; one page shows at a time.
    /// </summary>
    public class ProfilePagesController : FullscreenWindow
    {
        public ProfilePageController profilePage;
        public MedalsPageController medalsPage;
        public AvatarPageController avatarPage;

        public GameObject achievementsPage;
        public GameObject achievementsContainer;
        public ProfileAchievement achievementPrefab;

        public IUserProfileable user { get; private set; }

        private GameObject _activePage;
        private GOPool<ProfileAchievement> _acvPool;

        private void OnEnable()
        {
            Models.AddListener(Models.Types.user, OnUserChanged);
            Models.AddListener(Models.Types.group, OnGroupChanged);
        }

        private void OnDisable()
        {
            Models.RemoveListener(OnUserChanged);
            Models.RemoveListener(OnGroupChanged);
        }

        /// <summary>
        /// Only the own profile follows the user model; other users change through SetUser.
        /// </summary>
        private void OnUserChanged()
        {
            if (user != null && user.IsMyUser())
            {
                user = Models.user;
                RefreshUser();
            }
        }

        private void OnGroupChanged()
        {
            var page = ActivePage();
            if (page != null)
                page.RefreshGroup();
        }

        public void SetUser(IUserProfileable user)
        {
            this.user = user;
            RefreshUser();
        }

        public void ShowProfile()
        {
            ShowPage(profilePage.gameObject);
        }

        public void ShowProfile(IUserProfileable user)
        {
            this.user = user;
            ShowProfile();
        }

        /// <summary>
        /// Achievements are only shown for the own user, so the menu can open them directly.
        /// </summary>
        public void ShowAchievements()
        {
            user = Models.user;
            ShowPage(achievementsPage);
            if (Models.user.numUnreadAchievements > 0)
                new MarkAchievementsRead().Run();
        }

        public void ShowMedals()
        {
            ShowPage(medalsPage.gameObject);
        }

        public void ShowAvatar()
        {
            ShowPage(avatarPage.gameObject);
        }

        public void Close()
        {
            UiController.overlay.HideFullscreen();
        }

        /// <summary>
        /// Activates the window itself first: it is still hidden while the fullscreen controller
        /// runs its init, and the pages need their Awake (with _parent and user set) before they
        /// refresh.
        /// </summary>
        private void ShowPage(GameObject page)
        {
            profilePage._parent = medalsPage._parent = avatarPage._parent = this;
            _activePage = null;
            gameObject.SetActive(true);
            foreach (var p in new[] { profilePage.gameObject, achievementsPage, medalsPage.gameObject, avatarPage.gameObject })
                p.SetActive(p == page);
            _activePage = page;
            RefreshUser();
        }

        private IProfilePage ActivePage()
        {
            return _activePage == null ? null : _activePage.GetComponent<IProfilePage>();
        }

        private void RefreshUser()
        {
            if (_activePage == null)
                return;
            var page = ActivePage();
            if (page != null)
                page.RefreshUser();
            else
                RefreshAchievements();
        }

        private void RefreshAchievements()
        {
            if (_acvPool == null)
                _acvPool = GOPool.Create(achievementPrefab);

            _acvPool.Mark();
            foreach (var acv in Models.user.achievements.Values.Where(a => a.stage > 0).OrderBy(a => a.acvID))
                _acvPool.AddTo(achievementsContainer).SetData(acv.acvID, acv.stage);
            _acvPool.Trim();
        }
    }
}
