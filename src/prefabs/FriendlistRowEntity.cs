/*
 * Fills one row of up to five friend slots, with the add-friend button in front of the first row.
 */
namespace prefabs
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;

    using drataVio.core;
    using drataVio.models;

    public class FriendlistRowEntity : UIBehaviour
    {
        public FriendlistItem[] friendlistItems;
        public GameObject addFriendButton;


        public void SetData(List<User.Friend> data, int startIndex, int endIndex)
        {
            // A start index of -1 marks the first row: the button shows and friends are read from
            // index 0.
            if (startIndex == -1)
            {
                addFriendButton.SetActive(true);
                ++startIndex;
            }
            else
            {
                addFriendButton.SetActive(false);
            }

            var i = 0;
            for (var j = startIndex; j < endIndex; ++j)
            {
                friendlistItems[i].SetActive(true);
                friendlistItems[i].SetData(data[j]);
                ++i;
            }
            // Slots not filled by friends are hidden, up to the fixed count of five.
            for ( ; i < 5; ++i)
            {
                friendlistItems[i].SetActive(false);
            }
        }
    }
}
