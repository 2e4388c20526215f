// Stand-in for Firebase Analytics (an analytics service): an event is printed, not sent.
using System;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name, Value;
        public Parameter(string name, string value) { Name = name; Value = value; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters) =>
            Console.WriteLine("event: " + name + string.Concat(parameters.Select(p => " " + p.Name + "=" + p.Value)));
    }
}
