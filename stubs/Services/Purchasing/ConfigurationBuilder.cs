// Stand-in for Unity IAP (UnityEngine.Purchasing): collects the products the game wants to sell.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        internal IReadOnlyList<ProductDefinition> Products
        {
            get { return products; }
        }

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        // As in Unity IAP, a product id is added once; a second AddProduct with the same id is ignored.
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            foreach (ProductDefinition existing in products)
            {
                if (existing.id == id)
                {
                    return this;
                }
            }
            products.Add(new ProductDefinition(id));
            return this;
        }
    }
}
