// Stand-in for Unity IAP (UnityEngine.Purchasing): a product's store data. No store is reached, so no
// price is known: every product's price string is the same zero amount, "0.00".
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; }
    }
}
