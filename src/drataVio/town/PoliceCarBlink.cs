/*
 * Alternates a red and a blue light every half second; starting them in opposite states keeps
 * exactly one lit.
 */
using UnityEngine;

namespace drataVio.town
{
    public class PoliceCarBlink : MonoBehaviour
    {

        public Light redLight, blueLight;

        void Start()
        {
            redLight.enabled = false;
            blueLight.enabled = true;

            // The method is looked up by name, so renaming BlinkingRed needs this string changed
            // too.
            InvokeRepeating("BlinkingRed", 0, 0.5f);
        }

        void BlinkingRed()
        {
            redLight.enabled = !redLight.enabled;
            blueLight.enabled = !blueLight.enabled;
        }

    }

}
