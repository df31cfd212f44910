/*
 * Server event carrying a battle as a GetBattleInfo.Result; Fire hands it to the static On
 * handlers if any exist.
 */
using drataVio.core.actions;

namespace drataVio.core.serverEvent
{
	
	public class BattleReportEvent:IServerEvent{
		

		public delegate void OnBattleReportEventDelegate (BattleReportEvent e);
		public static event OnBattleReportEventDelegate On;

		public GetBattleInfo.Result battle;
		
		public void Fire(){
			if(On != null) On(this);
		}
		
	}
}
