/*
 * Lists this ware's past transports in a scrolling view. While enabled, the section reloads on
 * every Map.Changed event: it shows a loading hint, requests the transport history for the ware
 * type, and on the result fills the scroller. It then shows either the list scrolled to the top or
 * a no-data hint.
 */
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace prefabs
{
    // ReSharper disable once CheckNamespace
    public class OutpostSectionList : AOutpostSection
    {
        public OutpostPage parent;
        public TransportScroller transportScroller;
        public GameObject loadingHint;
        public GameObject noDataHint;

        public override string GetName()
        {
            return "list";
        }

        void OnEnable()
        {
            // The list is only reloaded when Map.Changed fires while the section is enabled.
            Map.Changed += OnMapChanged;
        }

        void OnDisable()
        {
            Map.Changed -= OnMapChanged;
        }

        void OnMapChanged(object sender, ChangedArgs<Map> args)
        {
            Refresh();
        }

        void Refresh()
        {
            // initialize data first to prevent running history entries transitions
            transportScroller.gameObject.SetActive(false);
            // Both result views stay hidden until the request returns, so only the loading hint is
            // visible meanwhile.
            noDataHint.SetActive(false);
            loadingHint.SetActive(true);

            // load history
            new GetTransports(_type)
                .Run(result =>
                {
                    // assign data
                    transportScroller.SetData(result.transports, _type);

                    // move to first entry
                    if (result.transports.Count > 0)
                        transportScroller.ToFirst();
                    
                    // Exactly one of scroller and no-data hint ends up visible. For example, 0
                    // entries shows the no-data hint, and 5 entries shows the scroller.
                    loadingHint.SetActive(false);
                    transportScroller.gameObject.SetActive(result.transports.Count > 0);
                    noDataHint.SetActive(result.transports.Count == 0);
                });
        }
    }
}
