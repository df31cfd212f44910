/*
 * Shows one medal: when ResourceHolder raises LoadResourceEvent, the image gets the sprite stored
 * under the medal ID in the map image table.
 */
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    public class ProfileMedal : MonoBehaviour
    {
        public Image image;

        public void SetData(int medalID)
        {
            ResourceHolder.LoadResourceEvent += delegate(ResourceHolder resources)
            {
                image.sprite = resources.mapImagesNamed[medalID];
            };
        }
    }
}
