// Stand-in for Unity's UI graphics (Graphic, MaskableGraphic, Text, Image): plain, written from its callers in src/.
// Values are kept; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[field: SerializeField] public Color color { get; set; } = Color.white;
		/// <summary>The material set on this graphic; null when none is (drawing would use the default).</summary>
		[field: SerializeField] public Material material { get; set; }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		/// <summary>Never null: setting null leaves an empty text.</summary>
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		[field: SerializeField] public int fontSize { get; set; } = 14;
		[field: SerializeField] public FontStyle fontStyle { get; set; }
		[field: SerializeField] public TextAnchor alignment { get; set; }
		[field: SerializeField] public int resizeTextMaxSize { get; set; } = 40;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		[field: SerializeField] public Sprite sprite { get; set; }
		[field: SerializeField] public Type type { get; set; }
		[SerializeField] float m_FillAmount = 1f;
		/// <summary>Kept within 0..1.</summary>
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}
}
