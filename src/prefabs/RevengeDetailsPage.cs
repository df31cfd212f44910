/*
 * Shows the details of a revenge target: total unit count, opponent name and group, which defense
 * unit types are still present, resources and logo. The first UpdateData creates one unit image
 * per defense unit type. Each later update, and each user change, redraws from the stored Revenge.
 * Starting a battle switches to the battle start state with a callback that reopens this page with
 * the same data.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.scripts.models;
using battle;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.town;
using drataVio.tutorial;
using scene.transitions;
using prefabs;

namespace prefabs
{
	public class RevengeDetailsPage : Page
	{
		public ResourceEntity money;
		public ResourceEntity uranium;
		public ResourceEntity gold;
		public ResourceEntity oil;
		public ResourceEntity cobalt;

		public Button        btnStartBattle;
		public Logo          opponentLogo;
		public Text          txtOpponentName;
		public Text          txtOpponentGroupName;
		public Text          txtUnitNum;
		public GameObject    unitContainer;
		public GameObject    unitPrefab;
		
		/// <summary>
		/// Keyed by unit type. It is filled once by Init, and an empty dictionary is what triggers
		/// Init.
		/// </summary>
		private Dictionary<string, UnitImage> _units = new Dictionary<string, UnitImage>();
		private Revenge _revenge;

		private void OnEnable()
		{
			// Each time the page is enabled, the PVP tutorial step is added to the overlay and
			// shown.
			scene.ui.UiController.overlay.AddTutorialStep(Tutorial.PVPStep()).Show();

			User.Changed += OnUserChanged;
		}

		private void OnDisable()
		{
			User.Changed -= OnUserChanged;
		}

		void OnUserChanged(object sender, ChangedArgs<User> e)
		{
			UpdateView();
		}

		private void Init()
		{
			btnStartBattle.onClick.AddListener(OnStartBattle);

			foreach (Unit unitConstant in Models.con.defenseUnits)
			{
				var unitImage = unitContainer.AddInstance<UnitImage>(unitPrefab);
				unitImage.sprite = unitConstant.typeIcon;
				// Dictionary.Add throws if two defense units share the same type.
				_units.Add(unitConstant.type, unitImage);
			}
		}

		public void UpdateData(Revenge data)
		{
			if (_units.Count == 0)
			{
				Init();
			}
			
			_revenge = data;

			UpdateView();
		}

		private void UpdateView()
		{
			// set number of units
			int numUnits = _revenge.units.Sum(u => u.Value);
			// The total is the sum of all counts in the units map. For example, counts 3 and 2
			// give "5".
			txtUnitNum.text = numUnits.ToString();
			
			// set opponent name
			txtOpponentName.text = _revenge.opponent.name;
			if (_revenge.opponent.group != null)
			{
				txtOpponentGroupName.text = _revenge.opponent.group.name;
			}
			// With no group the label is hidden and keeps whatever text it had before.
			txtOpponentGroupName.gameObject.SetActive(_revenge.opponent.group != null);

			// mark dead units
			foreach (Unit unitConstant in Models.con.defenseUnits)
			{
				// A type that is missing from the map, or has a count of 0 or less, is shown as
				// unavailable.
				if (_revenge.units.ContainsKey(unitConstant.type) && _revenge.units[unitConstant.type]>0)
				{
					_units[unitConstant.type].SetAvailability(true);
				}
				else
				{
					_units[unitConstant.type].SetAvailability(false);
				}
			}

			// UpdateWares
			if (_revenge.wares != null)
			{
				// These run only when wares is not null. Otherwise the resource displays keep
				// their previous values.
				money.SetValue(_revenge.wares.money);
				uranium.SetValue(_revenge.wares.uranium);
				gold.SetValue(_revenge.wares.gold);
				oil.SetValue(_revenge.wares.oil);
				cobalt.SetValue(_revenge.wares.cobalt);
			}

			opponentLogo.SetData(_revenge.opponent);
		}

		public void OnStartBattle()
		{
			// The callback given to InstantTo shows this page again under "revengeDetails" and
			// passes the same revenge to UpdateData.
			var state = new TownController.BattleStartState(new BattleTargetModel(_revenge));
			Transitions.InstantTo(state, () => 
			{
				Window.Show<RevengeDetailsPage>("revengeDetails", p => p.UpdateData(_revenge));
			});
		}

		public override string GetTitle()
		{
			// Battle IDs that are multiples of 1988 get the alternative title. For example, 3976
			// matches and 3977 does not, and 0 also matches.
			if ( _revenge.battleID % 1988 == 0 )
			{
				return Models.i18n.Get( "revengeTitleEasteregg" );
			}
			return Models.i18n.Get ("revengeTitle");
		}

		public void ReturnToList()
		{
			Window.Show ("battleReports.revenges");
		}
	}
}
