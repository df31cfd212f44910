/*
 * Shows the hint panel for a ware that has no transport yet: the stats of the next outpost and a
 * start button. The panel is redrawn on enable, but only if the user iteration or the transport
 * count changed since the last draw. The start button is enabled only when the user's iteration is
 * past the next outpost ID. On a successful assignment it sends the parent page to the buildings
 * section.
 */
using drataVio.core.actions;
using drataVio.models;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    // ReSharper disable once CheckNamespace
    public class OutpostSectionHint : AOutpostSection
    {
        public OutpostPage parent;
        public Image outpostImage;
        public Text hintText;
        public Button btnStart;
        public CanvasGroup[] revenueStats;
        public CanvasGroup[] riskStats;
        public CanvasGroup[] transportStats;


        /// <summary>
        /// Both caches start at -1, so the first Refresh always draws.
        /// </summary>
        int _iteration = -1;
        int _numTransports = -1;

        public override string GetName()
        {
            return "hint";
        }

        void OnEnable()
        {
            Refresh();
        }

        void Refresh()
        {
            if (Models.user.iteration == _iteration && Models.map.transports.Count == _numTransports)
                return;

            // The same next outpost supplies the transport speed stat, the icon, the hint text and
            // the ID later passed to AssignOutpost.
            int nextOutpostID = Models.map.GetNextOutpostID();
            Constants.TradeWare tradeWare = Models.con.tradeWares[_type];

            SetStat(revenueStats, tradeWare.revenue);
            SetStat(riskStats, tradeWare.risk);

            Constants.Outpost outpost = Models.con.outposts[nextOutpostID];
            SetStat(transportStats, outpost.speed);

            ResourceHolder.LoadResourceEvent +=
                (resources) =>
                {
                    outpostImage.sprite = resources.mapImagesNamed[nextOutpostID];
                };

            // For example, next outpost 3 with iteration 4 allows starting, while iteration 3
            // shows the "required" text. An ID of 0 or less never allows it.
            bool allow = nextOutpostID > 0 && Models.user.iteration > nextOutpostID;
            hintText.text = Models.i18n.Get(
                "outpost.hint." + (allow ? "start" : "required"),
                "state", outpost.name.Color("#01ADEF"));

            btnStart.interactable = allow;

            _iteration = Models.user.iteration;
            _numTransports = Models.map.transports.Count;
        }

        static void SetStat(CanvasGroup[] stats, int value)
        {
            for (int i = 0, imax = stats.Length; i < imax; ++i)
                stats[i].alpha = (i < value) ? 1f : 0.2f;
        }

        public void OnStartButtonClick()
        {
            // SetButton hands btnStart to the action. On success, Refresh activates the buildings
            // section and rebuilds the header. If the ware now has a transport, ActivateSection no
            // longer falls back to this hint.
            new AssignOutpost(_type, Models.map.GetNextOutpostID())
                .SetButton(btnStart).Run(_ => parent.Refresh<OutpostSectionBuildings>());
        }
    }
}
