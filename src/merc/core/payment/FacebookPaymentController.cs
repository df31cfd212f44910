/*
 * Sells coin products through Facebook canvas payments. The constructor asks the app's Facebook
 * wrapper for the user's currency; once the currency arrives, it builds one product per PRODUCTS
 * entry and sets initialized. GetProducts returns a promise that a coroutine on GameController
 * resolves after that flag turns true. PurchaseProduct builds a product URL from the game, user,
 * active offer and currency, and opens the Facebook pay dialog with it.
 */
using System.Collections.Generic;
using Facebook.Unity;
using drataVio;
using drataVio.models;
using RSG;
using scene;
using UnityEngine;

namespace merc.core.payment
{
    public class FacebookPaymentController : IPaymentController
    {
        /// <summary>
        /// The value comes from the PAYMENT_URL environment variable when set, otherwise from a
        /// built-in default. It must end with a slash, because the script name is appended
        /// directly.
        /// </summary>
        private static readonly string PAYMENT_DOMAIN = System.Environment.GetEnvironmentVariable("PAYMENT_URL") ?? "https://pay.merc-game.example/";

        /// <summary>
        /// PRODUCTS is static, so it is already filled when this instance initializer reads its
        /// Count.
        /// </summary>
        private List<FacebookPaymentProduct> _products = new List<FacebookPaymentProduct>(PRODUCTS.Count);

        private string _currency;
        private bool initialized = false;

        public FacebookPaymentController()
        {
            App.instance.facebook.GetCurrency()
                .Done(
                    currency =>
                    {
                        _currency = currency.user_currency;
                        foreach (var product in PRODUCTS)
                            _products.Add(new FacebookPaymentProduct(product.Key, product.Value, _currency));
                        initialized = true;
                    },
                    error =>
                    {
                        // On failure the error is logged and reported to the server; initialized
                        // stays false.
                        Debug.LogError(error);
                        new drataVio.core.actions.ReportClientError(
                            new System.Collections.Generic.Dictionary<string, string> { { "FBPaymentFailed", error.ToString() } }
                        ).Run();
                    }
                );
        }


        /// <summary>
        /// Display price strings per product ID, keyed by currency code. Every entry has both EUR
        /// and USD, which the USD fallback in GetLocalizedPrice relies on.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> PRODUCTS = new Dictionary<string, Dictionary<string, string>>{
            { "coin_s", new Dictionary<string, string>{ {"EUR", "4,99 €" }, {"USD", "$4.99"}} }, 
            { "coin_m", new Dictionary<string, string>{ {"EUR", "9,99 €" }, {"USD", "$9.99"}} }, 
            { "coin_l", new Dictionary<string, string>{ {"EUR", "19,99 €" }, {"USD", "$19.99"}} }, 
            { "coin_xl", new Dictionary<string, string>{ {"EUR", "49,99 €" }, {"USD", "$49.99"}} }, 
            { "coin_xxl", new Dictionary<string, string>{ {"EUR", "99,99 €" }, {"USD", "$99.99"}} },
            { "starter", new Dictionary<string, string>{ {"EUR", "4,99 €" }, {"USD", "$4.99"}} }
        };

        public void PurchaseProduct(string productId)
        {

            // With no active offer the offerID parameter is 0. A null _currency, as before the
            // currency callback has run, is written as empty text.
            string url = string.Format(
                "{0}fbProductApp.php?gameID={1}&userID={2}&offerID={3}&currency={4}&product={5}",
                PAYMENT_DOMAIN, 
                Models.con.game.gameID, 
                Models.user.userID,
                Models.payment.HasActiveOffer() ? Models.payment.offer.offerID : 0,
                _currency, 
                productId
            );

            // Requests quantity 1 of the product at that URL with the "purchaseitem" action.
            FB.Canvas.Pay(url, "purchaseitem", 1, null, null, null, null, null, new FacebookDelegate<IPayResult>(response =>
            {
            }));
        }

        public IPromise<ISealPaymentProductModel[]> GetProducts()
        {
            var promise = new Promise<ISealPaymentProductModel[]>();
            GameController.instance.StartCoroutine(FullfillProductPromise(promise));
            return promise;
        }

        private System.Collections.IEnumerator FullfillProductPromise(IPendingPromise<ISealPaymentProductModel[]> promise)
        {
            // Polls once per frame. initialized is set only after _products is filled, so the
            // array handed over is complete.
            while (!initialized)
            {
                yield return null;
            }

            promise.Resolve(_products.ToArray());
        }

        public sealed class FacebookPaymentProduct : ISealPaymentProductModel
        {
            private readonly string _productID;
            private readonly Dictionary<string, string> _prices;
            private readonly string _userCurrency;

            public FacebookPaymentProduct(string productID, Dictionary<string, string> prices, string userCurrency)
            {
                _productID = productID;
                _prices = prices;
                _userCurrency = userCurrency;
            }

            string ISealPaymentProductModel.GetProductID()
            {
                return _productID;
            }

            /// <summary>
            /// Uses the user's currency when the table has it, otherwise USD; for example, a GBP
            /// user sees the USD string.
            /// </summary>
            string ISealPaymentProductModel.GetLocalizedPrice()
            {
                string price;
                if (_prices.TryGetValue(_userCurrency, out price))
                    return price;
                return _prices["USD"];
            }
        }
    }
}
