/*
 * Shows the own group and acts on it. While enabled, it listens to Group.Changed and redraws
 * everything from Models.group. Its buttons send group actions: rank changes, removal, leaving,
 * deletion and setting edits. The member editor keeps the chosen member in _member, and Refresh
 * rechecks it so that a redraw after a rank change or a removal updates or closes the editor.
 * Removal, leaving and deletion first ask for confirmation in a dialog.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.ui;

namespace prefabs
{
    /// <summary>
    /// The player's own group: info and settings, members and applicants, a member editor for
    /// ranks, removal and leaving, and the group wars page.
    /// </summary>
    public class MyGroupPage : MonoBehaviour
    {
        public GameObject groupPage;
        public GroupWarsPage groupWarsPage;

        public Logo groupIcon;
        public Text groupName;
        public Text points;
        public Text memberCount;
        public Text motd;

        public GameObject settingsBox;
        public InputField motdInput;
        public InputField profileTextInput;
        public GameObject searchingCheck;
        public Button deleteGroup;

        public GroupMember memberPrefab;
        public GameObject membersContainer;

        public GameObject memberEditor;
        public Text editorName;
        public Text editorRank;
        public Button promote;
        public Button demote;
        public Button removeMember;
        public Button leaveGroup;

        private GOPool<GroupMember> _memberPool;
        private Group.Member _member;

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable limit the handler to the time the
            // page is enabled.
            Group.Changed += OnGroupChanged;
            // Seeing the page reads the applications.
            if (Models.group.numUnreadApplications > 0)
                new MarkApplicationsRead().Run();
        }

        private void OnDisable()
        {
            Group.Changed -= OnGroupChanged;
        }

        private void OnGroupChanged(object sender, ChangedArgs<Group> e)
        {
            // Leaving or deletion empties the group model; the window closes on its own then.
            if (Models.user.hasGroup)
                Refresh();
        }

        private void Refresh()
        {
            var group = Models.group;
            if (_memberPool == null)
                _memberPool = GOPool.Create(memberPrefab);

            groupName.text = group.GroupText();
            // The i18n text gets the points as its "points" argument, e.g. 12000 as "12,000".
            points.text = Models.i18n.Get("group.points", "points", group.rankPoints.ToString("N0"));
            // The member count is formatted but the maximum is not: 12 members read "12/" followed
            // by MAX_MEMBERS.
            memberCount.text = group.members.Count.ToString("N0") + "/" + Group.MAX_MEMBERS;
            motd.text = group.motd;
            groupIcon.SetData(group, false);

            // The settings box needs EDIT_GROUP; the delete button needs DELETE_GROUP.
            settingsBox.SetActive(group.HasUserRight(Group.Rights.EDIT_GROUP));
            motdInput.text = group.motd;
            profileTextInput.text = group.profileText;
            searchingCheck.SetActive(group.searching);
            deleteGroup.SetActive(group.HasUserRight(Group.Rights.DELETE_GROUP));

            // Members by rank, then name; applicants after them.
            _memberPool.Mark();
            foreach (var member in group.members.Values.OrderBy(m => m.groupRank).ThenBy(m => m.name))
                _memberPool.AddTo(membersContainer).Init(group, member, ShowMemberEditor);
            foreach (var applicant in group.applicants.OrderBy(a => a.name))
                _memberPool.AddTo(membersContainer).Init(group, applicant);
            _memberPool.Trim();

            // The edited member may have a new rank or be gone.
            if (_member != null && memberEditor.activeSelf)
            {
                Group.Member member;
                if (group.members.TryGetValue(_member.userID, out member))
                    ShowMemberEditor(member);
                else
                    HideMemberEditor();
            }
        }

        public void ShowGroupWarsPage()
        {
            groupPage.SetActive(false);
            groupWarsPage.SetActive(true);
        }

        public void HideGroupWarsPage()
        {
            groupWarsPage.SetActive(false);
            groupPage.SetActive(true);
        }

        /// <summary>
        /// Other members' ranks need EDIT_MEMBER, their removal EDIT_GROUP; the own entry offers
        /// leaving. Without any of these the member's profile opens instead.
        /// </summary>
        public void ShowMemberEditor(Group.Member member)
        {
            var group = Models.group;
            bool isMe = member.IsMyUser();
            bool canRank = !isMe && group.HasUserRight(Group.Rights.EDIT_MEMBER);
            bool canRemove = !isMe && group.HasUserRight(Group.Rights.EDIT_GROUP);
            // Another member, seen without rank or removal rights, opens the profile instead, and
            // _member stays unchanged.
            if (!isMe && !canRank && !canRemove)
            {
                member.DisplayProfile();
                return;
            }

            // _member is the member that the editor's buttons act on.
            _member = member;
            editorName.text = member.name;
            editorRank.text = Models.i18n.Get("group.rank." + member.groupRank);
            promote.SetActive(canRank);
            demote.SetActive(canRank);
            removeMember.SetActive(canRemove);
            leaveGroup.SetActive(isMe);
            memberEditor.SetActive(true);
        }

        public void HideMemberEditor()
        {
            _member = null;
            memberEditor.SetActive(false);
        }

        public void ShowMemberProfile()
        {
            _member.DisplayProfile();
        }

        /// <summary>
        /// A lower number is a higher rank (1 is the boss); the server checks the bounds.
        /// </summary>
        public void PromoteMember()
        {
            // Promotion asks for the rank minus one, e.g. from rank 3 to 2. SetButton hands the
            // promote button to the action.
            new ChangeMemberRank(_member.userID, _member.groupRank - 1).SetButton(promote).Run();
        }

        public void DemoteMember()
        {
            // Demotion asks for the rank plus one, e.g. from rank 2 to 3.
            new ChangeMemberRank(_member.userID, _member.groupRank + 1).SetButton(demote).Run();
        }

        public void RemoveMember()
        {
            // The member is copied into a local. The dialog's callback then acts on this member
            // even if _member is cleared or changed before the user confirms.
            var member = _member;
            Confirm("group.removeMember", member.name, () => new RemoveMember(member.userID).Run(r => HideMemberEditor()));
        }

        public void LeaveGroup()
        {
            // After leaving, the overlay's fullscreen window is hidden.
            Confirm("group.leave", Models.group.name, () => new LeaveGroup().Run(r => UiController.overlay.HideFullscreen()));
        }

        public void DeleteGroup()
        {
            Confirm("group.delete", Models.group.name, () => new DeleteGroup().Run(r => UiController.overlay.HideFullscreen()));
        }

        private static void Confirm(string key, string name, System.Action onConfirm)
        {
            // Keys are built from the prefix: "group.leave" reads "group.leave.title" and
            // "group.leave.text", and the text gets the name. Yes slides the dialog out before
            // running the action.
            Dialog.Show(Models.i18n.Get(key + ".title"), Models.i18n.Get(key + ".text", "name", name),
                Models.i18n.Get("yes"), dialog =>
                {
                    dialog.SlideOut();
                    onConfirm();
                },
                Models.i18n.Get("no"));
        }

        /// <summary>
        /// Sends only the settings that differ from the group model.
        /// </summary>
        public void SaveSettings()
        {
            var group = Models.group;
            if (motdInput.text != group.motd)
                new ModifyGroup("motd", motdInput.text).Run();
            if (profileTextInput.text != group.profileText)
                new ModifyGroup("profileText", profileTextInput.text).Run();
        }

        public void ToggleSearching()
        {
            // Sends the opposite of the model's flag: "0" while searching, "1" otherwise. The
            // check shows the model's flag the next time Refresh runs.
            new ModifyGroup("searching", Models.group.searching ? "0" : "1").Run();
        }
    }
}
