// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): the player is never signed in, so
// scores are written to the log and reported as not sent.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        private PlayGamesPlatform()
        {
        }

        public static bool DebugLogEnabled { get; set; }

        // Every score reported so far, in order (for tests to read).
        public static List<(long Score, string Board)> ReportedScores { get; } = new List<(long Score, string Board)>();

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Debug.Log("Google Play Games: activated (no sign-in service is reached here).");
            return instance;
        }

        // Answers at once (synchronously) with false: not signed in.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            ReportedScores.Add((score, board));
            UnityEngine.Debug.Log("Google Play Games: score " + score + " for leaderboard '" + board
                + "' not sent (not signed in).");
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
