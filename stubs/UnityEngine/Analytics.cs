// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are printed, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? string.Empty
                : string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value));
            Debug.Log("Analytics: " + customEventName + " {" + data + "}");
            // Always Ok here; Unity's can answer other results, such as NotInitialized or
            // TooManyItems.
            return AnalyticsResult.Ok;
        }
    }
}
