/*
 * Action "markQuestsRead" with no fields and a plain DefaultResult.
 */
namespace drataVio.core.actions
{
    class MarkQuestsRead : AbstractUpdate<DefaultResult>
    {
        public MarkQuestsRead()
            : base("markQuestsRead")
        {
        }
    }
}
