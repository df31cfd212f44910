/*
 * Display modes for a map region. The values are implicit, starting at 0 for DEFAULT and running
 * up to 6 for OPPONENT.
 */
namespace drataVio.map
{
	public enum RegionDisplayMode
	{
		DEFAULT,
		CONQUERED,
		CONQUERED_OUTPOST,
		OUTPOST,
		CURRENT,
		GROUP,
		OPPONENT
	}
}
