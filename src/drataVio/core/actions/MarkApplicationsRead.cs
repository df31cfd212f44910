/*
 * Action "markApplicationsRead" with no fields and a plain DefaultResult.
 */
namespace drataVio.core.actions
{
    class MarkApplicationsRead : AbstractUpdate<DefaultResult>
    {
        public MarkApplicationsRead()
            : base("markApplicationsRead")
        {
        }
    }
}
