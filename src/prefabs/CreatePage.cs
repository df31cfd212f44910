/*
 * Form page for founding a new group. While enabled, it listens for localization changes to
 * refresh its captions, and each enable shows a new random logo. OnSubmit checks, in order, that
 * the user may create a group and that the trimmed name and tag lengths are within range. It shows
 * an error dialog and stops at the first failure. Otherwise it sends CreateGroup with the logo
 * builder's current image string and opens the "group" fullscreen window in the action's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs
{

    public class CreatePage : MonoBehaviour
    {
        public Text nameCaption;
        public Text tagCaption;
        public Text profileTextCaption;
        public Text submitCaption;
        public InputField nameInput;
        public InputField tagInput;
        public InputField profileTextInput;
        public LogoBuilderPage logo;
        
        private void OnEnable()
        {
            // The subscription made here is undone in OnDisable, so a disabled page keeps no
            // handler; captions are updated only when the language changes, not on enable.
            Localization.Changed += OnLocalizationChanged;

            InitRandomLogo();
        }

        private void OnDisable()
        {
            Localization.Changed -= OnLocalizationChanged;
        }

        void OnLocalizationChanged(object sender, ChangedArgs<Localization> e)
        {
            nameCaption.text = Models.i18n.Get("group.create.name");
            tagCaption.text = Models.i18n.Get("group.create.tag");
            profileTextCaption.text = Models.i18n.Get("group.create.profileText");
            submitCaption.text = Models.i18n.Get("group.create.submit");
        }

        public void OnSubmit()
        {
            if (!Models.user.CanCreateGroup())
            {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("group.create.rankError"));
                return;
            }

            // Name and tag are trimmed before both validation and sending, while the profile text
            // is sent as typed.
            string name = nameInput.text.Trim();
            string tag = tagInput.text.Trim();
            
            if (name.Length < Group.NAME_MIN_LENGTH || name.Length > Group.NAME_MAX_LENGTH)
            {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("group.create.nameLengthError"));
                return;
            }

            if (tag.Length < Group.TAG_MIN_LENGTH || tag.Length > Group.TAG_MAX_LENGTH)
            {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("group.create.tagLengthError"));
                return;
            }
            
            new CreateGroup(name, tag, profileTextInput.text, logo.GetCurrentImage()).Run(delegate
            {
                scene.ui.UiController.overlay.ShowFullscreen("group");
            });      
        }

        private void InitRandomLogo()
        {
            var random = new System.Random();
            // The upper bound of Next is exclusive, so background is 1–15 and middle and
            // foreground are 1–7, e.g. "12.3.5", in the background.middle.foreground order that
            // SetLogo parses.
            string logoStr = random.Next(1, 16) 
                             + "." + random.Next(1, 8) 
                             + "." + random.Next(1, 8); 
             
            logo.SetLogo(logoStr);
        }
    }

}
