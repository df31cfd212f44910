/*
 * Displays one trade ware's outpost page: a header with the assigned outpost's icon, name and
 * three stat rows, plus navigation buttons that switch between section panels. Enabling the page
 * shows a tutorial step, then refreshes the last active section or, the first time, the buildings
 * section. Each section switch goes through ActivateSection. It redirects to the hint section
 * while this ware has no transport, greys out every navigation button except the selected one, and
 * passes the page's ware type to the section it activates. The header is rebuilt only when the
 * number of transports on the map changes.
 */
using System.Linq;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using Map = drataVio.models.Map;

namespace prefabs
{
    // ReSharper disable once CheckNamespace
    public class OutpostPage : TabPage
    {
        /// <summary>
        /// Ware type key used for the title, transport lookup, constants lookup and each section's
        /// activation.
        /// </summary>
        public string type;
        public Image stateIcon;
        public Text resourceTitle;
        public Text stateText;
        public CanvasGroup[] revenueStats;
        public CanvasGroup[] riskStats;
        public CanvasGroup[] transportStats;
        public OutpostNavigation[] navigations;
        public AOutpostSection[] sections;
        public Material greyscaler;

        /// <summary>
        /// Transport count at the last header build; -1 lets the first SetSectionHeader call pass
        /// the cache check.
        /// </summary>
        int _numTransports = -1;

        AOutpostSection _currentSection;
        bool _sectionHeaderInitialized = false;

        public override string GetTitle()
        {
            return Models.i18n.Get("outpost.title." + type);
        }

        void Awake()
        {
            resourceTitle.text = GetTitle();
        }

        void OnEnable()
        {
            scene.ui.UiController.overlay
                .AddTutorialStep(drataVio.tutorial.Tutorial.OutpostStep())
                .Show();

            // _currentSection persists across disable and enable, so reopening the page returns to
            // the section the player left.
            AOutpostSection section = _currentSection;
            if (ReferenceEquals(section, null))
                section = sections.First(o => o is OutpostSectionBuildings);

            Refresh(section);
        }

        public void Refresh<T>() where T : AOutpostSection
        {
            Refresh(sections.First(v => v is T));
        }

        void Refresh(AOutpostSection section)
        {
            // Activation runs first so the header check below sees the section that was actually
            // chosen, including the hint fallback.
            ActivateSection(section);
            SetSectionHeader();
        }

        void SetSectionHeader()
        {
            // The hint section draws its own stats, so the header is left alone while it is shown.
            if (_currentSection is OutpostSectionHint)
                return;

            // The header is skipped when the transport count is unchanged, e.g. 2 transports at
            // the last build and 2 now. A change to an existing transport's outpost with the same
            // count does not rebuild it.
            if (Models.map.transports.Count == _numTransports)
                return;

            Map.Transport transport;
            if (!Models.map.transports.TryGetValue(type, out transport))
                return;

            int outpostID = transport.outpostID;

            // The sprite is set from a callback added to ResourceHolder.LoadResourceEvent. A new
            // handler is added on every header rebuild.
            scene.ResourceHolder.LoadResourceEvent +=
                (resources) =>
            {
                stateIcon.sprite = resources.mapImagesNamed[outpostID];
            };

            stateText.text = Models.i18n.Get(
                "outpost.title.from",
                "state", Models.con.outposts[outpostID].name.Color("#01ADEF"));

            // Revenue and risk come from this ware's constants, while transport speed comes from
            // the assigned outpost.
            SetStat(revenueStats, Models.con.tradeWares[type].revenue);
            SetStat(riskStats, Models.con.tradeWares[type].risk);
            SetStat(transportStats, Models.con.outposts[outpostID].speed);

            _numTransports = Models.map.transports.Count;
        }

        static void SetStat(CanvasGroup[] stats, int value)
        {
            // The first value entries get full alpha and the rest are dimmed. With five icons and
            // value 3, icons 0 to 2 show at 1 and icons 3 and 4 at 0.2. A value of 0 or less dims
            // all of them, and a value of 5 or more lights all of them.
            for (int i = 0, imax = stats.Length; i < imax; ++i)
                stats[i].alpha = (i < value) ? 1f : 0.2f;
        }

        public void ActivateSection(AOutpostSection section)
        {
            // The check uses the requested section, before the hint fallback below replaces it.
            if (_currentSection == section)
                return;

            // fallback if there is no transport
            if (!Models.map.transports.ContainsKey(type))
                section = sections.First(v => v is OutpostSectionHint);

            // Only buttons whose target is the final (possibly fallback) section are styled
            // active.
            foreach (var nav in navigations)
                nav.SetActive(nav.target == section);

            // Unity's bool conversion is false both before any section was activated and if the
            // section object was destroyed.
            if (_currentSection)
                _currentSection.Deactivate();

            // Activate receives the ware type and supplies, through the out parameter, the section
            // stored as current.
            section.Activate(type, out _currentSection);
        }

        public void ActivateSection<T>() where T : AOutpostSection
        {
            ActivateSection(sections.First(v => v is T));
        }
    }
}
