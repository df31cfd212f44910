/*
 * Links a Facebook login to the account and hides all of this row's children whenever the user
 * changes. A click does something only when the user has no Facebook link. It asks for an access
 * token, and a non-empty token is sent with AddCredentialsFacebook. On success it shows a dialog
 * and runs Refresh.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using prefabs;

namespace prefabs
{
	public class FacebookSettingEntity : MonoBehaviour 
	{
		public Color buttonColorOn;
		public Color buttonColorOff;
		public Text labelText;
		public Text buttonText;
		public Image buttonImage;

		void OnEnable ()
		{
            User.Changed += OnUserChanged;
		}

		void OnDisable ()
		{
            User.Changed -= OnUserChanged;
        }

        void OnUserChanged (object sender, ChangedArgs<User> e)
		{
			Refresh ();
        }

		void Refresh()
		{
			// Refresh does not show state. It deactivates every child GameObject of this row.
			var children = base.gameObject.Children();
			foreach (var child in children)
			{
				child.SetActive(false);
			}
		}

		public void OnButtonClicked()
		{
			if ( !Models.user.hasFacebook )
			{
				App.instance.facebook.GetAccessToken().Then( accessToken => 
				{
					// A null or empty token sends nothing and shows no dialog.
					if ( !string.IsNullOrEmpty(accessToken) )
	        		{
		        		new AddCredentialsFacebook(accessToken).Run(response => {
		        			Dialog.Show(Models.i18n.Get("addFacebookCredentialsSuccessfulTitle"),
						                Models.i18n.Get("addFacebookCredentialsSuccessfulText"),
						                Models.i18n.Get("ok"));
		        			Refresh();
		            	});
	        		}				
				}).Done();
			}
        }
	}
}
