/*
 * Server event naming a group by tag and name; groupText gives "[tag] name", e.g. "[ABC] Alpha".
 * Fire calls the static On handlers when any exist.
 */
namespace drataVio.core.serverEvent
{
    public class DismissedFromGroupEvent : IServerEvent
    {
        public delegate void OnDismissedFromGroupEventDelegate(DismissedFromGroupEvent e);
        public static event OnDismissedFromGroupEventDelegate On;

        public string tag;
        public string name;

        public string groupText {
            get { return "[" + tag + "] " + name; } }

        public void Fire(){
            if(On != null) On(this);
        }
    }
}
