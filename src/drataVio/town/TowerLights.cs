/*
 * Switches all tower lights on together, then toggles them in unison every 1.5 seconds.
 */
using UnityEngine;

namespace drataVio.town
{
    public class TowerLights : MonoBehaviour
    {

        public Light[] blinkLights;

        void Start()
        {
            foreach (var l in blinkLights)
                l.enabled = true;

            // Invoked by name; renaming Blinking needs this string changed too.
            InvokeRepeating("Blinking", 0, 1.5f);
        }

        void Blinking()
        {
            foreach (var l in blinkLights)
                l.enabled = !l.enabled;
        }

    }

}
