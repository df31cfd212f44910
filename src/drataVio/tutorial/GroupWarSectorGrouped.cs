/*
 * Tutorial step for players who belong to a group. Its text is read from a localized key when the
 * step is constructed.
 */
using drataVio.models;

namespace drataVio.tutorial
{
    public class GroupWarSectorGrouped : ATutorialStep
    {
        public static string stepName = "groupWarSector.grouped";

        public GroupWarSectorGrouped() {
            _name = stepName;
            _text = Models.i18n.Get("tutorial.step.groupWarSector.grouped");
        }
        
        /// <summary>
        /// Returns true only when Models.user.hasGroup is set. Unlike most steps, it never calls
        /// Complete.
        /// </summary>
        public override bool Init()
        {
           if (!Models.user.hasGroup)
           {
              return false;
           }
           return true;
        }
    }
}
