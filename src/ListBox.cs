using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A selection list: each option has a value, a label and a sprite. The player's pick and
/// SetValue fire onValueChanged; SetSelectedIndex selects silently.
/// </summary>
public class ListBox : MonoBehaviour
{
	[System.Serializable]
	public class Option
	{
		public int value;
		public string label;
		public Sprite sprite;
	}

	public delegate void ValueChanged(ListBox listBox);

	public ValueChanged onValueChanged;
	public List<Option> options = new List<Option>();
	public Text title;
	/// <summary>
	/// One button per option is made from optionPrefab under optionContainer.
	/// </summary>
	public Button optionPrefab;
	public Transform optionContainer;
	public bool changeTitleToSelectedOption;

	private int _selectedIndex = -1;

	public int valueInt
	{
		get { return options[_selectedIndex].value; }
	}

	public Sprite valueSprite
	{
		get { return options[_selectedIndex].sprite; }
	}

	void Awake()
	{
		BuildButtons();
	}

	public int GetSelectedIndex()
	{
		return _selectedIndex;
	}

	public void SetSelectedIndex(int index)
	{
		_selectedIndex = index;
		if (changeTitleToSelectedOption && title != null && index >= 0)
			title.text = options[index].label;
	}

	/// <summary>
	/// Selects the option holding value (none if there is none) and fires onValueChanged.
	/// </summary>
	public void SetValue(int value)
	{
		Select(options.FindIndex(o => o.value == value));
	}

	public void SetOptions(string[] labels)
	{
		var values = new int[labels.Length];
		for (int i = 0; i < values.Length; i++)
			values[i] = i;
		SetOptions(values, labels);
	}

	public void SetOptions(int[] values, string[] labels)
	{
		options.Clear();
		for (int i = 0; i < values.Length; i++)
			options.Add(new Option { value = values[i], label = labels[i] });
		_selectedIndex = -1;
		BuildButtons();
	}

	public void Reset()
	{
		SetOptions(new int[0], new string[0]);
	}

	private void Select(int index)
	{
		SetSelectedIndex(index);
		if (onValueChanged != null)
			onValueChanged(this);
	}

	private void BuildButtons()
	{
		if (optionPrefab == null)
			return;
		foreach (Transform child in optionContainer)
			Destroy(child.gameObject);
		for (int i = 0; i < options.Count; i++)
		{
			int index = i;
			var button = optionContainer.AddInstance(optionPrefab);
			button.GetComponentInChildren<Text>().text = options[i].label;
			button.onClick.AddListener(() => Select(index));
		}
	}
}
