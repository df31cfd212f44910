/*
 * Renders one row of a ware's transport history: an icon, a signed amount, a localized result
 * message and a natural-language time. SetData stores the entry and ware type, then sets each
 * part. Every part is chosen by the entry's result string. Arrival and unload use building icons
 * looked up by ware-specific names, the other results use Inspector sprites, and losses from
 * razzia or patrol are shown in red with a minus sign.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    // ReSharper disable once CheckNamespace
    public class TransportEntry : MonoBehaviour
    {
        public Image resultIcon;
        public Text resultText;
        public Text amount;
        public Text dt;
        public Sprite returnIcon;
        public Sprite razziaIcon;
        public Sprite patrolIcon;

        /// <summary>
        /// Light grey for normal amounts and red for lost amounts.
        /// </summary>
        static readonly Color _successColor = new Color32(235, 235, 235, 255);
        static readonly Color _razziaColor = new Color32(195, 95, 95, 255);

        string _type;

        GetTransports.TransportEntry _data;

        public void SetData(GetTransports.TransportEntry data, string type)
        {
            // Both fields must be set before the Set* calls below, which read them.
            _data = data;
            _type = type;

            SetIcon();
            SetAmount();
            SetMessage();
            SetDate();
        }

        void SetIcon()
        {
            if (_data.result == "arrival")
            {
                // The building icon key is the ware type followed by "Transport", set inside a
                // LoadResourceEvent callback.
                scene.ResourceHolder.LoadResourceEvent += (res) =>
                {
                    resultIcon.sprite = res.buildingIconsNamed[_type + "Transport"];
                };
            }
            else if (_data.result == "unload")
            {
                scene.ResourceHolder.LoadResourceEvent += (res) =>
                {
                    resultIcon.sprite = res.buildingIconsNamed[_type + "Depot"];
                };
            }
            else
            {
                // Any result other than arrival, unload, return or patrol falls through to the
                // razzia icon.
                if (_data.result == "return")
                    resultIcon.sprite = returnIcon;
                else if (_data.result == "patrol")
                    resultIcon.sprite = patrolIcon;
                else
                    resultIcon.sprite = razziaIcon;
            }

            // arrival -> rotate wares
            resultIcon.transform.rotation =
                (_data.result == "arrival" || _data.result == "return")
                    ? new Quaternion(0, 180f, 0, 0)
                    : Quaternion.identity;
        }

        void SetAmount()
        {
            // The same razzia-or-patrol test picks both the colour and the minus prefix.
            amount.color = (_data.result == "razzia" || _data.result == "patrol") 
                ? _razziaColor
                : _successColor;

            amount.text = (_data.result == "razzia" || _data.result == "patrol")
                ? "-" + _data.amount
                : "" + _data.amount;
        }

        void SetMessage()
        {
            // The localization key is built directly from the result string.
            resultText.text = Models.i18n.Get("outpost.list.result." + _data.result);
        }

        void SetDate()
        {
            // The entry time is converted to local time before it is formatted.
            dt.text = Utilities.GetNaturalTime(_data.dt.ToLocalTime());
        }
    }
}
