/*
 * Once the UI reports it is initialized, inits every build item with the town building named like
 * the item's GameObject; on disable, deinits them.
 */
using scene.ui;
using UnityEngine;

namespace prefabs
{
    public class BuildPageItems : MonoBehaviour
    {
        public BuildItem[] buildItems;

        private bool _initialized;

        private void OnEnable()
        {
            UiController.InitializedEvent += delegate
            {
                foreach (BuildItem buildItem in buildItems)
                {
                    buildItem.Init(drataVio.models.Models.town.buildings[buildItem.gameObject.name]);
                }

                _initialized = true;
            };
        }

        /// <summary>
        /// Skips DeInit when the ready callback never ran, since the items were never initialized.
        /// </summary>
        private void OnDisable()
        {
            if (!_initialized)
            {
                return;
            }

            foreach (BuildItem buildItem in buildItems)
            {
                buildItem.DeInit();
            }
        }
    }
}
