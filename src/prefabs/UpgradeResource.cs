using UnityEngine;
using UnityEngine.UI;
using drataVio.core;

namespace prefabs
{
	/// <summary>
	/// A cost row of an upgrade: the required amount, red while more is required than available,
	/// or a duration.
	/// </summary>
	public class UpgradeResource : MonoBehaviour
	{
		public Text value;
		public Color enoughColor = Color.white;
		public Color missingColor = Color.red;

		public void SetValues(int required, int available)
		{
			value.text = required.ToString("N0");
			value.color = required > available ? missingColor : enoughColor;
		}

		public void SetTime(int seconds)
		{
			value.text = Utilities.FormatTime(seconds);
		}
	}
}
