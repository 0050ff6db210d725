// Stand-in for Unity Analytics (UnityEngine.Analytics): CustomEvent prints the event and its values.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>
        /// Logs only and always returns Ok; Unity Analytics sends the event and can fail.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parts = new List<string>();
            if (eventData != null)
            {
                foreach (var pair in eventData)
                {
                    parts.Add(pair.Key + "=" + pair.Value);
                }
            }
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", parts) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
