/*
 * Sells coin products through Unity IAP for the Mac, Google Play, Amazon and Apple stores. The
 * constructor registers every product with its store-specific IDs and starts Unity Purchasing with
 * this object as listener; OnInitialized later stores the controller. PurchaseProduct and
 * GetProducts both wait for that controller through a coroutine on GameController. When the store
 * delivers a purchase, ProcessPurchase forwards the receipt to the matching pay action. It
 * confirms the purchase only after that action succeeds, then refreshes the payment model.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RSG;
using UnityEngine;
using UnityEngine.Purchasing;

namespace merc.core.payment
{
    public class UnityPaymentController : IStoreListener, IPaymentController
    {
        /// <summary>
        /// Null until OnInitialized runs; GetController polls this field.
        /// </summary>
        private IStoreController _controller;

        private const string MAC_BUNDLE_ID = "com.example.mercMac";
        private const string GOOGLE_BUNDLE_ID = "com.example.merc";
        private const string AMAZON_BUNDLE_ID = "com.example.merc";
        private const string IOS_BUNDLE_ID = "com.example.merc";
        /// <summary>
        /// Product IDs shared by all stores; each one is registered as a consumable.
        /// </summary>
        private static string[] PRODUCTS = new string[]
        {
            "coin_s",
            "coin_m",
            "coin_l",
            "coin_xl",
            "coin_xxl",
            "starter"
        };

        public UnityPaymentController()
        {
            var module = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(module);
            foreach (String product in PRODUCTS)
            {
                // Each store ID is the bundle prefix plus "." plus the product, e.g.
                // GOOGLE_BUNDLE_ID + ".coin_s" for coin_s on Google Play.
                builder.AddProduct(product, ProductType.Consumable, new IDs
                {
                    {MAC_BUNDLE_ID + "." + product, "MacAppStore"},
                    {GOOGLE_BUNDLE_ID + "." + product, "GooglePlay"},
                    {AMAZON_BUNDLE_ID + "." + product, "AmazonApps"},
                    {IOS_BUNDLE_ID + "." + product, "AppleAppStore"}
                });
            }
            // Initialization completes later, through OnInitialized or OnInitializeFailed on this
            // listener.
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
        }

        /// <summary>
        /// Logs the reason and reports it under the UnityPurchasingFailed key; _controller is left
        /// null.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError(error.ToString());
            new drataVio.core.actions.ReportClientError(
                new System.Collections.Generic.Dictionary<string, string> { { "UnityPurchasingFailed", error.ToString() } }
            ).Run();
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Without a receipt there is nothing to forward, so the purchase stays pending.
            if (!e.purchasedProduct.hasReceipt)
            {
                return PurchaseProcessingResult.Pending;
            }

            // The outer receipt names the store and wraps a store-specific Payload string.
            var receipt = JsonConvert.DeserializeObject<PurchaseReceipt>(e.purchasedProduct.receipt);

            switch (receipt.Store)
            {
                case "MacAppStore":
                case "AppleAppStore":
                    new drataVio.core.actions.PayApplePayment(receipt.Payload).Run(
                        result =>
                        {
                            // Confirming only inside the success callback keeps the purchase
                            // pending when the server action does not succeed.
                            _controller.ConfirmPendingPurchase(e.purchasedProduct);
                            drataVio.models.Payment.Refresh();
                        }
                    );
                    break;
                case "GooglePlay":
                    // For Google Play, the Payload is itself JSON holding the purchase json and
                    // its signature.
                    var googleReceipt = JsonConvert.DeserializeObject<drataVio.models.payment.GooglePlayReceipt>(receipt.Payload);
                    new drataVio.core.actions.PayGooglePayment(googleReceipt.json, googleReceipt.signature).Run(
                        result =>
                        {
                            _controller.ConfirmPendingPurchase(e.purchasedProduct);
                            drataVio.models.Payment.Refresh();
                        }
                    );
                    break;
                case "AmazonApps":
                    // For Amazon, the Payload is JSON holding the Amazon user ID and receipt ID.
                    var amazonReceipt = JsonConvert.DeserializeObject<drataVio.models.payment.AmazonReceipt>(receipt.Payload);
                    new drataVio.core.actions.PayAmazonPayment(amazonReceipt.userId, amazonReceipt.receiptId).Run(
                        result =>
                        {
                            _controller.ConfirmPendingPurchase(e.purchasedProduct);
                            drataVio.models.Payment.Refresh();
                        }
                    );
                    break;
            }

            // Every path returns Pending, so a purchase is completed only by the later
            // ConfirmPendingPurchase call, and Unity IAP delivers unconfirmed purchases again.
            // Receipts from a store other than the three cases send nothing.
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            Debug.LogError("couldn't purchase " + i.definition.id + " because of '" + p + "'");
        }

        private sealed class PurchaseReceipt
        {
            public readonly string Store;
            public readonly string TransactionID;
            public readonly string Payload;

            /// <summary>
            /// Json.NET cannot set readonly fields after construction, so it builds the object
            /// through this constructor, matching parameter names to JSON keys.
            /// </summary>
            [JsonConstructor]
            public PurchaseReceipt(string Store, string TransactionID, string Payload)
            {
                this.Store = Store;
                this.TransactionID = TransactionID;
                this.Payload = Payload;
            }

        }

        public void PurchaseProduct(string productId)
        {
            // Waits for the controller before starting the purchase, so a call made during
            // initialization is held until it finishes, not lost.
            GetController().Done(controller => controller.InitiatePurchase(productId));
        }

        public IPromise<ISealPaymentProductModel[]> GetProducts()
        {
            // Wraps every product the controller knows, in its order, and returns an already
            // resolved promise for Then to chain.
            return GetController().Then(controller =>
            {
                var promise = new Promise<ISealPaymentProductModel[]>();

                var sourceProducts = controller.products.all;
                var products = new List<ISealPaymentProductModel>(sourceProducts.Length);
                foreach (var product in sourceProducts)
                {
                    products.Add(new UnityPaymentProduct(product));
                }

                promise.Resolve(products.ToArray());


                return promise;
            });
        }

        private IPromise<IStoreController> GetController()
        {
            var promise = new Promise<IStoreController>();
            scene.GameController.instance.StartCoroutine(FullfillControllerPromise(promise));
            return promise;
        }

        /// <summary>
        /// Checks once per frame until _controller is set, then resolves with it.
        /// </summary>
        private System.Collections.IEnumerator FullfillControllerPromise(IPendingPromise<IStoreController> promise)
        {
            while (_controller == null)
            {
                yield return null;
            }

            promise.Resolve(_controller);
        }

        public sealed class UnityPaymentProduct : ISealPaymentProductModel
        {
            private readonly Product _product;

            public UnityPaymentProduct(Product product)
            {
                _product = product;
            }

            string ISealPaymentProductModel.GetProductID()
            {
                return _product.definition.id;
            }

            string ISealPaymentProductModel.GetLocalizedPrice()
            {
                // The price text comes from the store's product metadata, already localized.
                return _product.metadata.localizedPriceString;
            }
        }
    }
}
