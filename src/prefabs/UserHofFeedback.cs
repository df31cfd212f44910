using drataVio.core.serverEvent;

namespace prefabs
{
	/// <summary>
	/// The player's hall-of-fame place, shown as GroupHofFeedback shows the group's.
	/// </summary>
	public class UserHofFeedback : GroupHofFeedback
	{
		public override AbstractFeedback InitFromEvent(IServerEvent e)
		{
			var userHofEvent = e as UserHofEvent;

			SetData(userHofEvent.place, userHofEvent.coins, userHofEvent.messageID);

			return this;
		}
	}
}
