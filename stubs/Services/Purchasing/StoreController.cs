// Stand-in for Unity IAP (UnityEngine.Purchasing): the store behind IStoreController. Every purchase is
// answered unpaid (PaymentDeclined) unless a test approved the next one (UnityPurchasing.ApproveNextPurchaseForTest).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Reports each purchase through the listener it was built with and serves as both controller
    /// and extensions; a product outside its collection fails as ProductUnavailable, and a null
    /// product gets no callback.
    /// </summary>
    internal class StoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener listener;

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        // Answers at once (synchronously), on the caller's stack.
        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.Log("Unity IAP: InitiatePurchase called with no product; nothing done.");
                return;
            }
            string id = product.definition.id;
            if (!products.Contains(product) || !product.availableToPurchase)
            {
                Debug.Log("Unity IAP: purchase of '" + id + "' failed: the store does not sell it.");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (UnityPurchasing.TakeApproval())
            {
                Debug.Log("Unity IAP: purchase of '" + id + "' approved (by a test).");
                PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                Debug.Log("Unity IAP: ProcessPurchase of '" + id + "' answered " + result + ".");
                return;
            }
            Debug.Log("Unity IAP: purchase of '" + id + "' not paid: no store is reached here.");
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
