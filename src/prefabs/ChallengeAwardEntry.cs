/*
 * Shows one award as an amount and an icon: -1 shows "?", the icon is the reward image named by
 * type once resources load.
 */
using drataVio;
using drataVio.core;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class ChallengeAwardEntry : MonoBehaviour
	{
		public Image iconImage;
		public Text amountText;

		public void SetData(string type, int amount)
		{
			amountText.text = amount == -1 ? "?" : amount.ShortNum(false);
			ResourceHolder.LoadResourceEvent += rh => iconImage.sprite = rh.rewardImagesNamed[type];
		}

	}
}
