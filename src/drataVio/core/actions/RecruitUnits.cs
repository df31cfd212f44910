/*
 * Action "recruitUnits" that sends a unit class by its ToString text, together with a count.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions
{
    public class RecruitUnits : AbstractUpdate<DefaultResult>
    {
        public RecruitUnits(UnitClass clazz, int num): base("recruitUnits") {
            // Negative counts are rejected before any field is added; for example, -2 throws with
            // "num = -2". Zero passes.
            if (num < 0) {
                throw new ArgumentException ("num = " + num);
            }
            AddField ("class", clazz.ToString ());
            AddField ("num", num);
        }
    }
}
