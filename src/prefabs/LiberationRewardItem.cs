/*
 * Shows one reward row: a zero amount hides the row, any other shows it with thousands separators.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class LiberationRewardItem : MonoBehaviour
	{
		public Text amount;
		public string type;

		public void Init(int newAmount)
		{
			if (newAmount == 0)
			{
				gameObject.SetActive(false);
				return;
			}

			amount.text = newAmount.ToString("N0");
			gameObject.SetActive(true);
		}
	}
}
