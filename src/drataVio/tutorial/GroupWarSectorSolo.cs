/*
 * Tutorial step for players without a group, the counterpart of GroupWarSectorGrouped. Init
 * returns true only when the user has no group and never calls Complete.
 */
using drataVio.models;

namespace drataVio.tutorial
{
    public class GroupWarSectorSolo : ATutorialStep
    {
        public static string stepName = "groupWarSector.solo";

        public GroupWarSectorSolo() {
            _name = stepName;
            _text = Models.i18n.Get("tutorial.step.groupWarSector.solo");
        }
        
        public override bool Init()
        {
            return !Models.user.hasGroup;
        }
    }
}
