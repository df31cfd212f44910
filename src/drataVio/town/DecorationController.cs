/*
 * Drives one town decoration: it is shown only if the user owns its ID, and its constants entry is
 * refreshed from every Constants change event after Init. Only one of two icons is shown at a
 * time: the visit icon while some ware of the decoration is still unvisited, or the wares icon
 * while wares are waiting. Clicks open the visit page or the visitors page for this decoration.
 * Init has to run before a Constants change fires, otherwise _townDecoration stays unset for the
 * name, ware and position lookups.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using static drataVio.models.Wares;
using prefabs;
using UnityEngine;
using scene.audio;

namespace drataVio.town
{
	public class DecorationController: MonoBehaviour
	{

		public int decorationID;

		public DecorationWaresIcon waresIcon;

		public GameObject visitIcon;
	
		private Constants.TownDecoration _townDecoration;
		private IUserProfileable _user;

		public void Init ()
		{
			ChangeEventSource<Constants>.Changed += OnConstantsChanged;
		}

		private void OnDestroy ()
		{
			ChangeEventSource<Constants>.Changed -= OnConstantsChanged;
		}

		private void OnConstantsChanged(object sender, ChangedArgs<Constants> e)
		{
			// Looks up this decoration's entry by its own ID in each new constants value.
			_townDecoration = e.Now.townDecorations [decorationID];
		}

		public bool MaybeShow (IUserProfileable user)
		{
			// The user is kept for the visit icon check and the visit click.
			_user = user;
			var display = _user.townDecorations.Contains (decorationID);
			
			gameObject.SetActive (display);
			return display;
		}

		public void AdjustVisitIcon (bool interactable)
		{
			if (!visitIcon) {
				throw new InvalidOperationException ("AdjustVisitIcon() for " + _townDecoration.GetName () + " - visitIcon not set");
			}
			waresIcon.SetActive (false);
			// Shown only when interactable and at least one ware key is missing from the user's
			// visits; e.g. wares a and b with only a visited shows it.
			visitIcon.SetActive (interactable && _townDecoration.wares.Any (w => !_user.townVisits.ContainsKey (w.Key)));
		}

		public void AdjustWaresIcon (DecorationWares dw)
		{
			if (!waresIcon) {
				throw new InvalidOperationException ("AdjustWaresIcon() for " + _townDecoration.GetName () + " - waresIcon not set");
			}
			visitIcon.SetActive (false);
			
			// No wares object or a count of zero or less hides the icon; e.g. wares 0 ends here.
			if (dw == null || dw.wares <= 0) {
				waresIcon.SetActive (false);
				return;
			}
			waresIcon.AdjustRotation (dw);
			// Color follows the town's money against its money limit, not this decoration's own
			// count.
			waresIcon.AdjustColor (Models.town.wares ["money"], Models.town.maxWares ["money"]);
			waresIcon.SetActive (true);
			
		}

		public int GetPosition ()
		{
			return _townDecoration.position;
		}

		public void OnClickVisit ()
		{
			if (_user == null) {
				throw new InvalidOperationException ("OnClickVisit() for " + _townDecoration.GetName () + " - _user not set");
			}
			Window.Show<VisitDecorationPage> ("visitDecoration", wc => wc.Init (_user, _townDecoration));
		}

		public void OnClickShowVisitors ()
		{
			Window.Show<VisitorsPage> ("visitors", visitorsPage => {
				visitorsPage.Init(_townDecoration);	
			});						
		}
		
	}
}
