// Stand-in for Unity's UI controls (Selectable, ColorBlock, Button, Slider, InputField, Dropdown): plain, written from its callers in src/.
// Values are kept; a value set from code fires onValueChanged when it changes, as in Unity. The scenes wire
// these events to the pages' handlers (RecruitUnitsPage.OnSliderChanged, NameOrLogin.OnEndEdit, SupportPage.OnCategoryChange…).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		[field: SerializeField] public bool interactable { get; set; } = true;
		[field: SerializeField] public Transition transition { get; set; } = Transition.ColorTint;
		[field: SerializeField] public ColorBlock colors { get; set; } = new ColorBlock
		{
			normalColor = Color.white,
			highlightedColor = new Color(0.96f, 0.96f, 0.96f),
			pressedColor = new Color(0.78f, 0.78f, 0.78f),
		};
		[field: SerializeField] public Graphic targetGraphic { get; set; }
		public Image image { get { return targetGraphic as Image; } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		[field: SerializeField] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		[field: SerializeField] public Direction direction { get; set; }
		[field: SerializeField] public RectTransform fillRect { get; set; }

		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		/// <summary>Changing a bound pulls the value back within the range.</summary>
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		/// <summary>Kept within minValue..maxValue.</summary>
		public float value { get { return m_Value; } set { Set(value); } }

		void Set(float input)
		{
			float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (clamped == m_Value) return;
			m_Value = clamped;
			onValueChanged.Invoke(clamped);
		}
	}

	public class InputField : Selectable
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum InputType { Standard, AutoCorrect, Password }
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		[field: SerializeField] public ContentType contentType { get; set; }
		[field: SerializeField] public InputType inputType { get; set; }
		[field: SerializeField] public TouchScreenKeyboardType keyboardType { get; set; }
		[field: SerializeField] public bool shouldHideMobileInput { get; set; }
		/// <summary>No on-screen keyboard opens, so no edit is canceled.</summary>
		public bool wasCanceled { get { return false; } }

		[SerializeField] string m_Text = "";
		/// <summary>Never null; a change fires onValueChanged.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (value == m_Text) return;
				m_Text = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text { get; set; }
		}
		public class DropdownEvent : UnityEvent<int> { }
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		[field: SerializeField] public Text captionText { get; set; }
		public List<OptionData> options { get; } = new List<OptionData>();

		[SerializeField] int m_Value;
		/// <summary>
		/// Index of the chosen option, kept within the options (unchanged while there are none); a change shows
		/// the option's text in captionText and fires onValueChanged.
		/// </summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || options.Count == 0) return;
				m_Value = Mathf.Clamp(value, 0, options.Count - 1);
				if (captionText != null) captionText.text = options[m_Value].text;
				onValueChanged.Invoke(m_Value);
			}
		}
	}
}
