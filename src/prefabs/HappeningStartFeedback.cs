/*
 * Popup announcing that a happening started. It shows its description and end time, and plays the
 * feedback sound when enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs
{
	public class HappeningStartFeedback : AbstractFeedback
	{
		public Text message;

		void OnEnable()
		{
			scene.audio.Sound.FEEDBACK.Play();
		}

        public override AbstractFeedback InitFromEvent(IServerEvent e)
        {
            var happeningStartEvent = e as HappeningStartEvent;

			SetData(happeningStartEvent.type, happeningStartEvent.dtEnd);

			return this;
		}

		/// <summary>
		/// Builds a bold "started" line, then the type's description found by key
		/// "happening.&lt;type&gt;.description", then the end text with dtEnd formatted with "g" as
		/// short date and time.
		/// </summary>
		public void SetData(string type, DateTime dtEnd)
		{
			message.text = Models.i18n.Get("happening.started").Bold()+"\n";
			message.text += Models.i18n.Get("happening."+type+".description");
			message.text += Models.i18n.Get("happening.end")+" "+dtEnd.ToString("g");
			gameObject.SetActive(true);
		}
	}
}
