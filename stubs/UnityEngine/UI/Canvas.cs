// Stand-in for Unity's canvas types in UnityEngine (CanvasGroup, ICanvasRaycastFilter, RectTransformUtility, FontStyle, TextAnchor, TouchScreenKeyboardType): plain, written from its callers in src/.
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		[field: SerializeField] public float alpha { get; set; } = 1f;
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public static class RectTransformUtility
	{
		/// <summary>Nothing is drawn, so screen and world coincide: the point is taken into the rect's local space.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			var local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
			localPoint = new Vector2(local.x, local.y);
			return true;
		}
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
}
