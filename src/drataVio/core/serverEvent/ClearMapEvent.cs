/*
 * Server event carrying a TownMapStats record. Fire notifies the static On handlers, which are
 * shared by every instance, when any exist.
 */
using System.Collections.Generic;

namespace drataVio.core.serverEvent
{
    public class ClearMapEvent : IServerEvent
    {
        public delegate void OnClearMapEventDelegate(ClearMapEvent e);

        public static event OnClearMapEventDelegate On;

        public TownMapStats townMapStats;

        public void Fire()
        {
            if (On != null) On(this);
        }

        /// <summary>
        /// Plain data record of int counters plus a string-to-int rewards map, filled from the
        /// event data.
        /// </summary>
        public sealed class TownMapStats
        {
            public int iteration;
            public int killed;
            public int lost;
            public int ops;
            public int duration;
            public Dictionary<string, int> rewards;
            public int rankPoints;
        }
    }
}
