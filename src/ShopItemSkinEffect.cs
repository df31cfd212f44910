/*
 * Holds the name, icon and value widgets of one skin effect row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemSkinEffect : MonoBehaviour 
{
  public Text effectName;
  public Image effectIcon;
  public Text effectValue;
}
