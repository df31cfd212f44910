/*
 * Fills the main profile page for the user held by the parent ProfilePagesController: avatar,
 * name, group, rank, latest achievements, recent medals and social actions. RefreshUser is the
 * entry point and redraws every section. Many controls differ between the player's own profile and
 * someone else's, as IsMyUser decides. Friend and username actions send server requests, and
 * friend results go back to the parent through SetUser. Achievement and medal rows come from
 * object pools created on the first refresh.
 */
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using drataVio.town;
using drataVio.tutorial;
using prefabs.profile;
using scene;
using scene.transitions;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    public class ProfilePageController : MonoBehaviour, IProfilePage
    {
        public ProfileImage image;
        public Button avatarBuilderButton;
        
        public GameObject usernameBox;
        public Text usernameText;
        public GameObject editUsernameBox;
        public Button editUsernameButton;
        public InputField usernameInput;

        public Image rankIcon;
        public Text rankname;

        public Logo groupIcon;
        public Text groupName;
        public Text groupStatus;

        public Button btnVisitTown;
        public Button addFriend;
        public Text addFriendText;
        public Button removeFriend;
        public Text removeFriendText;
        public Image friendlistDisabledIndicator; 

        public Text acvTitle;
        public GameObject acvContainer;
        public ProfileAchievement acvPrefab;

        public Text medalTitle;
        public GameObject medalContainer;
        public ProfileMedal medalPrefab;

        public Button actionSendMail;
        public GameObject sendMailBox;
        public InputField sendMailInput;

        private GOPool<ProfileAchievement> _acvPool;
        private GOPool<ProfileMedal> _medalPool; 
        /// <summary>
        /// Owner of the shown user. Every section reads _parent.user, so it must be set before
        /// RefreshUser runs.
        /// </summary>
        public ProfilePagesController _parent;

        /// <summary>
        /// On the player's own profile this also queues the profile tutorial step. The name editor
        /// and mail box are closed at the end so a newly shown user never opens with stale input.
        /// </summary>
        public void RefreshUser()
        {
            if (_parent.user.IsMyUser())
            {
                UiController.overlay.AddTutorialStep(Tutorial.ProfileStep()).Show();
            }

            // Both pools are created once, on the first refresh, and reused afterwards.
            if (_acvPool == null)
            {
                _acvPool = GOPool.Create<ProfileAchievement>(acvPrefab);
                _medalPool = GOPool.Create<ProfileMedal>(medalPrefab);
            }

            RefreshImage();
            RefreshName();
            RefreshGroup();
            RefreshRank();
            RefreshAchievements();
            RefreshMedals();
            PrepareActions();

            HideNameEditor();
            HideSendMailBox();
        }

        /// <summary>
        /// The icon and status appear only when the user has a group; without one the name line
        /// shows the no-group text.
        /// </summary>
        public void RefreshGroup()
        {
            groupIcon.SetActive(_parent.user.group != null);
            groupStatus.SetActive(_parent.user.group != null);

            if (_parent.user.group == null)
            {
                groupName.text = Models.i18n.Get("profile.noGroup");
            }
            else
            {
                groupIcon.SetData(_parent.user.group, true);
                groupName.text = _parent.user.GroupText();
                groupStatus.text = Models.i18n.Get("group.rank." + _parent.user.groupRank);
            }
        }

        private void RefreshName()
        {
            usernameText.text = _parent.user.name;
            editUsernameButton.SetActive(_parent.user.IsMyUser());
        }

        private void RefreshImage()
        {
            image.SetData(_parent.user);
            avatarBuilderButton.SetActive(_parent.user.IsMyUser());
        }

        private void RefreshRank()
        {
            rankIcon.sprite = Models.con.GetRankSprite(_parent.user.rank);
            rankname.text = Models.i18n.Get("rank_" + _parent.user.rank);
        }

        /// <summary>
        /// On the own profile the title adds finished achievements (those with a completion time)
        /// over all achievements of class "user"; other users get the plain title. The rows list
        /// the user's latest achievements and are added between the pool's Mark and Trim.
        /// </summary>
        private void RefreshAchievements()
        {
            if (_parent.user.IsMyUser())
            {
                acvTitle.text = string.Format("{0} ({1} / {2})", Models.i18n.Get("profileNewAchievements"),
                  Models.user.achievements.Count(e => e.Value.dtDone != null), Models.con.achievements.Count(e => e.Value.clazz == "user"));
            }
            else
            {
                acvTitle.text = Models.i18n.Get("profileNewAchievements");
            }

            _acvPool.Mark();
            foreach (var acv in _parent.user.latestAchievements)
            {
                _acvPool.AddTo(acvContainer).SetData(acv.acvID, acv.stage);
            }
            _acvPool.Trim();
        }

        /// <summary>
        /// Upper bound for the medal count shown in the title.
        /// </summary>
        private const int MAX_ITERATION = 22;
        /// <summary>
        /// Shows at most three medals, newest first, counting down from the user's iteration minus
        /// one. Example: iteration 6 gives 5, 4 and 3; iteration 1 gives medal 0 only; iteration 0
        /// gives none. Values above 22 are logged and clamped.
        /// </summary>
        private void RefreshMedals()
        {
            int iteration = _parent.user.iteration - 1;
            if (iteration > MAX_ITERATION)
            {
                Debug.LogWarning("iteration = " + iteration);
                iteration = MAX_ITERATION;
            }
            medalTitle.text = string.Format("{0} ({1} / {2})", Models.i18n.Get("profileNewMedals"),
               iteration, MAX_ITERATION);

            _medalPool.Mark();
            for (int i = iteration; i >= 0; i--)
            {
                _medalPool.AddTo(medalContainer).SetData(i);
                // Stops after the medal two below the start, which is the third one added.
                if (i <= iteration - 2)
                {
                    break;
                }
            }
            _medalPool.Trim();
        }

        // Actions

        public void PrepareActions()
        {
            // These actions only make sense on other users' profiles.
            var isOtherUser = !_parent.user.IsMyUser();

            actionSendMail.SetActive(isOtherUser);
            btnVisitTown.SetActive(isOtherUser);
            addFriend.SetActive(isOtherUser);
            removeFriend.SetActive(isOtherUser);
            // Cleared here because only the disabled friend status shows it.
            friendlistDisabledIndicator.SetActive(false);

            if (isOtherUser)
            {
                SetFriendAction(_parent.user.friendStatus);
            }
        }

        /// <summary>
        /// Chooses the friend buttons and labels for each status; a pending request shows both
        /// buttons, as accept and reject. A status outside these cases leaves both buttons as
        /// PrepareActions set them.
        /// </summary>
        private void SetFriendAction(string friendStatus)
        {
            switch (friendStatus)
            {
                case "none":
                    addFriend.SetActive(true);
                    removeFriend.SetActive(false);
                    friendlistDisabledIndicator.SetActive(false);
                    addFriendText.text = Models.i18n.Get("profile.addFriend");
                    break;

                case "confirmed":
                    addFriend.SetActive(false);
                    removeFriend.SetActive(true);
                    friendlistDisabledIndicator.SetActive(false);
                    removeFriendText.text = Models.i18n.Get("profile.cancelFriend");
                    break;

                case "pending":
                    addFriend.SetActive(true);
                    removeFriend.SetActive(true);
                    friendlistDisabledIndicator.SetActive(false);
                    addFriendText.text = Models.i18n.Get("profile.acceptFriend");
                    removeFriendText.text = Models.i18n.Get("profile.rejectFriend");
                    break;

                case "active":
                    addFriend.SetActive(false);
                    removeFriend.SetActive(true);
                    friendlistDisabledIndicator.SetActive(false);
                    removeFriendText.text = Models.i18n.Get("profile.removeFriend");
                    break;

                case "disabled":
                    addFriend.SetActive(false);
                    removeFriend.SetActive(false);
                    friendlistDisabledIndicator.SetActive(true);
                    break;
            }
        }

        public void AddFriend()
        {
            // The server replies with the updated user, which the parent then takes as the shown
            // user.
            new AddFriend(_parent.user).Run(delegate(GetUser.Result result)
            {
                _parent.SetUser(result.user);
            });
        }
        public void RemoveFriend()
        {
            new RemoveFriend(_parent.user).Run(delegate(GetUser.Result result)
            {
                _parent.SetUser(result.user);
            });
        }

        public void ShowNameEditor()
        {
            usernameInput.text = _parent.user.name;
            usernameBox.SetActive(false);
            editUsernameBox.SetActive(true);
        }

        public void HideNameEditor()
        {
            usernameBox.SetActive(true);
            editUsernameBox.SetActive(false);
        }

        /// <summary>
        /// The trimmed length must lie within the User limits, and the same error text covers both
        /// bounds. An unchanged name skips the server call, and the editor closes in both cases.
        /// </summary>
        public void SaveUsername()
        {
            string name = usernameInput.text.Trim();

            if (name.Length < User.USERNAME_MIN_LENGTH || name.Length > User.USERNAME_MAX_LENGTH)
            {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("username.minLengthError"));
                return;
            }

            if (name != _parent.user.name)  // Name must have changed.
            {
                // Runs without a callback, so the shown name is not updated here.
                new ModifyUser("name", name).Run();
            }

            HideNameEditor();
        }

        public void ShowSendMailBox()
        {
            sendMailInput.text = string.Empty;
            sendMailBox.SetActive(true);
        }

        public void HideSendMailBox()
        {
            sendMailBox.SetActive(false);
        }

        /// <summary>
        /// A message that is empty or only whitespace is rejected. The box closes only when the
        /// send callback runs.
        /// </summary>
        public void SendMail()
        {
            string message = sendMailInput.text.Trim();

            if (string.IsNullOrEmpty(message))
            {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("message.compose.noMessage"));
                return;
            }

            new SendMessage(_parent.user.userID, message, "user").Run(delegate (DefaultResult result)
            {
                HideSendMailBox();
            });
        }

        public void ShowTown()
        {
            var target = _parent.user;
            // Switches to a visit of the user's town; the transition callback then opens the
            // profile of the visited town's owner.
            Transitions.InstantTo(new TownController.VisitState(target), () =>
            {
                Controllers.town.GetOwner().DisplayProfile();
            });
        }

        /// <summary>
        /// The own profile uses the player's group model and another user's profile uses that
        /// user's group; with no group nothing happens. The fullscreen overlay is hidden before the
        /// group profile opens.
        /// </summary>
        public void SwitchToGroup()
        {
            if (_parent.user.IsMyUser())
            {
                if (Models.user.hasGroup)
                {
                    UiController.overlay.HideFullscreen();
                    Models.group.DisplayProfile();
                }
            }
            else
            {
                if (_parent.user.group != null)
                {
                    UiController.overlay.HideFullscreen();
                    _parent.user.group.DisplayProfile();
                }
            }
        }

        /// <summary>
        /// Achievements, like the medals and the avatar builder below, open only from the player's
        /// own profile.
        /// </summary>
        public void ShowAchievements()
        {
            if (_parent.user.IsMyUser())
            {  //어처피 my내용만 보일것임, 
                _parent.ShowAchievements();
            }
        }

        public void ShowMedals()
        {
            if (_parent.user.IsMyUser())
            {
                _parent.ShowMedals();
            }
        }

        public void ShowAvatar()
        {
            if (_parent.user.IsMyUser())
            {
                _parent.ShowAvatar();
            }
        }
    }
}
