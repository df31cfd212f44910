/*
 * Three-part welcome sequence in which every part uses the name "welcome". Welcome is the
 * registered step and sets Welcome2 as its successor. Welcome2 in turn sets Welcome3, which has no
 * successor. Both later parts set _noSound and read fixed localized text in their constructors.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using scene.audio;

namespace drataVio.tutorial
{
    public class Welcome : ATutorialStep
    {
        public static string stepName = "welcome";

        public Welcome()
        {
            _name = stepName;
            _successor = new Welcome2();
        }
        
        /// <summary>
        /// Returns false while Models.user is null. Otherwise it builds the greeting with the
        /// user's name at this point, not in the constructor.
        /// </summary>
        public override bool Init()
        {
            if (Models.user == null)
            {
                return false;
            }
            _text = Models.i18n.Get("tutorial.step.welcome", "name", Models.user.name);
            return true;
        }
    }

    public class Welcome2 : ATutorialStep
    {
        public Welcome2()
        {
            // Uses Welcome's name rather than a name of its own.
            _name = Welcome.stepName;
            _text = Models.i18n.Get("tutorial.step.welcome2");
            _successor = new Welcome3();
            _noSound = true;
        }
    }

    public class Welcome3 : ATutorialStep
    {
        public Welcome3()
        {
            _name = Welcome.stepName;
            _text = Models.i18n.Get("tutorial.step.welcome3");
            _noSound = true;
        }
    }
}
