// Stand-in for Unity's social API (the local user behind Social.localUser): sign-in answers not signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
    internal class LocalUser : ILocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }

        // Answers at once (synchronously): no sign-in service is reached here.
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social: sign-in failed: no sign-in service is reached here.");
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
