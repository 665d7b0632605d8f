// Stand-in for the Tapjoy plugin (TapjoyUnity.TapjoyRuntimeCallbacks): the base that the game's TapjoyCallbacksSample extends.
namespace TapjoyUnity
{
    public abstract class TapjoyRuntimeCallbacks
    {
        public abstract string GetFyberUserId();
    }
}
