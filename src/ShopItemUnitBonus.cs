/*
 * Shows one unit bonus item with its power, health and medEvac effects, and lets the player buy or
 * activate it. Init sets the image, fills the effect rows through PrepareEffects and calls
 * UpdateState, which shows the one panel among active, activate and buy that matches the model's
 * state. OnClick returns for an active bonus, runs ActivateUnitBonus for a bought one and
 * otherwise opens a purchase confirmation.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemUnitBonus : MonoBehaviour 
{
  public Image image;

  public Image unitBonus;

  public RectTransform activate;
  public RectTransform active;
  public RectTransform buy;
  public Text buyCaption;

  public Image powerImage;
  public Image healthImage;
  public Image medEvacImage;

  public Text powerValue;
  public Text healthValue;
  public Text medEvacValue;

  public Material greyscaler;

  public Button button;

  private UnitBonusModel _item;
  private static readonly Color _active = new Color(235f, 235f, 235f, 255f);
  private static readonly Color _inactive = new Color32(157, 157, 157, 255);

  /// <summary>
  /// Shows the currently chosen skin with the "_trans" suffix. Once the resources are loaded the
  /// event calls the handler at once and keeps none.
  /// </summary>
  private void OnEnable()
  {
    ResourceHolder.LoadResourceEvent += resources =>
    {
      unitBonus.sprite = resources.unitSkinsNamed[Models.user.currentUnitSkin + "_trans"];
    };
  }

  public void Init(UnitBonusModel item)
  {
    _item = item;

    image.sprite = item.image;

    PrepareEffects(item.effects);
    UpdateState();
  }

  public void PrepareEffects(Dictionary<string, double> effects)
  {
    // A missing key leaves the value at 0, which the row shows as an inactive dash.
    effects.TryGetValue("power.all", out var power);

    // A null material draws the icon normally; the greyscaler material greys out effects the bonus
    // lacks.
    powerImage.material = power > 0 ? null : greyscaler;
    // Effect values are whole percents: 15 becomes 0.15, which P0 formats so the label reads +15%
    // in an English culture.
    powerValue.text = power > 0 ? "+" + (power * 0.01).ToString("P0") : "--";
    powerValue.color = power > 0 ? _active : _inactive;

    effects.TryGetValue("health.all", out var health);

    healthImage.material = health > 0 ? null : greyscaler;
    healthValue.text = health > 0 ? "+" + (health * 0.01).ToString("P0") : "--";
    healthValue.color = health > 0 ? _active : _inactive;

    effects.TryGetValue("medEvac", out var medEvac);

    medEvacImage.material = medEvac > 0 ? null : greyscaler;
    medEvacValue.text = medEvac > 0 ? "+" + (medEvac * 0.01).ToString("P0") : "--";
    medEvacValue.color = medEvac > 0 ? _active : _inactive;
  }

  public void UpdateState()
  {
    var state = _item.state;

    active.SetActive(state == UnitItemState.ACTIVE);
    activate.SetActive(state == UnitItemState.BOUGHT);
    buy.SetActive(state == UnitItemState.NOT_BOUGHT);
    // The price caption is refreshed even when the buy panel is hidden.
    buyCaption.text = _item.price.ToString("N0");
  }

  public void OnClick()
  {
    var state = _item.state;

    if (state == UnitItemState.ACTIVE)
      return;
    else
      Sound.BUTTON.Play();
      
    if (state == UnitItemState.BOUGHT)
    {
      new ActivateUnitBonus(_item.type).Run();
    } 
    else 
    {
      Dialog.ConfirmBuy<DefaultResult>(
        _item.price,
        new BuyUnitBonusItem(_item.type),
        Models.i18n.Get("shop.confirm.title"),
        Models.i18n.Get("shop.unitBonusItem.confirm.text", "price", _item.price.ToString("N0"))
        );
    }
  }
}
