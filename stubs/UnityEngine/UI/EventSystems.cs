// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, PointerEventData, RaycastResult): plain, written from its callers in src/.
// Nothing is drawn, so a UI raycast hits nothing and nothing is selected unless a caller selects it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnDisable() { }
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

		/// <summary>The first EventSystem that was enabled and still is; null when none is.</summary>
		public static EventSystem current { get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; } }
		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }

		void OnEnable() { if (!enabledSystems.Contains(this)) enabledSystems.Add(this); }
		protected override void OnDisable() { enabledSystems.Remove(this); }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public struct RaycastResult { }
}
