// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are written to the log and kept
// in SentEvents; nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        private static readonly List<(string Name, IReadOnlyDictionary<string, object> Payload)> sentEvents =
            new List<(string Name, IReadOnlyDictionary<string, object> Payload)>();

        // The events accepted so far, in order, each with a copy of its payload (for tests to read).
        public static IReadOnlyList<(string Name, IReadOnlyDictionary<string, object> Payload)> SentEvents { get; } =
            new ReadOnlyCollection<(string Name, IReadOnlyDictionary<string, object> Payload)>(sentEvents);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> payload = eventData == null
                ? new Dictionary<string, object>()
                : new Dictionary<string, object>(eventData);
            sentEvents.Add((customEventName, new ReadOnlyDictionary<string, object>(payload)));
            Debug.Log("Analytics: custom event '" + customEventName + "' " + Describe(payload));
            return AnalyticsResult.Ok;
        }

        private static string Describe(Dictionary<string, object> payload)
        {
            StringBuilder text = new StringBuilder("{");
            foreach (KeyValuePair<string, object> pair in payload)
            {
                if (text.Length > 1)
                {
                    text.Append(", ");
                }
                text.Append(pair.Key).Append('=').Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            return text.Append('}').ToString();
        }
    }
}
