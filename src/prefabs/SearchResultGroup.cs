/*
 * Detail panel for one group. DisplayGroup stores the group, fills five sections in turn (base
 * info, application controls, member and applicant rows, achievements and group-war stats), then
 * activates the panel. Rows come from two static pools that every instance shares, created on
 * first display from that instance's prefabs. The application buttons move between a start state,
 * an editing state (stop, submit and text) and a cancel state. Submit and cancel change the
 * buttons only in the callbacks of their server actions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs
{

    public class SearchResultGroup : MonoBehaviour
    {
        public Button myGroup;
        public Button createGroup;
        public Logo groupIcon;
        public Text groupName;
        public Text points;
        public Text memberCount;
        public Text maxMembers;
        public Text profileText;
        
        public GroupMember memberPrefab;
        public GameObject membersContainer;

        public Text gwTotal;
        public Text gwWon;
        public Text gwLost;
        public Text gwRatioText;
        public Image gwRatio;

        public Button applicationStart;
        public Button applicationStop;
        public Button applicationSubmit;
        public Button applicationCancel;
        public InputField applicationText;
        public Text noApplication;


        public GroupAchievement acvPrefab;
        public GameObject acvContainer;
        
        private IGroupProfileable _group;

        /// <summary>
        /// Being static, these pools are shared by all panels and built from the prefabs of
        /// whichever instance displays first.
        /// </summary>
        private static GOPool<GroupMember> _memberPool;
        private static GOPool<GroupAchievement> _acvPool;



        
        public void DisplayGroup(IGroupProfileable group)
        {
            // Both pools are created together, so testing one is enough.
            if (_memberPool == null)
            {
                _memberPool = GOPool.Create(memberPrefab);
                _acvPool = GOPool.Create(acvPrefab);
            }
            
            myGroup.SetActive(Models.user.hasGroup);
            createGroup.SetActive(!Models.user.hasGroup && Models.user.CanCreateGroup());
            _group = group;

            PrepareBaseInfo();
            PrepareApplication();
            PrepareMembersAndApplicants();
            PrepareAchievements();
            PrepareGroupWarStats();

            gameObject.SetActive(true);
        }

        public bool ContainsUserGroup()
        {
            return _group.groupID == Models.group.groupID;
        }

        private void PrepareBaseInfo()
        {
            groupName.text = "[" + _group.tag + "] " + _group.name;
            points.text = Models.i18n.Get("group.points", "points", _group.rankPoints.ToString("N0"));
            memberCount.text = _group.members.Count.ToString("N0");
            maxMembers.text = Group.MAX_MEMBERS.ToString("N0");
            // Whitespace-only text counts as empty and gets the centred, italic placeholder.
            if (_group.profileText.Trim() != string.Empty)
            {
                profileText.text = _group.profileText;
                profileText.alignment = TextAnchor.MiddleLeft;
            }
            else
            {
                profileText.text = Models.i18n.Get("group.noProfileText").Italic();
                profileText.alignment = TextAnchor.MiddleCenter;
            }
            groupIcon.SetData(_group, true);
        }

        private void PrepareApplication()
        {
            // The start button needs a user without a group, a group that is searching and no
            // pending application. The editing controls always start hidden.
            applicationStart.SetActive(!Models.user.hasGroup && _group.searching && !_group.applying);
            applicationStop.SetActive(false);
            applicationSubmit.SetActive(false);
            applicationText.SetActive(false);
            applicationCancel.SetActive(_group.applying);
            // The no-application note shows only to users without a group who view a group that is
            // not searching.
            noApplication.SetActive(!Models.user.hasGroup && !_group.searching);
        }

        private void PrepareMembersAndApplicants()
        {
            // Every row taken from the pool goes through Init, which resets texts, icons and
            // button listeners left from earlier use.
            _memberPool.Mark();
            
            // Members are ordered by ascending groupRank, then by name.
            foreach (var member in _group.members.Values.OrderBy(m => m.groupRank).ThenBy(m => m.name))
            {
                _memberPool.AddTo(membersContainer).Init(_group, member);
            }

            // Only a full Group has applicants. They are listed after the members, by name, and
            // other profiles show members only.
            var group = _group as Group;
            if (group != null)
            {
                foreach (var applicant in group.applicants.OrderBy(a => a.name))
                {
                    _memberPool.AddTo(membersContainer).Init(group, applicant);
                }
            }

            _memberPool.Trim();
        }

        private void PrepareAchievements()
        {
            _acvPool.Mark();
            foreach (var acv in _group.achievements)
            {
                _acvPool.AddTo(acvContainer).Init(acv.acvID, acv.stage);
            }
            _acvPool.Trim();
        }

        private void PrepareGroupWarStats()
        {
            // Floats keep the ratio from integer division. E.g. total 8 and won 6 give lost 2 and
            // ratio 0.75, shown as about 75% and a fill of 0.75. A total of 0 gives ratio 0
            // instead of dividing by zero.
            float gwTotalValue = _group.groupWarsTotal;
            float gwWonValue = _group.groupWarsWon;
            float gwLostValue = gwTotalValue - gwWonValue;
            float gwRatioValue = gwTotalValue > 0 ? gwWonValue/gwTotalValue : 0;
            
            gwTotal.text = gwTotalValue.ToString("N0");
            gwWon.text = gwWonValue.ToString("N0");
            gwLost.text = gwLostValue.ToString("N0");
            gwRatioText.text = gwRatioValue.ToString("P0");
            gwRatio.fillAmount = gwRatioValue;
        }

        public void StartApplication()
        {
            // Users who may not join get an explaining dialog, and the controls stay in the start
            // state.
            if (!Models.user.CanJoinGroup())
            {
                Dialog.Show(Models.i18n.Get("group.join.noRadomeTitle"), Models.i18n.Get("group.join.noRadomeMessage"));
                return;
            }
            
            applicationText.text = string.Empty;
            applicationStart.SetActive(false);
            applicationStop.SetActive(true);
            applicationSubmit.SetActive(true);
            applicationText.SetActive(true);
        }

        /// <summary>
        /// Going back to the start state sends nothing to the server.
        /// </summary>
        public void StopApplication()
        {
            applicationStart.SetActive(true);
            applicationStop.SetActive(false);
            applicationSubmit.SetActive(false);
            applicationText.SetActive(false);
        }

        public void SubmitApplication()
        {
            // Submitting is ignored without a dialog when the user may not join.
            if (!Models.user.CanJoinGroup())
                return;
            
            // The message is trimmed, and the action is tied to the submit button. On completion,
            // the panel switches to the cancel state.
            new AddApplication(_group.groupID, applicationText.text.Trim()).SetButton(applicationSubmit).Run(delegate
            {
                applicationStop.SetActive(false);
                applicationSubmit.SetActive(false);
                applicationText.SetActive(false);
                applicationCancel.SetActive(true);
            });
        }

        public void CancelApplication()
        {
            // Once the cancellation completes, the start button returns.
            new CancelApplication(_group.groupID).SetButton(applicationCancel).Run(delegate
            {
                applicationStart.SetActive(true);
                applicationCancel.SetActive(false);
            });
        }
    }

}
