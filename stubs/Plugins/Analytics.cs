// Stand-in for the engine's analytics service (UnityEngine.Analytics): each custom event is printed.
using System;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        InvalidData
    }

    public static class Analytics
    {
        // Prints "analytics: NAME".
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            if (string.IsNullOrEmpty(customEventName))
                return AnalyticsResult.InvalidData;
            Console.WriteLine("analytics: " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
