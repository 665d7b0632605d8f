// Stand-in for Unity Remote Settings (UnityEngine.RemoteSettings): the remote values are served from a local file of
// key=value lines, named by the GAME_REMOTE_SETTINGS environment variable; with no file there are none. Updated is
// raised once per run: the engine host calls RaiseOnceSubscribed at the end of each frame, which raises it the first
// time a handler is subscribed (the game subscribes in a Start). CallOnUpdate reads the file and raises it at once.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        private static bool raised;

        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return values[key];
        }

        public static void CallOnUpdate()
        {
            values.Clear();
            string file = Environment.GetEnvironmentVariable("GAME_REMOTE_SETTINGS");
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                    {
                        values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                    }
                }
            }
            UpdatedEventHandler handlers = Updated;
            Debug.Log("RemoteSettings: updated (" + values.Count + " remote values).");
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
