// Stand-in for Unity's LayerMask: plain value type written from its callers in src/.
namespace UnityEngine
{
	public struct LayerMask
	{
		// The layers src names, at fixed indices (8 is the first user layer); any other name
		// gives -1.
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "ignoreDuringVisit": return 8;
				default: return -1;
			}
		}
	}
}
