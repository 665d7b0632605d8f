// Stand-in for Unity IAP (UnityEngine.Purchasing): starts the store. Initialisation answers at once with the
// added products; purchases are answered unpaid unless a test approves the next one.

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private static bool approveNextPurchase;

        // Calls listener.OnInitialized at once (synchronously), or OnInitializeFailed when no product was added.
        // A new initialisation drops an approval that no purchase used.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            approveNextPurchase = false;
            ProductCollection products = new ProductCollection(builder.Products);
            if (products.Count == 0)
            {
                Debug.Log("Unity IAP: initialisation failed: no products were added.");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Debug.Log("Unity IAP: initialised with " + products.Count + " products.");
            StoreController controller = new StoreController(listener, products);
            listener.OnInitialized(controller, controller);
        }

        // Only tests call this; the game and the player never do. The next InitiatePurchase (of a product
        // the store sells) calls ProcessPurchase instead of OnPurchaseFailed, once.
        public static void ApproveNextPurchaseForTest()
        {
            approveNextPurchase = true;
        }

        // For the engine host's fresh start: forgets an approval that no purchase used.
        internal static void Reset()
        {
            approveNextPurchase = false;
        }

        internal static bool TakeApproval()
        {
            bool approved = approveNextPurchase;
            approveNextPurchase = false;
            return approved;
        }
    }
}
