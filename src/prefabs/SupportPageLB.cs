using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;

namespace prefabs
{
	/// <summary>
	/// Support page where users choose a subject from a dropdown menu and send a message to the drataVio team.
	/// </summary>
	public class SupportPageLB : Page
	{
		public Text _textUsername;
		public Text _textUserID;
		public InputField _inputMail;
		public InputField _inputMessage;
		public Text _textCategorySelected;

		public ListBox _ddlCategories;

		private struct Category {
			public string id;
			public string text;

			public Category(string id, string text) {
				this.id = id;
				this.text = text;
			}
		}
		private List<Category> _categories;

		void Awake ()
		{
			// Email keyboard and visible mobile input make typing an address easier on touch
			// devices.
			_inputMail.keyboardType = TouchScreenKeyboardType.EmailAddress;
			_inputMail.inputType = InputField.InputType.AutoCorrect;
			_inputMail.shouldHideMobileInput = false;
		}

		public override string GetTitle() {
			return Models.i18n.Get("support.page.title"); // display 'Support' when clicking on the corresponding button from settings page
		}

		void Start()
		{
			SetCategories();	//set categories ie. prettyprint the question and then wrap it in the "Category" struct
			_ddlCategories.changeTitleToSelectedOption = true;
		}


		void OnEnable()
		{
			// Subscribed only while enabled, so a hidden page never writes into its fields.
			ChangeEventSource<User>.Changed += OnUserChanged;
		}

		void OnDisable()
		{
			ChangeEventSource<User>.Changed -= OnUserChanged;
		}

		void OnUserChanged(object sender, drataVio.models.ChangedArgs<User> e)
		{
			_textUserID.text = e.Now.userID.ToString();
			_textUsername.text = e.Now.name;
			// A null email leaves whatever the player already typed in place.
			if (e.Now.email != null)
				_inputMail.text = e.Now.email;
		}

		/// <summary>
		/// Invoked when button SendMail is pressed.
		/// Checks if selected category, message and mail address are appropriate and then sends the mail request.
		/// </summary>
		public void SendTicket() 
		{
			// The selected index maps one-to-one onto _categories because SetCategories passes
			// each list position as the option value.
			string category = _categories[_ddlCategories.valueInt].id;
			// Only ids of the form "subject_topic" split into two parts; the "0" placeholder
			// yields one part and so triggers the choose-subject error.
			string[] parts = category.Split ('_');

			// The address must be longer than four characters and contain "@"; this is the only
			// mail check before sending.
			if(_inputMail.text.Length <= 4 || _inputMail.text.Contains("@") == false) { 
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("support.missingMail"));
			} else if(_inputMessage.text.Length == 0) {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("support.enterMessage"));
			} else if(parts.Length != 2) {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("support.chooseSubject"));
			} else {
				new drataVio.core.actions.RequestSupport(_inputMail.text, parts[0], parts[1], _inputMessage.text).Run();
			}
		}

		private void SetCategories()
		{
			// reset categories
			_ddlCategories.Reset();
			_categories = new List<Category>();

			//set 1st option 
			_categories.Add(new Category("0", Models.i18n.Get("pleaseChoose")));

			//set all other options, grouped by subject
			_categories.Add(new Category("49_9", Models.i18n.Get("49").ToUpper()));
			// Topic rows are indented with two spaces under their upper-cased subject header;
			// several rows share an id, so duplicate ids are expected here.
			_categories.Add(new Category("49_10", string.Format("  {0}", Models.i18n.Get("10"))));
			_categories.Add(new Category("49_11", string.Format("  {0}", Models.i18n.Get("11"))));
			_categories.Add(new Category("49_12", string.Format("  {0}", Models.i18n.Get("12"))));
			_categories.Add(new Category("49_13", string.Format("  {0}", Models.i18n.Get("13"))));
			_categories.Add(new Category("49_9", string.Format("  {0}", Models.i18n.Get("9"))));

			_categories.Add(new Category("50_9", Models.i18n.Get("50").ToUpper()));
			// These rows reuse the subject-49 label keys but carry their own topic ids.
			_categories.Add(new Category("50_14", string.Format("  {0}", Models.i18n.Get("10"))));
			_categories.Add(new Category("50_15", string.Format("  {0}", Models.i18n.Get("11"))));
			_categories.Add(new Category("50_16", string.Format("  {0}", Models.i18n.Get("12"))));
			_categories.Add(new Category("50_18", string.Format("  {0}", Models.i18n.Get("13"))));
			_categories.Add(new Category("50_9", string.Format("  {0}", Models.i18n.Get("9"))));

			_categories.Add(new Category("52_52", Models.i18n.Get("52").ToUpper()));
			_categories.Add(new Category("52_51", string.Format("  {0}", Models.i18n.Get("51"))));
			_categories.Add(new Category("52_53", string.Format("  {0}", Models.i18n.Get("53"))));
			_categories.Add(new Category("52_54", string.Format("  {0}", Models.i18n.Get("54"))));
			_categories.Add(new Category("52_52", string.Format("  {0}", Models.i18n.Get("52"))));

			// Unpack categories
			int[] indexes = new int[_categories.Count];
			string[] labels = new string[_categories.Count];
			int ix = 0;
			foreach (var category in _categories) {
				indexes[ix] = ix;
				labels[ix] = category.text;
				ix++;
			}

			// Assign to selection box
			_ddlCategories.SetOptions(indexes, labels);
			// Index 0 is the "pleaseChoose" placeholder, so a fresh page cannot send until a real
			// topic is chosen.
			_ddlCategories.SetSelectedIndex(0);
		}

	}
}
