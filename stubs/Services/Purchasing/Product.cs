// Stand-in for Unity IAP (UnityEngine.Purchasing): a product the store initialised with.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        // No store is reached, so no price is known; every product shows a zero amount.
        private const string UnknownPrice = "0.00";

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata(UnknownPrice);
            // Always true here; Unity IAP asks the store.
            availableToPurchase = true;
        }

        public bool availableToPurchase { get; }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }
    }
}
