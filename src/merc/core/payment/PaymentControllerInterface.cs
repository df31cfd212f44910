/*
 * Payment contract for starting a purchase by product id and for fetching products as a promise.
 * The products resolve to models that give each product's id and localized price.
 */
using drataVio.core;
using drataVio.core.serverEvent;
using Newtonsoft.Json;
using UnityEngine;
using RSG;
using UnityEngine.Purchasing;


namespace merc.core.payment {
	public interface IPaymentController {
		void PurchaseProduct(string productId);
		IPromise<ISealPaymentProductModel[]> GetProducts();
	}
	
	public interface ISealPaymentProductModel {
		string GetProductID();
		string GetLocalizedPrice();
	}
}
