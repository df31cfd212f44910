/*
 * Action "markBattlesRead" with no fields and a plain DefaultResult.
 */
namespace drataVio.core.actions
{
    class MarkBattlesRead : AbstractUpdate<DefaultResult>
    {
        public MarkBattlesRead()
            : base("markBattlesRead")
        {
        }
    }
}
