/*
 * Editor for a three-layer group logo encoded as "background.middle.foreground" with 1-based
 * indices. The layer selectors get their sprite bundles from a ResourceHolder handler. SetLogo
 * parses a string into the selectors and refreshes the preview, and the selectors call
 * OnLayerUpdated after each step. GetCurrentImage writes the same format, so a string set here
 * comes back unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using scene;


namespace prefabs
{

    public class LogoBuilderPage : Page
    {
        public SimpleLogo preview;
        public LogoLayerSelector foreground;
        public LogoLayerSelector middle;
        public LogoLayerSelector background;
  
        private bool _init;   
        
        private void Awake()
        {
            Init();
        }

        /// <summary>
        /// The guard takes effect only after the resource handler has run and set _init; until
        /// then, each call subscribes again.
        /// </summary>
        private void Init()
        {
            if (_init)
                return;

            ResourceHolder.LoadResourceEvent += resources =>
            {
                foreground.Init(this, resources.logoGroupForegroundNamed);
                middle.Init(this, resources.logoGroupMiddleNamed);
                background.Init(this, resources.logoGroupBackgroundNamed);

                _init = true;
            };
        }

        public override string GetTitle()
        {
            return Models.i18n.Get("profile.editLogo");
        }
        
        public void SetLogo(string imageString)
        {
            Init();

            // Any failure here, such as "3.4" missing its third part, a non-number, or a selector
            // without its bundle yet, is rethrown as an ArgumentException naming the input.
            try
            {
                string[] parts = imageString.Split('.');
                
                background.SetActive(int.Parse(parts[0]));
                middle.SetActive(int.Parse(parts[1]));
                foreground.SetActive(int.Parse(parts[2]));    
            }
            catch (Exception ex)
            {
                throw new ArgumentException("cannot parse '" + imageString + "' - " + ex.Message, ex);   
            }        
            
            // The preview is redrawn once, after all three layers are set.
            OnLayerUpdated();
        }

        public string GetCurrentImage()
        {
            // The order matches SetLogo's parsing, so the string round-trips.
            return background.active + "." + middle.active + "." + foreground.active;
        }

        public void OnLayerUpdated()
        {
            preview.SetData(background.active, middle.active, foreground.active);
        }
    }

}
