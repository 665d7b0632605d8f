// Stand-in for Unity Remote Settings (UnityEngine.RemoteSettings): no remote values exist. Updated is raised once
// per run: the engine host calls RaiseOnceSubscribed at the end of each frame, which raises it the first time a
// handler is subscribed (the game subscribes in a Start). CallOnUpdate raises it at once.
namespace UnityEngine
{
    public static class RemoteSettings
    {
        private static bool raised;

        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        public static void CallOnUpdate()
        {
            UpdatedEventHandler handlers = Updated;
            Debug.Log("RemoteSettings: updated (no remote values).");
            if (handlers != null)
            {
                raised = true;
                handlers();
            }
        }

        public static void RaiseOnceSubscribed()
        {
            if (!raised && Updated != null)
            {
                CallOnUpdate();
            }
        }

        // For the engine host's fresh start: forgets the handlers and that Updated was raised.
        internal static void Reset()
        {
            Updated = null;
            raised = false;
        }
    }
}
