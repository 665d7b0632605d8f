// Stand-in for the Tapjoy plugin (TapjoyUnity.Tapjoy): connecting to the offer wall service; nothing is reached.
namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static bool IsConnected { get; private set; }

        public static void Connect()
        {
            IsConnected = true;
            UnityEngine.Debug.Log("Tapjoy: connected (no service is reached here).");
        }
    }
}
