/*
 * Shows one unit skin and lets the player buy or activate it. Init sets the image and description
 * and calls UpdateState, which shows the one panel among active, activate and buy that matches the
 * model's state. OnClick ignores an active skin, runs ActivateUnitSkin for a bought one and
 * otherwise opens a BuyUnitSkin confirmation.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemUnitSkin : MonoBehaviour
{
  public Image image;

  public Text description;

  public RectTransform activate;
  public RectTransform active;
  public RectTransform buy;
  public Text buyCaption;

  public Button button;

  private UnitSkinModel _skinModel;
  private static readonly Color _active = new Color(235f, 235f, 235f, 255f);
  private static readonly Color _inactive = new Color32(157, 157, 157, 255);

  public void Init(UnitSkinModel skinModel)
  {
    _skinModel = skinModel;

    image.sprite = _skinModel.image;
    description.text = _skinModel.description;

    UpdateState();
  }

  public void UpdateState()
  {
    var state = _skinModel.state;

    active.SetActive(state == UnitItemState.ACTIVE);
    activate.SetActive(state == UnitItemState.BOUGHT);
    buy.SetActive(state == UnitItemState.NOT_BOUGHT);
    // N0 drops decimals and groups thousands, e.g. 2500 shows as 2,500 in an English culture.
    buyCaption.text = _skinModel.price.ToString("N0");
  }

  public void OnClick()
  {
    var state = _skinModel.state;

    if (state == UnitItemState.ACTIVE)
      return;
    else
      Sound.BUTTON.Play();  
    
    // Only the BOUGHT state activates; NOT_BOUGHT falls through to the purchase dialog.
    if (state == UnitItemState.BOUGHT)
    {
      new ActivateUnitSkin(_skinModel.type).Run();
    } 
    else 
    {
      Dialog.ConfirmBuy<DefaultResult>(
        _skinModel.price,
        new BuyUnitSkin(_skinModel.type),
        Models.i18n.Get("shop.confirm.title"),
        Models.i18n.Get("shop.unitSkin.confirm.text", "price", _skinModel.price.ToString("N0"))
        );
    }
  }
} 
