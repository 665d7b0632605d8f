// Stand-in for Unity IAP (UnityEngine.Purchasing): why the store failed to initialise.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        /// <summary>
        /// Unity IAP also has PurchasingUnavailable and AppNotKnown.
        /// </summary>
        NoProductsAvailable
    }
}
