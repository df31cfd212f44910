/*
 * Shows one friend in a friend list row: name, rank icon, logo, online color and an overlay for
 * friends who are not yet active.
 */
namespace prefabs
{
    using UnityEngine;
    using UnityEngine.UI;

    using drataVio.models;

    public class FriendlistItem : MonoBehaviour
    {
        public Text _textName;
        public Image _imgOnline;
        public Image _imgRank;
        public Logo _logo;
        public GameObject _pendingLayer;

        public Color _colorOnline;
        public Color _colorOffline;


        public void SetData(User.Friend friend)
        {
            _pendingLayer.SetActive(friend.status != "active");

            _textName.text = friend.name;
            // The friend's rank value is used directly as an index into the configured rank icons.
            _imgRank.sprite = Models.con.rankIcons[friend.rank];
            _logo.SetData(friend, true);
            _imgOnline.color = friend.online ? _colorOnline : _colorOffline;
        }
    }
}
