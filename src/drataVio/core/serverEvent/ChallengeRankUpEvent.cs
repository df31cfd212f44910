/*
 * Server event carrying a new rank number; Fire passes it to the static On handlers only when at
 * least one is subscribed.
 */
using System;

namespace drataVio.core.serverEvent
{
    public class ChallengeRankUpEvent : IServerEvent
    {
        public delegate void OnChallengeRankUpEventEventDelegate(ChallengeRankUpEvent e);

        public static event OnChallengeRankUpEventEventDelegate On;

        public Int32 newRank;

        public void Fire()
        {
            if (On != null) On(this);
        }
    }
}
