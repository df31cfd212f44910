/*
 * Server event whose nested BattleStart holds a battle ID and end time. Fire forwards the event to
 * the static On handlers when any are attached.
 */
using System;

namespace drataVio.core.serverEvent
{
    public class BattleStartEvent : IServerEvent
    {
        public delegate void OnBattleStartEventDelegate(BattleStartEvent e);
        public static event OnBattleStartEventDelegate On;

        public BattleStart battleStart;

        public void Fire()
        {
            if (On != null) On(this);
        }

        public class BattleStart
        {
            public int battleID;
            public DateTime dtEnd;
        }
    }
}
