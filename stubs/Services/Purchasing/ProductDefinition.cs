// Stand-in for Unity IAP (UnityEngine.Purchasing): a product's ids (no store-specific id is given, so it equals the id).
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }

        public string id { get; }

        public string storeSpecificId { get; }
    }
}
