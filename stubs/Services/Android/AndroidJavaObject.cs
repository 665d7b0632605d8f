// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaObject): there is no Java VM here, so each call is
// written to the log and kept in Calls, and returns the default of its type.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private static readonly List<string> calls = new List<string>();

        private readonly string name;

        internal AndroidJavaObject(string name)
        {
            this.name = name;
        }

        // Every call made so far, as "<object>.<method>(args)" (for tests to read).
        public static IReadOnlyList<string> Calls { get; } = new ReadOnlyCollection<string>(calls);

        // A static field of an object type gives a new object named after the field; any other type its default.
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(fieldName);
            }
            return default(T);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        private void Record(string methodName, object[] args)
        {
            List<string> shown = new List<string>();
            if (args != null)
            {
                foreach (object arg in args)
                {
                    shown.Add(Format(arg));
                }
            }
            string call = name + "." + methodName + "(" + string.Join(", ", shown) + ")";
            calls.Add(call);
            Debug.Log("AndroidJava call: " + call);
        }

        // Written as in Java source: true/false, quoted strings, null.
        private static string Format(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            if (arg is bool)
            {
                return (bool)arg ? "true" : "false";
            }
            if (arg is string)
            {
                return "\"" + arg + "\"";
            }
            return System.Convert.ToString(arg, CultureInfo.InvariantCulture);
        }
    }
}
