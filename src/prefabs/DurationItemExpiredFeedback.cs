/*
 * Fills a popup for an expired duration item from a DurationItemExpiredEvent and plays the
 * feedback sound on enable. The header inserts the item's localized title in bold. The message
 * shows the end time in the current culture's short "g" date format. The icon is looked up by type
 * in a LoadResourceEvent handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using scene;
using scene.audio;

namespace prefabs
{
    public class DurationItemExpiredFeedback : AbstractFeedback
    {
        public Image itemIcon;
        public Text titleText;
        public Text textText;

        void OnEnable()
        {
            Sound.FEEDBACK.Play();
        }

        public override AbstractFeedback InitFromEvent(IServerEvent e)
        {
            var eDurationExpired = (e as DurationItemExpiredEvent);
            this.SetData(eDurationExpired.type, eDurationExpired.dtEnd);
            return this;
        }

        public void SetData(string type, DateTime dtEnd)
        {
            titleText.text = Models.i18n.Get("durationItemExpired.header", "type", Models.i18n.Get("shop_items_duration_title_" + type).Bold());
            textText.text = Models.i18n.Get("durationItemExpired.message", "dtEnd", dtEnd.ToString("g"));

            scene.ResourceHolder.LoadResourceEvent += (resources) =>
            {
                this.itemIcon.sprite = resources.durationIconsNamed[type];
            };

            this.gameObject.SetActive(true);
        }
    }
}
