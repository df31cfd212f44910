/*
 * Server event naming a group by tag and name. groupText formats them as "[tag] name", e.g. "[ABC]
 * Alpha", and Fire notifies the static On handlers.
 */
namespace drataVio.core.serverEvent
{
    public class DeleteGroupEvent : IServerEvent
    {
        public delegate void OnDeleteGroupEventDelegate(DeleteGroupEvent e);
        public static event OnDeleteGroupEventDelegate On;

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
