/*
 * Holds the Inspector-assigned texts, views and coin-stack sprites for one purchasable coin
 * product, plus the product ID that PaymentPopupPage assigns and uses as its key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    // ReSharper disable once CheckNamespace
    public class PaymentProduct : MonoBehaviour
    {
        public Text valueCoinGain;
        public Text valueCoinInfo;
        public Text valuePrice;
        public Text valueDiscount;
        public Text valueDiscountInfo;
        public GameObject hotView;
        public GameObject discountView;

        public Sprite[] coinStacks;

        public Image imgCoinStack;

        public string productID;
    }
}
