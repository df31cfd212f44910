/*
 * Displays one search result and its actions: sending a message and adding or removing the friend.
 * Init reads the entry from the shared result list and sets the friend buttons from its friend
 * status. The friend actions run a server request and pass the returned user to Reinit. Reinit
 * updates the shared list and redraws the row.
 */
namespace prefabs
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using drataVio.models;
    using drataVio.models.profiles;
    using drataVio.core;
    using drataVio.core.actions;

    public class PlayerSearchResultEntry : MonoBehaviour
    {
        public Logo logo;
        public Text userName;
        public Text groupInfo;
        public Text groupRank;
        public Image rankIcon;

        public Button addFriend;
        public Button removeFriend;
        public Image friendDisabled;

        public GameObject sendMessageContainer;
        public InputField message;


        private List<IUserProfileable> _data;
        private int _index;
        private IUserProfileable _profile;


        /// <summary>
        /// Keeps the shared list and its index so that a friend action can replace its player's entry
        /// in place and redraw the row.
        /// </summary>
        public void Init(List<IUserProfileable> data, int index)
        {
            _data = data;
            _index = index;

            var entry = data[index];
            _profile = entry;

            logo.SetData(entry, true);
            userName.text = entry.name;
            rankIcon.sprite = entry.RankIcon();
            // A player without a group gets empty group name and rank text.
            if (entry.group == null)
            {
                groupRank.text = groupInfo.text = string.Empty;
            }
            else
            {
                groupInfo.text = "[" + entry.group.tag + "] " + entry.group.name;
                // The rank text is localized with a key built from the group rank value.
                groupRank.text = Models.i18n.Get("group.rank." + entry.groupRank);
            }

            SetFriendAction(entry.friendStatus);
        }


        private void SetFriendAction(string friendStatus)
        {
            // Statuses not listed leave the three controls as they were, possibly set by an
            // earlier entry of this pooled row.
            switch (friendStatus)
            {
                case "none":
                    addFriend.SetActive(true);
                    removeFriend.SetActive(false);
                    friendDisabled.SetActive(false);
                    break;

                case "confirmed":
                    addFriend.SetActive(false);
                    removeFriend.SetActive(true);
                    friendDisabled.SetActive(false);
                    break;

                // A pending request shows both the add and the remove button.
                case "pending":
                    addFriend.SetActive(true);
                    removeFriend.SetActive(true);
                    friendDisabled.SetActive(false);
                    break;

                case "active":
                    addFriend.SetActive(false);
                    removeFriend.SetActive(true);
                    friendDisabled.SetActive(false);
                    break;

                case "disabled":
                    addFriend.SetActive(false);
                    removeFriend.SetActive(false);
                    friendDisabled.SetActive(true);
                    break;
            }
        }


        public void StartSendMessage()
        {
            sendMessageContainer.SetActive(true);
        }


        public void SendMessage()
        {
            // Only trimmed text is sent, so whitespace-only input just closes the message box
            // without a request.
            var text = message.text.Trim();
            if (string.IsNullOrEmpty(text))
            {
                CancelMessage();
            }
            else
            {
                // The callback closes and clears the box without checking the result.
                new SendMessage(_profile.userID, text, "user").Run(delegate(DefaultResult result)
                {
                    CancelMessage();
                });
            }
        }


        public void CancelMessage()
        {
            sendMessageContainer.SetActive(false);
            message.text = string.Empty;
        }


        /// <summary>
        /// The user returned by the friend action replaces that user's list entry, so the row matches
        /// the server state even after scrolling away and back.
        /// </summary>
        private void Reinit(GetUser.Result result)
        {
            // data has been changed by user... replace his entry, which a reused row may no longer show
            int index = _data.FindIndex(entry => entry.userID == result.user.userID);
            // When the user is not found in the list, nothing is replaced, and the row is still
            // redrawn from the entry at its own index.
            if (index >= 0)
                _data[index] = result.user;

            // reinit UI
            Init(_data, _index);
        }


        public void AddFriend()
        {
            // The request works from the profile stored at Init, and its response goes to Reinit.
            new AddFriend(_profile).Run(Reinit);
        }


        public void RemoveFriend()
        {
            new RemoveFriend(_profile).Run(Reinit);
        }
    }
}
