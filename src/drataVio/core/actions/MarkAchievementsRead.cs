/*
 * Action "markAchievementsRead" with no fields and a plain DefaultResult.
 */
namespace drataVio.core.actions
{
    class MarkAchievementsRead : AbstractUpdate<DefaultResult>
    {
        public MarkAchievementsRead()
            : base("markAchievementsRead")
        {
        }
    }
}
