// Stand-in for Unity IAP (UnityEngine.Purchasing): a store module handed to ConfigurationBuilder.Instance.
namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }
}
