/*
 * Data holders for store purchase receipts from Amazon and Google Play.
 */
namespace drataVio.models.payment {
    public class AmazonReceipt
    {
        public bool isSandbox;
        public string userId;
        public string receiptId;
    }

    public class GooglePlayReceipt {
        public string json;
        public string signature;
    }
}
