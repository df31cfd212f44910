/*
 * Server event carrying an Achievement. Fire passes this instance to every handler on the static
 * On event and makes no call when none is subscribed.
 */
using drataVio.models.types;

namespace drataVio.core.serverEvent
{
    public class AchievementEvent : IServerEvent
    {
        public delegate void OnAchievementEventDelegate(AchievementEvent e);

        public static event OnAchievementEventDelegate On;

        public Achievement achievement;

        public void Fire()
        {
            if (On != null) On(this);
        }
    }
}
