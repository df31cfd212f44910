/*
 * Action "transferWares" for a building type. It also completes the tutorial's TransferWaresStep
 * as soon as the action is constructed, skipping the call when the step is already completed.
 */
using drataVio.tutorial;
using Newtonsoft.Json;

namespace drataVio.core.actions
{
    public sealed class TransferWares : AbstractUpdate<DefaultResult>
    {
        public TransferWares(string buildingType)
            : base("transferWares")
        {

            AddField("type", buildingType);

            if (!(Tutorial.TransferWaresStep().IsCompleted()))
                Tutorial.TransferWaresStep().Complete();

        }
    }
}
