// Stand-in for Unity's UI layout and scrolling (ScrollRect, LayoutGroup, GridLayoutGroup, LayoutElement, CanvasScaler): plain, written from its callers in src/.
// Settings are kept; no layout pass runs.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		[field: SerializeField] public MovementType movementType { get; set; } = MovementType.Elastic;
		[SerializeField] Vector2 m_NormalizedPosition = Vector2.up;
		/// <summary>The content starts at its top (a y of 1); as Unity's ScrollRect brings the content back within its ends, each axis stays within 0..1.</summary>
		public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { m_NormalizedPosition = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); } }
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
