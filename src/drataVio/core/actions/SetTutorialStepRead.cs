/*
 * Action "setTutorialStepRead" that identifies the tutorial step only by its name.
 */
using drataVio.models;

namespace drataVio.core.actions
{
    public sealed class SetTutorialStepRead : AbstractUpdate<DefaultResult>
    {
        public SetTutorialStepRead(string name)
            : base("setTutorialStepRead")
        {
            AddField("name", name);
        }
    }
}
