using UnityEngine;
using TapjoyUnity;
using AOT;

namespace TapjoyUnity
{
    /// <summary>
    /// A simple extension class that implements the TapjoyRuntimeCallbacks abstract class.
    /// </summary>
    public class TapjoyCallbacksSample :TapjoyRuntimeCallbacks{

        public override string GetFyberUserId()
        {
            return string.Empty;
        }
    }
}
