using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    // ReSharper disable once CheckNamespace
    public class OutpostPages : PageCollection
    {
        // make method public
        public void ShowFirstOutpost()
        {
            // Opens the page whose tag the map reports as its first outpost.
            Window.Show(Models.map.GetFirstOutpostTag());
        }
    }
}
