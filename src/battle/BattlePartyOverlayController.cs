/*
 * Fills a battle overlay for one party: name, logo, rank, role icon, booster icons, and unit
 * counts for start, losses and remaining. SetData stores the profile and counts. UpdateView then
 * writes the numbers and calls the profile's Accept, which dispatches to the matching Visit
 * overload to fill the user part. The unit overload also listens to each unit's AmountChanged
 * event, keeping losses and current up to date as amounts change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using prefabs;
using scene;

namespace battle
{
	public class BattlePartyOverlayController : MonoBehaviour, IProfileView
	{

        public Sprite attackerIcon;
        public Sprite defenderIcon;

        public Image roleIcon;

        public GameObject userContainer;

        public Transform boosterContainer;
		public Logo logo;

        public Text username;
        public Image rankIcon;
        public Text rankName;

        public Text start;
        public Text losses;
        public Text current;

        IProfile _profile;

        int _start;
        int _losses;
        int _current;

        /// <summary>
        /// Static, so all overlays share these arrays; each instance rebuilds them once, on its
        /// first enable, from the booster constants.
        /// </summary>
        static Constants.BoosterItem[] attackBoosters;
        static Constants.BoosterItem[] defenseBoosters;

        private static readonly Color activeColor = new Color32(255, 255, 255, 255);
		private static readonly Color inactiveColor = new Color32(255, 255, 255, 96);

        bool _initialized;

        void OnEnable()
        {
            if (_initialized)
                return;

            attackBoosters = new Constants.BoosterItem[] {
                    Models.con.boosterItems["powerOffensive"],
                    Models.con.boosterItems["healthOffensive"],
                    Models.con.boosterItems["medEvac"],
                    Models.con.boosterItems["lootBonus"],
                };

            defenseBoosters = new Constants.BoosterItem[] {
                    Models.con.boosterItems["powerDefensive"],
                    Models.con.boosterItems["healthDefensive"],
                };

            _initialized = true;
        }

		public void SetData(IProfile profile, int start) {

			_profile = profile;
            _start = start;
            _losses = 0;
            _current = _start;

            UpdateView();

            // Runs after UpdateView because a user profile's Visit shows the booster container;
            // this overload hides it again.
            boosterContainer.gameObject.SetActive(false);

        }

        public void SetData(IProfile profile, List<UnitController> units, bool isAttacker, List<string> boosters)
        {

            _profile = profile;
            // Start is the sum of all unit amounts, e.g. units of 30 and 20 give 50.
            _start = units.Sum(e => e.model.amount);
            _losses = 0;
            _current = _start;
            roleIcon.sprite = isAttacker ? attackerIcon : defenderIcon;

            UpdateView();

            foreach (var unit in units)
            {
                unit.model.AmountChanged += (sender, e) => {
                    // GetDelta is old minus new, so a drop from 30 to 22 adds 8 to losses, and
                    // current becomes start minus the total losses.
                    _losses += e.GetDelta();
                    _current = _start - _losses;

                    losses.text = _losses.ToString();
                    current.text = _current.ToString();
                };
            }

            var con = isAttacker ? attackBoosters : defenseBoosters;
            var i = 0;

            // Fills one container child per booster in order, so boosterContainer needs at least
            // as many children as the list has items. Boosters the party owns are drawn opaque and
            // the rest with alpha 96.
            foreach (var item in con)
            {
                    var child = boosterContainer.GetChild(i++);
                    var icon = child.GetComponent<Image>();

                    icon.sprite = item.icon;
                icon.color = boosters.Contains(item.type) ? activeColor : inactiveColor;
                    child.gameObject.SetActive(true);
            }

            // Hides leftover children, e.g. the last two of six when four attack boosters are
            // shown.
            while (i < boosterContainer.childCount)
                    boosterContainer.GetChild(i++).gameObject.SetActive(false);
            
        }

        private void UpdateView()
        {
            start.text = _start.ToString();
            losses.text = _losses.ToString();
            current.text = _current.ToString();

            _profile.Accept(this);
        }

		public void Visit(IUserProfile profile) {

			userContainer.SetActive(true);

			username.text = profile.name;
			logo.SetData(profile, true);
			rankIcon.sprite = UserHelpers.RankIcon(profile);
			rankName.text = UserHelpers.RankText(profile);

			rankIcon.gameObject.SetActive(true);
			rankName.gameObject.SetActive(true);
            boosterContainer.gameObject.SetActive(true);
            
		}

		/// <summary>
		/// NPC profiles have no rank and show no boosters.
		/// </summary>
		public void Visit(INpcProfile profile) {

			userContainer.SetActive(true);

			username.text = profile.name;
			logo.SetData(profile, true);

			rankIcon.gameObject.SetActive(false);
			rankName.gameObject.SetActive(false);
            boosterContainer.gameObject.SetActive(false);

        }

		/// <summary>
		/// Group and admin profiles are not supported here; passing one to SetData throws from
		/// UpdateView.
		/// </summary>
		public void Visit(IGroupProfile profile) {
			throw new NotSupportedException();
		}

		public void Visit(IAdminProfile profile) {
			throw new NotSupportedException();
		}
	}
}
