// Stand-in for Unity's social API (UnityEngine.Social): the player is never signed in, so achievements are
// written to the log and reported as not sent.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly ILocalUser user = new LocalUser();

        private static readonly List<(string Id, double Progress)> reportedProgress = new List<(string Id, double Progress)>();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        // Every achievement progress reported so far, in order (for tests to read).
        public static IReadOnlyList<(string Id, double Progress)> ReportedProgress { get; } =
            new ReadOnlyCollection<(string Id, double Progress)>(reportedProgress);

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements UI requested; nothing shown (not signed in).");
        }

        // Answers at once (synchronously) with false: not signed in.
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reportedProgress.Add((achievementID, progress));
            Debug.Log("Social: achievement '" + achievementID + "' progress "
                + progress.ToString(CultureInfo.InvariantCulture) + " not sent (not signed in).");
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
