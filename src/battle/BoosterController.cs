using System.Collections.Generic;
using System.Linq;
using drataVio.models;
using UnityEngine;

namespace battle
{
    /// <summary>
    /// The row of booster buttons on the battle start screen (attack boosters) or the defense
    /// screen (defense boosters). Defense boosters start as the town has saved them and are dirty
    /// while they differ from it.
    /// </summary>
    public class BoosterController : MonoBehaviour
    {
        private static readonly string[] ATTACK_BOOSTERS = { "powerOffensive", "healthOffensive", "medEvac", "lootBonus" };
        private static readonly string[] DEFENSE_BOOSTERS = { "powerDefensive", "healthDefensive" };

        public bool defense;
        /// <summary>
        /// One button per booster, in the order of the booster list; extra buttons are hidden.
        /// </summary>
        public BoosterButtonController[] buttons;

        public bool dirty
        {
            get
            {
                var saved = defense ? Models.town.defenseBoosters : new List<string>();
                var active = GetActiveBoosters();
                return active.Count != saved.Count || active.Except(saved).Any();
            }
        }

        private void OnEnable()
        {
            var types = defense ? DEFENSE_BOOSTERS : ATTACK_BOOSTERS;
            for (var i = 0; i < buttons.Length; i++)
            {
                buttons[i].gameObject.SetActive(i < types.Length);
                if (i < types.Length)
                    buttons[i].SetData(Models.con.boosterItems[types[i]], defense && Models.town.defenseBoosters.Contains(types[i]));
            }
        }

        public List<string> GetActiveBoosters()
        {
            return buttons.Where(e => e.gameObject.activeSelf && e.active).Select(e => e.type).ToList();
        }
    }
}
