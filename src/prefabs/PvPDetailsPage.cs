/*
 * Shows a duel opponent before a PvP battle: name, group, defense unit types, lootable resources
 * and whether changing the opponent is free. UpdateData stores the Duel fields, building the unit
 * icons on first use, and UpdateView renders them; a User change event re-renders while the page
 * is enabled. Starting a battle hands the stored opponent data to the town battle state. Changing
 * the opponent either spends a token after a yes/no dialog or goes through a coin purchase, and
 * both feed the new duel back into UpdateData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using battle;
using drataVio.core.actions;
using drataVio;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.profiles;
using drataVio.models.types;
using drataVio.tutorial;
using drataVio.town;
using scene.transitions;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class PvPDetailsPage : Page {
        /// <summary>
        /// Tint of the change-opponent image: orange when the change costs coins, blue when a token
        /// makes it free.
        /// </summary>
        private static readonly Color BTN_COIN_COLOR = new Color32(222, 136, 0, 255);
        private static readonly Color BTN_FREE_COLOR = new Color32(1, 174, 223, 255);

        public ResourceEntity money;
        public ResourceEntity uranium;
        public ResourceEntity gold;
        public ResourceEntity oil;
        public ResourceEntity cobalt;

        public Button _btnStartBattle;
        public Button _btnChangeOpponent;
        public Image imageChangeOpponent;
        public Logo _opponentLogo;
        public Text _txtOpponentName;
        public Text _txtOpponentGroupName;
        public Text PvPProtectionHint;
        public Text _txtUnitNum;
        public GameObject _unitContainer;
        public GameObject _unitPrefab;

        /// <summary>
        /// The latest duel data. These fields stay null until UpdateData first runs, and UpdateView
        /// reads them all.
        /// </summary>
        private IUserProfileable _opponent;
        private Dictionary<string, UnitImage> _units = new Dictionary<string, UnitImage>();
        private Dictionary<string, int> _opponentUnits;
        private Dictionary<string, int> _opponentPositions;
        private Ware _loot;
        private string _unitBonus;
        private string _unitSkin;

        private void OnEnable() {
            // The PvP tutorial step is added to the overlay each time the page is enabled.
            UiController.overlay.AddTutorialStep(Tutorial.PVPStep()).Show();

            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        private void OnDisable() {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        /// <summary>
        /// A user change can alter the protection item and the token count, both of which
        /// UpdateView shows.
        /// </summary>
        private void OnUserChanged(object sender, ChangedArgs<User> e) {
            UpdateView();
        }

        /// <summary>
        /// Adds the button listeners and one icon per defense unit type. It runs from UpdateData,
        /// guarded by the empty-dictionary check so that listeners and icons are not added twice.
        /// </summary>
        private void Init() {
            PvPProtectionHint.text = Models.i18n.Get("pvpProtectionHintPre").Bold().Color("#C35F5F") + " " + Models.i18n.Get("pvpProtectionHint");

            _btnStartBattle.onClick.AddListener(OnStartBattle);
            _btnChangeOpponent.onClick.AddListener(OnChangeOpponent);

            foreach (var defenseUnit in Models.con.defenseUnits) {
                UnitImage unit = _unitContainer.AddInstance<UnitImage>(_unitPrefab);
                unit.sprite = defenseUnit.typeIcon;
                _units.Add(defenseUnit.type, unit);
            }
        }

        /// <summary>
        /// Updates pvp data.
        /// </summary>
        /// <param name="data">Object containing pvp data.</param>
        public void UpdateData(Duel data) {
            // The first call builds the icons and listeners; later calls only replace the data.
            if (_units.Count == 0) Init();

            _opponent = data.opponent;
            _opponentUnits = data.units;
            _opponentPositions = data.positions;
            _loot = data.wares;
            _unitBonus = data.unitBonus;
            _unitSkin = data.unitSkin;

            UpdateView();
        }

        private void UpdateView() {
            // The protection hint is shown only while the user holds a pvpProtection duration
            // item.
            PvPProtectionHint.SetActive(Models.user.durationItems.ContainsKey("pvpProtection"));

            int unitNum = _opponentUnits.Sum(u => u.Value);
            _txtUnitNum.text = unitNum.ToString();

            _txtOpponentName.text = _opponent.name;
            // The group name is set only when there is a group; otherwise the label is hidden.
            if (_opponent.group != null) _txtOpponentGroupName.text = _opponent.group.name;
            _txtOpponentGroupName.gameObject.SetActive(_opponent.group != null);

            foreach (var unit in Models.con.defenseUnits) {
                // Lit only for types the opponent has a positive count of; all other configured
                // types are dimmed.
                if (_opponentUnits.ContainsKey(unit.type) && _opponentUnits[unit.type] > 0) {
                    _units[unit.type].SetAvailability(true);
                } else {
                    _units[unit.type].SetAvailability(false);
                }
            }

            // update available loot
            if (_loot != null) {
                // When the duel has no wares, the resource values from the previous duel stay on
                // screen.
                money.SetValue(_loot.money);
                uranium.SetValue(_loot.uranium);
                gold.SetValue(_loot.gold);
                oil.SetValue(_loot.oil);
                cobalt.SetValue(_loot.cobalt);
            }

            _opponentLogo.SetData(_opponent);

            imageChangeOpponent.color = Models.user.changeOpponentToken > 0 ? BTN_FREE_COLOR : BTN_COIN_COLOR;
        }

        public void OnStartBattle() {
            // Uses the fixed duel sector ID instead of a map sector, and passes no callback for
            // the transition.
            BattleTargetModel target = new BattleTargetModel(Constants.Sector.DUEL_SECTOR_ID, _opponent, _opponentUnits, _opponentPositions, _unitBonus, _unitSkin);
            Transitions.InstantTo(new TownController.BattleStartState(target), null);
        }

        public void OnChangeOpponent() {
            // With a token the change is free but still confirmed. The dialog slides out before
            // the request runs, and the resulting duel refreshes the page.
            if (Models.user.changeOpponentToken > 0) {
                Dialog.Show(
                    Models.i18n.Get("map.change.title"),
                    Models.i18n.Get("map.changeFree.text", "tokens", Models.user.changeOpponentToken),
                    Models.i18n.Get("yes"),
                    dialog => {
                        dialog.SlideOut();
                        new ChangeDuelOpponentWithToken().Run(result => { UpdateData(result.duel); });
                    },
                    Models.i18n.Get("no")
                );
            } else {
                // Without tokens the change costs duelChangeCoins and is confirmed through
                // ConfirmBuy, which runs ChangeDuelOpponent and refreshes the page from its duel
                // on success.
                Dialog.ConfirmBuy<GetDuelOpponent.Result>(
                    Models.con.game.duelChangeCoins,
                    new ChangeDuelOpponent().SetOnSuccess(result => { UpdateData(result.duel); }),
                    Models.i18n.Get("map.change.title"),
                    Models.i18n.Get("map.change.text", "coins", Models.con.game.duelChangeCoins.ToString("N0"))
                );
            }
        }

        public override string GetTitle() {
            return Models.i18n.Get("duelTitle");
        }
    }
}
