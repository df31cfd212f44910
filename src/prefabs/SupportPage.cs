/*
 * Collects a support request: it shows the user's name and ID, an email field, a message field and
 * a category dropdown, and sends the request through RequestSupport. The dropdown is filled once
 * in Awake from a fixed list of headings and sub-entries, each with an id of two parts joined by
 * an underscore. Each user change refills the identity fields, clears the message and resets the
 * dropdown. SendTicket checks the email, the message and the id shape in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using drataVio.models;
using drataVio.core;
using drataVio.core.actions;

namespace prefabs {

public class SupportPage : Page {

	public Text _textUsername;
	public Text _textUserID;

	public InputField _inputMail;
	public InputField _inputMessage;

	public Dropdown _categoryDropdown;
	/// <summary>
	/// Source list for the dropdown; InitDropdown copies it into the options in the same order.
	/// </summary>
	List<Category> _categories = new List<Category>();

	public override string GetTitle() {
		return Models.i18n.Get("support.page.title");
	}

	void Awake() {
		// set input options
		_inputMail.keyboardType = TouchScreenKeyboardType.EmailAddress;
		_inputMail.inputType = InputField.InputType.AutoCorrect;
		_inputMail.shouldHideMobileInput = false;
		InitDropdown();
	}

	void OnEnable() {
		ChangeEventSource<User>.Changed += OnUserChanged;
	}

	void OnDisable() {
		ChangeEventSource<User>.Changed -= OnUserChanged;
	}

	void OnUserChanged(object sender, ChangedArgs<User> e) {
		_textUserID.text = e.Now.userID.ToString();
		_textUsername.text = e.Now.name;
		// A null email keeps whatever is already typed in the field.
		if (e.Now.email != null) {
			_inputMail.text = e.Now.email;
		}
		_inputMessage.text = string.Empty;
		ResetDropdown();
	}

	void SetCategories() {
		_categories.Clear();
		// Headings are upper-cased and sub-entries are indented with two spaces; InitDropdown
		// tells them apart by whether the text equals its own upper-case form.
		_categories.Add(new Category("49_9", Models.i18n.Get("49").ToUpper()));
		_categories.Add(new Category("49_10", "  " + Models.i18n.Get("10")));
		_categories.Add(new Category("49_11", "  " + Models.i18n.Get("11")));
		_categories.Add(new Category("49_12", "  " + Models.i18n.Get("12")));
		_categories.Add(new Category("49_13", "  " + Models.i18n.Get("13")));
		_categories.Add(new Category("49_9", "  " + Models.i18n.Get("9")));
		_categories.Add(new Category("50_9", Models.i18n.Get("50").ToUpper()));
		_categories.Add(new Category("50_14", "  " + Models.i18n.Get("10")));
		_categories.Add(new Category("50_15", "  " + Models.i18n.Get("11")));
		_categories.Add(new Category("50_16", "  " + Models.i18n.Get("12")));
		_categories.Add(new Category("50_18", "  " + Models.i18n.Get("13")));
		_categories.Add(new Category("50_9", "  " + Models.i18n.Get("9")));
		_categories.Add(new Category("52_52", Models.i18n.Get("52").ToUpper()));
		_categories.Add(new Category("52_51", "  " + Models.i18n.Get("51")));
		_categories.Add(new Category("52_53", "  " + Models.i18n.Get("53")));
		_categories.Add(new Category("52_54", "  " + Models.i18n.Get("54")));
		_categories.Add(new Category("52_52", "  " + Models.i18n.Get("52")));
	}

	void InitDropdown() {
		SetCategories();
		foreach (Category category in _categories) {
			DropDownOption opt = new DropDownOption(category.id, category.text);
			// bold the headings
			if (opt.text.ToUpper() == opt.text) {
				opt.text = opt.text.Bold();
			}
			_categoryDropdown.options.Add(opt);
		}
		ResetDropdown();
	}

	void ResetDropdown() {
		// Index 0 selects the first entry, a heading, and the caption is then overwritten with the
		// please-choose prompt in heading style.
		_categoryDropdown.value = 0;
		_categoryDropdown.captionText.text = Models.i18n.Get("pleaseChoose");
		_categoryDropdown.captionText.fontSize = 24;
		_categoryDropdown.captionText.fontStyle = FontStyle.BoldAndItalic;
	}

	public void OnCategoryChange() {
		// The caption is styled as a heading when the selected text is one, which InitDropdown bolded.
		if (_categoryDropdown.captionText.text.StartsWith("<b>")) {
			_categoryDropdown.captionText.fontSize = 24;
			_categoryDropdown.captionText.fontStyle = FontStyle.BoldAndItalic;
		}
		else {
			_categoryDropdown.captionText.fontSize = 32;
			_categoryDropdown.captionText.fontStyle = FontStyle.Normal;
		}
	}

	public void SendTicket() {
		// The cast expects options added by InitDropdown. Their id splits on the underscore into
		// the two parts RequestSupport takes, e.g. 49_10 gives 49 and 10.
		var selectedOption = (DropDownOption)_categoryDropdown.options[_categoryDropdown.value];
		if (selectedOption == null) {
			throw new System.NullReferenceException("selected ticket option invalid");
		}
		string ticketid = selectedOption.id;
		string[] parts = ticketid.Split('_');
		// The email needs more than four characters and an @. The checks run in order, so only the
		// first failure is shown in the dialog.
		if (_inputMail.text.Length <= 4 || !_inputMail.text.Contains("@")) {
			Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("support.missingMail"));
		}
		else if (_inputMessage.text.Length == 0) {
			Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("support.enterMessage"));
		}
		else if (parts.Length != 2) {
			Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("support.chooseSubject"));
		}
		else {
			new RequestSupport(_inputMail.text, parts[0], parts[1], _inputMessage.text).Run();
		}
	}

	struct Category {
		public string id;
		public string text;
		public Category(string id, string text) {
			this.id = id;
			this.text = text;
		}
	}

	class DropDownOption : Dropdown.OptionData {
		public DropDownOption(string id, string text) : base() {
			this.text = text;
			this.id = id;
		}
		public string id { get; private set; }
	}
}

}
