/*
 * Buys and starts a building whose type must be a key of Models.con.buildings. It keeps the type
 * and coin price so that success can report them as an analytics event.
 */
using System;
using drataVio.models;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace drataVio.core.actions {
    public sealed class BuyAndStartBuilding : AbstractUpdate<DefaultResult> {
        private string _buildingType;
        private int _price;

        public BuyAndStartBuilding(string type, int coinsNeeded):base("buyAndStartBuilding") {
            if (!Models.con.buildings.ContainsKey(type)) {
                throw new ArgumentException("type = " + type);
            }
            _buildingType = type;
            _price = coinsNeeded;
            this.AddField("type", _buildingType);
        }

        /// <summary>
        /// The level is read from Models.town as already updated by this response, and targetLevel
        /// is that level plus one.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            var building = Models.town.buildings[_buildingType];

            Analytics.CustomEvent("buyAndStartBuilding", new Dictionary<string, object>
            {
                { "userID", Models.user.userID },
                { "building", _buildingType },
                { "price", _price },
                { "targetLevel", building.level + 1 }
            });
        }
    }
}
