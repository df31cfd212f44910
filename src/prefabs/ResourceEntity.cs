using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	/// <summary>
	/// One ware amount of a loot, e.g. 12500 as "12,500"; the row hides for zero.
	/// </summary>
	public class ResourceEntity : MonoBehaviour
	{
		public Text value;

		public void SetValue(int amount)
		{
			value.text = amount.ToString("N0");
			gameObject.SetActive(amount != 0);
		}
	}
}
