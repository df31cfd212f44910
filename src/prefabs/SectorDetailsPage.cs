/*
 * Shows an NPC map sector before a liberation battle: unit total, unit types, loot, and whether
 * the opponent may be switched. SetData only stores the sector ID; the view is built when a Map
 * change event arrives while the page is enabled. A liberated sector closes the page with an error
 * dialog. A sector with an active battle calls ShowBattlePlay with that battle's ID instead of
 * rendering.
 */
using System.Collections.Generic;
using System.Linq;
using battle;
using drataVio.core;
using drataVio.core.actions;
using drataVio;
using drataVio.models;
using static drataVio.models.Constants;
using Sector = drataVio.models.Map.Sector;
using drataVio.models.profiles;
using drataVio.models.types;
using scene.transitions;
using drataVio.town;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class SectorDetailsPage : Page {
        public ResourceEntity money;
        public ResourceEntity uranium;
        public ResourceEntity gold;
        public ResourceEntity oil;
        public ResourceEntity cobalt;

        public Button _btnStartBattle;
        public Button _btnChangeOpponent;
        public GameObject _btnChangeOpponentDisabled;
        public Text _txtUnitNum;
        public GameObject _unitContainer;
        public GameObject _unitPrefab;

        private int _sectorID;
        /// <summary>
        /// Stays null until the first map change, and OnStartBattle reads it.
        /// </summary>
        private Sector _sector;
        private Dictionary<string, UnitImage> _units = new Dictionary<string, UnitImage>();

        private void Awake() {
            // Listeners are added once, in Awake, so reopening the page does not add duplicates.
            _btnStartBattle.onClick.AddListener(OnStartBattle);
            _btnChangeOpponent.onClick.AddListener(OnChangeOpponent);

            // setup unit icons
            foreach (var defenseUnit in Models.con.defenseUnits) {
                var unit = _unitContainer.AddInstance<UnitImage>(_unitPrefab);
                unit.sprite = defenseUnit.typeIcon;
                _units.Add(defenseUnit.type, unit);
            }
        }

        public void SetData(int sectorID) {
            _sectorID = sectorID;
        }

        private void OnEnable() {
            ChangeEventSource<Map>.Changed += OnMapChanged;
        }

        private void OnDisable() {
            ChangeEventSource<Map>.Changed -= OnMapChanged;
        }

        public void OnMapChanged(object sender, ChangedArgs<Map> args) {
            // The sector is looked up by ID and re-read on every map change.
            _sector = Models.map.sectors[_sectorID];

            if (_sector.isLiberated) {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("townMap.alreadyLiberated"));
                Close();
                return;
            }

            // Returns early, leaving the rest of the view as it was last rendered.
            if (_sector.IsBattleActive()) {
                scene.Controllers.battle.ShowBattlePlay(_sector.GetActiveBattle().battleID);
                return;
            }

            int unitNum = _sector.units.Sum(u => u.Value);
            // Formatted with group separators; for example, 1234 shows as "1,234" in an English
            // culture.
            _txtUnitNum.text = unitNum.ToString("N0");

            // When switching is not allowed, the button is disabled and the disabled overlay is
            // shown.
            var opponentChangeAllowed = _sector.MaySwitchOpponent();
            // change opponent button
            _btnChangeOpponent.interactable = opponentChangeAllowed;
            _btnChangeOpponentDisabled.SetActive(!opponentChangeAllowed);

            // show sector units
            foreach (var unit in Models.con.defenseUnits) {
                // An icon is lit only when the sector has a positive count of that type.
                _units[unit.type].SetAvailability(_sector.units.ContainsKey(unit.type) && _sector.units[unit.type] > 0);
            }

            // The loot comes from the map model by sector ID, not from the sector object.
            var loot = Models.map.GetSectorLoot(_sectorID);
            money.SetValue(loot.money);
            uranium.SetValue(loot.uranium);
            gold.SetValue(loot.gold);
            oil.SetValue(loot.oil);
            cobalt.SetValue(loot.cobalt);
        }

        public void OnStartBattle() {
            // The target uses a new NpcProfile and fixed unit bonus and skin strings.
            BattleTargetModel target = new BattleTargetModel(_sector.sectorID, new NpcProfile(), _sector.units, _sector.positions, "default", "alpha");
            Transitions.InstantTo(new NpcTownController.BattleStartState(target), null);
        }


        public void OnChangeOpponent() {
            // A paid switch costing sectorChangeCoins. No success callback is attached; the page
            // itself refreshes only on a Map change event.
            Dialog.ConfirmBuy<DefaultResult>(
                Models.con.game.sectorChangeCoins,
                new ChangeOpponent(_sectorID),
                Models.i18n.Get("map.change.title"),
                Models.i18n.Get("map.change.text", "coins", Models.con.game.sectorChangeCoins.ToString("N0"))
            );
        }

        public override string GetTitle() {
            // The title is the same for every sector and does not include the ID.
            return Models.i18n.Get("liberateSectorTitle");
        }
    }
}
