/*
 * Base for outpost sections that are switched on and off. Activate stores the ware type, shows the
 * object, hands itself back through the out parameter and then calls the OnActivate hook that
 * subclasses override. The static tables map each of four ware types to a related key string; the
 * last two tables map each type to itself.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.ui;
using System.Collections.Specialized;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public abstract class AOutpostSection : MonoBehaviour
    {
        /// <summary>
        /// StringDictionary lowercases its keys, so lookups ignore case, and an unknown ware type
        /// yields null instead of throwing.
        /// </summary>
        protected static readonly StringDictionary WARETYPE_TO_PRODUCTION = new StringDictionary
        {
            {"uranium", "uraniumProduction"},
            {"gold", "goldProduction"},
            {"oil", "oilProduction"},
            {"cobalt", "cobaltProduction"}
        };

        protected static readonly StringDictionary WARETYPE_TO_DEPOT = new StringDictionary
        {
            { "uranium", "uraniumDepot" },
            { "gold", "goldDepot" },
            { "oil", "oilDepot" },
            { "cobalt", "cobaltDepot" }
        };

        protected static readonly StringDictionary WARETYPE_TO_TRANSPORT = new StringDictionary
        {
            { "uranium", "uraniumTransport" },
            { "gold", "goldTransport" },
            { "oil", "oilTransport" },
            { "cobalt", "cobaltTransport" }
        };

        public static readonly StringDictionary WARETYPE_TO_SHOP = new StringDictionary
        {
            { "uranium", "uranium" },
            { "gold", "gold" },
            { "oil", "oil" },
            { "cobalt", "cobalt" }
        };

        public static readonly StringDictionary SHOP_TO_OUTPOST = new StringDictionary
        {
            { "uranium", "uranium" },
            { "gold", "gold" },
            { "oil", "oil" },
            { "cobalt", "cobalt" }
        };
        
        
        protected string _type;

        public abstract string GetName();

        public void Activate(string type, out AOutpostSection current)
        {
            // _type is set before SetActive, so code that runs on enable already sees the new
            // type. OnActivate comes last, after the caller's reference has been updated.
            _type = type;
            gameObject.SetActive(true);
            current = this;
            OnActivate();
        }

        public virtual void OnActivate()
        {
            
        }

        public void Deactivate()
        {
            // This only hides the object; _type keeps its last value until the next Activate.
            gameObject.SetActive(false);
        }
    }
}
