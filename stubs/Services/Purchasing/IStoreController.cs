// Stand-in for Unity IAP (UnityEngine.Purchasing): the store as the game sees it after initialisation.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }
}
