/*
 * Server event naming a group by tag and name; groupText yields "[tag] name", e.g. "[ABC] Alpha".
 * Fire notifies the static On handlers.
 */
namespace drataVio.core.serverEvent
{

    public class GroupJoinedEvent : IServerEvent
    {
        public delegate void OnGroupJoinedEventDelegate(GroupJoinedEvent e);
        public static event OnGroupJoinedEventDelegate On;

        public string tag;
        public string name;

        public string groupText{
            get{ return "[" +tag +"] " +name;}
        }

        public void Fire(){
            if(On != null) On(this);
        }
    }

}
