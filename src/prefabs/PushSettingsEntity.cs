/*
 * Reuses the SettingsEntity toggle row but replaces Refresh. Each setting or localization change
 * therefore hides all of this row's children.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.actions;
using drataVio.core;
using drataVio.models;
using prefabs;

namespace prefabs
{
    public class PushSettingsEntity : SettingsEntity
    {
        /// <summary>
        /// Does not call the base Refresh, so the button colour, on/off text and label are never
        /// set for this row.
        /// </summary>
        protected override void Refresh()
        {
            var children = gameObject.Children();
            foreach (var child in children)
            {
                child.SetActive(false);
            }
        }
    }
}
