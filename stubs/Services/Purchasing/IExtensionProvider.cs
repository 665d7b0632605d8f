// Stand-in for Unity IAP (UnityEngine.Purchasing): store-specific extensions; the game uses none.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }
}
