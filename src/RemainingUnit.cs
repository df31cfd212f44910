/*
 * Shows one unit type's icon and a remaining/initial count, both tinted by outcome, with the icon
 * looked up by type in the unit config.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using drataVio;

public class RemainingUnit : MonoBehaviour
{
	public Image unitIcon;
	public Text unitNumbers;

	public Color32 survivedColor;
	public Color32 killedColor;
	public Color32 naColor;

	public void SetData(string unitType, int initial, int remaining)
	{
		var color = GetUsedColor(initial, remaining);

		unitIcon.sprite = Models.con.units [unitType].typeIcon;
		unitIcon.color = color;

		// The count is hidden when the side started with no units of this type.
		unitNumbers.gameObject.SetActive(initial > 0);
		unitNumbers.text = remaining.ToString("N0") + "/" + initial.ToString("N0");
		unitNumbers.color = color;
	}

	Color32 GetUsedColor (int initial, int remaining)
	{
		// Zero initial units counts as not applicable, even with zero remaining; otherwise zero
		// remaining means all were killed. E.g. 0/0 gives naColor and 0/12 gives killedColor.
		return initial == 0 ? naColor : (remaining == 0 ? killedColor : survivedColor);
	}
}
