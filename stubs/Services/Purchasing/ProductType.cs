// Stand-in for Unity IAP (UnityEngine.Purchasing): the kinds of product a store sells.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
