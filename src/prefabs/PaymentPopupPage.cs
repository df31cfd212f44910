/*
 * Builds the coin purchase popup. Player info fields are filled when the page starts, and
 * AddProduct creates one product entry per product ID under the container. Each entry is shown
 * with its highlight view active and registered in a dictionary by ID.
 */
using System.Collections.Generic;
using drataVio.core;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    // ReSharper disable once CheckNamespace
    public class PaymentPopupPage : MonoBehaviour
    {
        public GameObject productPrefab;
        public GameObject productContainer;

        public Text valueUserID;
        public Text valueUsername;
        public Text valueCountry;
        public Text valueCurrency;
        public Text valueCoins;

        public Image imgFlag;

        /// <summary>
        /// Keyed by product ID, one entry per ID.
        /// </summary>
        Dictionary<string, PaymentProduct> products = new Dictionary<string, PaymentProduct>();

        void Start()
        {
            SetPlayerInfo();
        }

        public void SetPlayerInfo()
        {
            valueUserID.text = "todo";
            valueUsername.text = "todo";
            valueCountry.text = "todo";
            valueCurrency.text = "todo";
            valueCoins.text = "todo";
        }

        public void AddProduct(string productID)
        {
            // AddInstance takes the prefab and returns its PaymentProduct component.
            PaymentProduct product = productContainer.AddInstance<PaymentProduct>(productPrefab);
            product.productID = productID;
            product.hotView.SetActive(true);
            // Dictionary.Add throws ArgumentException for an ID already added, after the new
            // instance has been created.
            products.Add(product.productID, product);
        }
    }
}
