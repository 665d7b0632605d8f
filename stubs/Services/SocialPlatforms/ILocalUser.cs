// Stand-in for Unity's social API (UnityEngine.SocialPlatforms.ILocalUser): the player's sign-in.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}
