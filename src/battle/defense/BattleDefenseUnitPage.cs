using drataVio.models;

namespace battle.defense
{
    /// <summary>
    /// Unit page of a defense slot on the town defense screen.
    /// </summary>
    public class BattleDefenseUnitPage : BattleUnitPage
    {
        public override string GetTitle()
        {
            return UnitClass.DEFENSE.GetTitle();
        }

        public void SetData(BattleDefenseController controller, DefensePositionController position, int maxUnits)
        {
            SetData(Models.con.defenseUnits, controller.IsTypeAssigned, position, maxUnits, controller.OnUnitPageSubmit);
        }
    }
}
