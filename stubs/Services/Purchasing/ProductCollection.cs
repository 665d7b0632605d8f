// Stand-in for Unity IAP (UnityEngine.Purchasing): the products a store controller holds.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly List<Product> products = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
            {
                products.Add(new Product(definition));
            }
        }

        internal int Count
        {
            get { return products.Count; }
        }

        internal bool Contains(Product product)
        {
            return products.Contains(product);
        }

        // The product with this id, or null when the store has none.
        public Product WithID(string id)
        {
            foreach (Product product in products)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }
}
