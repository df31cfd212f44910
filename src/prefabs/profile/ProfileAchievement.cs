/*
 * Shows an achievement badge by assigning the sprite keyed by acvID to the Image on the same
 * object when the registered resource handler runs.
 */
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    public class ProfileAchievement : MonoBehaviour {
        public void SetData(int acvID, int stage) {
            ResourceHolder.LoadResourceEvent += delegate(ResourceHolder resources) {
                GetComponent<Image>().sprite = resources.achievementsNamed[acvID];
            };
        }
    }
}
