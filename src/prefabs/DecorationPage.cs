/*
 * On Awake, adds one DecorationItem per configured town decoration under the container, ordered by
 * display name, and inits each.
 */
using System.Linq;
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class DecorationPage : MonoBehaviour
    {
        public GameObject container;
        public DecorationItem prefab;

        private void Awake()
        {
            var ordered = Models.con.townDecorations.Values.OrderBy(v => v.GetName());

            foreach (var entry in ordered)
            {
                container.AddInstance(prefab).Init(entry);
            }
        }
    }
}
