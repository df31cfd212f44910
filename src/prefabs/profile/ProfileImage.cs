/*
 * Draws a user's avatar from layered images. The profile's image string is a dot-separated list of
 * item IDs and is parsed on each SetData call. The avatar item's sex chooses one of two fixed
 * layouts, applied at once, while sprites are assigned only when ResourceHolder raises
 * LoadResourceEvent. Base layers must have an ID; optional layers without one are hidden.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    public class ProfileImage : MonoBehaviour
    {
        public Image avatar;
        public Image pants;
        public Image shirt;
        public Image vest;
        public Image scarf;
        public Image head;
        public Image hands;
        public Image gloves;
        public Image weapon;

        /// <summary>
        /// Slots 1 to 8 are read: 1 is the body and also picks the hands sprite, then 2 pants, 3
        /// shirt, 4 vest, 5 scarf, 6 head, 7 gloves and 8 weapon. Slot 0 is not read here. A string
        /// with fewer than nine parts throws IndexOutOfRangeException, at once for slot 1 or later
        /// inside the handler.
        /// </summary>
        public void SetData(IUserProfile profile)
        {
            int[] values;
            try
            {
                values = profile.image.Split('.').Select(v => int.Parse(v)).ToArray();
            }
            catch (Exception e)
            {
                // Any parse failure, such as a non-numeric part, is rethrown as ArgumentException
                // carrying the raw string.
                throw new ArgumentException("valueString = " + profile.image + " cannot be parsed - " + e.Message);
            }

            var avatarItem = Models.con.avatarItems[values[1]];
            // Any value other than "male" takes the second layout; the two layouts differ only in
            // their fixed anchored offsets.
            if (avatarItem.sex == "male")
            {
                pants.rectTransform.anchoredPosition = new Vector2(0, -438);
                shirt.rectTransform.anchoredPosition = new Vector2(0, -139);
                vest.rectTransform.anchoredPosition = new Vector2(72, -139);
                scarf.rectTransform.anchoredPosition = new Vector2(120, -139);
                head.rectTransform.anchoredPosition = new Vector2(106, 0);
                hands.rectTransform.anchoredPosition = new Vector2(0, -376);
                gloves.rectTransform.anchoredPosition = new Vector2(0, -371);
                weapon.rectTransform.anchoredPosition = new Vector2(0, -202);
            }
            else
            {
                pants.rectTransform.anchoredPosition = new Vector2(0, -439);
                shirt.rectTransform.anchoredPosition = new Vector2(0, -144);
                vest.rectTransform.anchoredPosition = new Vector2(54, -144);
                scarf.rectTransform.anchoredPosition = new Vector2(96, -128);
                head.rectTransform.anchoredPosition = new Vector2(77, 0);
                hands.rectTransform.anchoredPosition = new Vector2(0, -389);
                gloves.rectTransform.anchoredPosition = new Vector2(0, -389);
                weapon.rectTransform.anchoredPosition = new Vector2(0, -209);
            }

            // The handler captures this call's parsed values, so the sprites always come from this
            // string whenever the event is raised.
            ResourceHolder.LoadResourceEvent += delegate(ResourceHolder resources)
            {
                SetupImage(resources, avatar, values[1]);
                SetupHands(resources, hands, values[1]);
                SetupImage(resources, pants, values[2]);
                SetupImage(resources, shirt, values[3]);
                SetupImageOptional(resources, vest, values[4]);
                SetupImageOptional(resources, scarf, values[5]);
                SetupImageOptional(resources, head, values[6]);
                SetupImageOptional(resources, gloves, values[7]);
                SetupImageOptional(resources, weapon, values[8]);
            };
        }

        /// <summary>
        /// Required layer: an ID of zero or below throws instead of leaving the layer blank.
        /// </summary>
        private static void SetupImage(ResourceHolder resources, Image image, int id)
        {
            if (id <= 0)
            {
                throw new ArgumentException("id = " + id + " must be set for image = " + image.name);
            }

            image.sprite = resources.avatarItemsNamed[id];
        }

        /// <summary>
        /// Optional layer: an ID of zero or below hides the image. A real ID sets the sprite and
        /// shows the image again, so a layer that was hidden earlier reappears.
        /// </summary>
        private static void SetupImageOptional(ResourceHolder resources, Image image, int id)
        {
            if (id <= 0)
            {
                image.SetActive(false);
                return;
            }

            image.sprite = resources.avatarItemsNamed[id];
            image.SetActive(true);
        }

        /// <summary>
        /// Works like SetupImage but reads the hands table, keyed by the body ID.
        /// </summary>
        private static void SetupHands(ResourceHolder resources, Image image, int id)
        {
            if (id <= 0)
            {
                throw new ArgumentException("id = " + id + " must be set for image = " + image.name);
            }

            image.sprite = resources.avatarHandsNamed[id];
        }
    }
}
