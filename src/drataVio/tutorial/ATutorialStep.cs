/*
 * Base for tutorial steps, which are linked into a chain through _successor. A step's completion
 * is recorded both in the user model's tutorial list and in PlayerPrefs under its name, and a
 * ModifyUser action is run. Reset removes the step from both stores and runs a reset action.
 */
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;

namespace drataVio.tutorial {
	public abstract class ATutorialStep {
		protected string _name;
		protected string _text;
		protected bool _useFemaleSpeaker;
		protected bool _noSound;

		protected ATutorialStep _successor;




		//- Properties
		public string text { get { return _text; } }
		public bool useFemaleSpeaker { get { return _useFemaleSpeaker; } }
		public bool noSound { get { return _noSound; } }




		//- Behaviours
		//Return a boolean value indicating if the step should be shown or not. True implies yes, false implies no.
		public virtual bool Init() {
			return true;
		}
		public virtual ATutorialStep Continue(){
			// Reaching the end of the chain marks this last step complete, and the method then
			// returns null.
			if (_successor == null) Complete();
			return GetSuccessor();
		}
		public virtual void Complete(){
			// The local list add and the PlayerPrefs write happen only once, but the ModifyUser
			// action runs on every call.
			if (!Models.user.tutorial.Contains(_name)) {
				Models.user.tutorial.Add(_name);
				PlayerPrefs.SetInt(_name, 1);
			}
			new ModifyUser("tutorialComplete",_name).Run();
		}
		public virtual ATutorialStep Reset() {
			PlayerPrefs.DeleteKey(_name);
			Models.user.tutorial.Remove(_name);
			new ModifyUser("tutorialReset", _name).Run();
			return this;
		}




		//- Access
		public ATutorialStep GetSuccessor(){
			return _successor; 
		}
		public bool IsCompleted() {
			// Either store is enough, so a step recorded only in PlayerPrefs still counts as
			// completed.
			return Models.user.tutorial.Contains(_name) || PlayerPrefs.GetInt(_name)==1;
		}
	}
}
