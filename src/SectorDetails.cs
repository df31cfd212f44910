using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;

public class SectorDetailLoot : MonoBehaviour {
   public Image iconImage;
   public Text amountText;

   public void SetData (Sprite sprite, int amount) {
      iconImage.sprite = sprite;
      amountText.text = amount.ToString();
   }
}

public class SectorDetails : MonoBehaviour {
   public Text titleText;
   public GameObject lootContainer;
   public SectorDetailLoot lootPrefab;

   GOPool<SectorDetailLoot> _lootPool;

   public void SetRegion (string name, Dictionary<string, int> loot) {
      if (_lootPool == null) {
         _lootPool = GOPool.Create(lootPrefab);
      }

      titleText.text = Models.i18n.Get("map.targetDetails", "name", name);
      // Mark and Trim recycle the pooled loot entries: any not re-added in between are released.
      _lootPool.Mark();

      // The resources are loaded before a region can be picked, so the event calls this at once,
      // between Mark and Trim, and keeps no handler.
      scene.ResourceHolder.LoadResourceEvent += (resources) => {
         foreach (var pair in loot) {
            _lootPool.AddTo(lootContainer).SetData(resources.rewardImagesNamed[pair.Key], pair.Value);
         }
      };

      _lootPool.Trim();
   }
}
