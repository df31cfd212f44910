/*
 * Action "setAvatarItems" that sends the chosen item IDs and coin price as one JSON "params"
 * field, e.g. {"avatarItems":[...],"coinPrice":n}. On success it records an analytics event per
 * newly bought item.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using drataVio.models;
using UnityEngine.Analytics;
using System.Linq;

namespace drataVio.core.actions
{
    public sealed class SetAvatarItems : AbstractUpdate<DefaultResult>
    {

        private List<int> _boughtItems;

        public SetAvatarItems(List<int> avatarItems, int coinPrice)
            : base("setAvatarItems")
        {
            AddField("params", JsonConvert.SerializeObject(new { avatarItems, coinPrice }));
            // This is computed at construction, against what the user owned before the request.
            // Except also drops duplicates, so [3, 5, 5] with 3 owned gives [5].
            _boughtItems = avatarItems.Except(drataVio.models.Models.user.avatarItems.Keys).ToList();
        }

        protected override void OnSuccess(DefaultResult result)
        {
            // Each event looks up the price in Models.con.avatarItems, so every bought ID must
            // exist there.
            _boughtItems.ForEach(id =>
            {
                Analytics.CustomEvent(
                    "buyAvatarItem",
                    new Dictionary<string, object>(){
                        { "userID", drataVio.models.Models.user.userID },
                        { "id", id },
                        { "price", drataVio.models.Models.con.avatarItems[id].price }
                    }
                );

            });
        }

    }
}
