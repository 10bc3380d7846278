// Stand-in for Unity Analytics (UnityEngine.Analytics): written from this project's callers, not from Unity's code.
// Nothing is sent: each custom event is reported as an "analytics" happening with its parameters.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName)
        {
            Engine.Report("analytics", customEventName);
        }

        /// <summary>Reports "name key=value key=value ..." in the dictionary's order.</summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var text = new StringBuilder(customEventName);
            if (eventData != null)
                foreach (KeyValuePair<string, object> pair in eventData)
                    text.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
            Engine.Report("analytics", text.ToString());
        }
    }
}
