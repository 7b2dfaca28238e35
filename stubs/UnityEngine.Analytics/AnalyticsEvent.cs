// Stand-in for Unity Analytics (UnityEngine.Analytics.AnalyticsEvent.Custom): prints each custom event with its parameters.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            var pairs = new List<string>();
            if (eventData != null)
            {
                foreach (var pair in eventData)
                    pairs.Add(pair.Key + "=" + pair.Value);
            }
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", pairs) + "}");
            // Always Ok here; Unity's can return failure results.
            return AnalyticsResult.Ok;
        }
    }
}
