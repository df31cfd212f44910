/*
 * Shows a unit count, tinted by its ratio to the level average.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class ChallengeUnit : MonoBehaviour
	{
		public Text unitNumText;
		public Image unitIconImage;

		public void SetData(int num, float avg)
		{
			unitNumText.text = num.ToString();

			// Counts within 2.5% of the average stay white; lower ones blend green to yellow,
			// higher ones yellow to red. E.g. with an average of 100, a count of 50 sits halfway
			// between green and yellow.
			var r = num / avg;
			if (r < 0.975f)
				unitIconImage.color = Color.Lerp(Color.green, Color.yellow, r);
			else if(r > 1.025f)
				unitIconImage.color = Color.Lerp(Color.yellow, Color.red, r-1);
			else
				unitIconImage.color = Color.white;

		}


	}
}
