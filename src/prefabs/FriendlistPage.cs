/*
 * Friends tab that redraws the friend list whenever a User change event fires while the page is
 * enabled.
 */
namespace prefabs
{
    using UnityEngine;
    using drataVio.models;

    public class FriendlistPage : TabPage
    {
        public GameObject addFriendButtonPrefab;
        public FriendlistScroller friendlistScroller;
        public InvitationPopup invitationPopup;


        private void OnEnable()
        {
            // The handler is added on enable and removed on disable, so the static event only
            // refreshes the list while the page is active.
            ChangeEventSource<User>.Changed += OnUserChange;
        }
        private void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChange;
        }


        private void OnUserChange(object sender, ChangedArgs<User> args)
        {
            Refresh();
        }


        private void Refresh()
        {
            friendlistScroller.SetData(Models.user.friendList);
            friendlistScroller.Refresh();
        }


        public void ShowInvitationPopup()
        {
            // Goes straight to the mail invitation of the popup component.
            invitationPopup.SendMailInvitation();
        }


        public override string GetTitle()
        {
            return Models.i18n.Get("friends");
        }
    }
}
