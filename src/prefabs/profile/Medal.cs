/*
 * One region medal: SetData fills its localized title and image from the id, and Unlocked dims it
 * to a quarter opacity when locked.
 */
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    public class Medal : MonoBehaviour {

        public Image image;
        public Text title;

        public int medalID { get; private set; }

        public void SetData(int medalID) {
            this.medalID = medalID;
            this.title.text = Models.i18n.Get("map.region." + medalID);
            ResourceHolder.LoadResourceEvent += delegate (ResourceHolder resources) {
                this.image.sprite = resources.mapImagesNamed[medalID];
            };
        }

        public void Unlocked(bool unlocked) {
            // Needs a CanvasGroup on the same object; locked medals stay visible but faded.
            GetComponent<CanvasGroup>().alpha = unlocked ? 1 : 0.25f;
        }
    }
}
