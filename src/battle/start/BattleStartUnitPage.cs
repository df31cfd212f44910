using drataVio.models;

namespace battle.start
{
    /// <summary>
    /// Unit page of an attacker slot on the battle start screen.
    /// </summary>
    public class BattleStartUnitPage : BattleUnitPage
    {
        public override string GetTitle()
        {
            return UnitClass.BATTLE.GetTitle();
        }

        public void SetData(BattleStartController controller, StartPositionController position, int maxSettableUnits)
        {
            SetData(Models.con.battleUnits, controller.IsTypeAssigned, position, maxSettableUnits, controller.OnUnitPageSubmit);
        }
    }
}
