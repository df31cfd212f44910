/*
 * Shows one purchasable coin pack and starts its purchase. SetData stores the product and fills
 * the name and localized price. Once resources are loaded, it sets the background and a value
 * image picked by product id and current offer percent. While the tile is enabled, each payment
 * change reloads that value image, and OnClick asks the payment service to buy the product.
 */
using drataVio.core;
using drataVio.models;
using merc.core.payment;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
  public class ShopItemCoins : MonoBehaviour
  {
    public Text _txtName;
    public Text _txtPrice;
    public Image _bg;
    public Image _imgValue;
    public GameObject loadingIndicator;
    public ISealPaymentProductModel _product;

    private void OnEnable()
    {
      ChangeEventSource<drataVio.models.Payment>.Changed += OnPaymentChanged;
    }

    private void OnDisable()
    {
      ChangeEventSource<drataVio.models.Payment>.Changed -= OnPaymentChanged;
    }

    public void SetData(ISealPaymentProductModel product)
    {
      _product = product;
      _txtName.text = Models.i18n.Get(_product.GetProductID());
      _txtPrice.text = _product.GetLocalizedPrice();

      ResourceHolder.LoadResourceEvent += resources =>
      {
        _bg.sprite = resources.paymentBgCoinsNamed[_product.GetProductID()];
        // The value sprite key joins the product id and the offer percent with a dash, so a change
        // of percent needs a different sprite.
        _imgValue.sprite = resources.paymentCoinsNamed[_product.GetProductID() + "-" + Models.payment.offer.percent];
      };
    }

    public void OnClick()
    {
      Sound.BUTTON.Play();
      GameController.instance.payment.PurchaseProduct(_product.GetProductID());
    }

    private void OnPaymentChanged(object sender, ChangedArgs<drataVio.models.Payment> args)
    {
      RefreshPriceImage();
    }

    private void RefreshPriceImage()
    {
      // Skips payment changes that arrive before SetData.
      if (_product == null)
        return;

      ResourceHolder.LoadResourceEvent += resources =>
      {
        _imgValue.sprite = resources.paymentCoinsNamed[_product.GetProductID() + "-" + Models.payment.offer.percent];
      };
    }

    public bool HideWithStarterPack()
    {
      return _product.GetProductID() == "coin_s";
    }
  }
}
