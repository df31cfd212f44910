/*
 * Shows the starter pack offer. Init requests the store's products, keeps the one whose id is
 * "starter" and fills its name and localized price; OnClick buys it through the payment service.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using scene;
using scene.audio;
using drataVio.models;
using merc.core.payment;

namespace prefabs
{
  public class ShopItemStarter : MonoBehaviour
  {
    public Text _txtName;
    public Text _txtPrice;
    public GameObject loadingIndicator;

    private ISealPaymentProductModel _product;

    public void Init()
    {
      // The callback runs when the product request completes, so the labels stay empty until then.
      GameController.instance.payment.GetProducts().Done(products =>
      {
        _product = products.Where(e => e.GetProductID() == "starter").FirstOrDefault();

        _txtName.text = Models.i18n.Get(_product.GetProductID());
        _txtPrice.text = _product.GetLocalizedPrice();
      });
    }

    public void OnClick()
    {
      Sound.BUTTON.Play();
      // Until the store's products arrive there is no starter product to buy.
      if (_product != null)
        GameController.instance.payment.PurchaseProduct(_product.GetProductID());
    }
  }
}
