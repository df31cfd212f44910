/*
 * Server event holding an item type string and its end time; Fire passes it to the static On
 * handlers when any are subscribed.
 */
using System;

namespace drataVio.core.serverEvent
{
    public class DurationItemExpiredEvent : IServerEvent
    {
        public delegate void OnDurationItemExpiredEventDelegate(DurationItemExpiredEvent e);
        public static event OnDurationItemExpiredEventDelegate On;

        public String type;
        public DateTime dtEnd;

        public void Fire()
        {
            if (On != null) On(this);
        }
    }
}
