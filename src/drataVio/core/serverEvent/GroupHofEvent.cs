/*
 * Server event carrying a place, a coin amount and a string messageID; Fire notifies the static On
 * handlers if at least one exists.
 */
using System;
using drataVio.models.chat;

namespace drataVio.core.serverEvent
{
    public class GroupHofEvent : IServerEvent
    {
        public delegate void OnGroupHofEventDelegate(GroupHofEvent e);
        public static event OnGroupHofEventDelegate On;

        public Int32 place;
        public Int32 coins;
        public String messageID;

        public void Fire(){
            if(On != null) On(this);
        }
    }
}
