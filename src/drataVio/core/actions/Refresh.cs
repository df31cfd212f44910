/*
 * Action "refresh" with no fields and a plain DefaultResult.
 */
namespace drataVio.core.actions
{
    public sealed class Refresh : AbstractUpdate<DefaultResult>
    {
        public Refresh()
            : base("refresh")
        {
        }
    }
}
