/*
 * Battle report page collection that adds nothing to PageCollection.
 */
namespace prefabs
{
    public class BattleReportPages : PageCollection
    {
    }
}
