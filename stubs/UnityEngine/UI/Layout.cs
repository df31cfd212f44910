// Stand-in for Unity's UI layout and scrolling (ScrollRect, LayoutGroup, GridLayoutGroup, LayoutElement, CanvasScaler): plain, written from its callers in src/.
// Settings are kept; no layout pass runs.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		[field: SerializeField] public MovementType movementType { get; set; } = MovementType.Elastic;
		[field: SerializeField] public Vector2 normalizedPosition { get; set; }
	}

	public abstract class LayoutGroup : UIBehaviour { }

	public class GridLayoutGroup : LayoutGroup
	{
		[field: SerializeField] public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		[field: SerializeField] public Vector2 spacing { get; set; }
	}

	public class LayoutElement : UIBehaviour
	{
		[field: SerializeField] public float preferredWidth { get; set; } = -1;
		[field: SerializeField] public float preferredHeight { get; set; } = -1;
	}

	public class CanvasScaler : UIBehaviour
	{
		[field: SerializeField] public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}
}
