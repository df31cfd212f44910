/*
 * Shows the xmas container only while the user's xmasEvent is set, and inside it the reward
 * indicator once stars reach starsNeeded, updating on every User change event.
 */
using drataVio.models;
using UnityEngine;

namespace scene
{
    public class SpecialEventsController : MonoBehaviour
    {
        public GameObject xmasContainer;
        public GameObject xmasRewardIndicator;

        void Start()
        {
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        void OnUserChanged(object sender, ChangedArgs<User> args)
        {
            SetXmas(args.Now.xmasEvent);
        }

        void SetXmas(User.XmasEvent e)
        {
            xmasContainer.SetActive(e != null);
            // e.g. 5 of 5 stars shows the indicator; without an event the indicator keeps its last
            // state inside the hidden container.
            if (e != null)
                xmasRewardIndicator.SetActive(e.stars >= e.starsNeeded);
        }
    }
}
