/*
 * Two fixed limits, per event, on parameter count and trigger rule count.
 */
using UnityEngine;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    public static class AnalyticsEventTrackerSettings
    {
        public static readonly int paramCountMax = 10;
        public static readonly int triggerRuleCountMax = 5;
    }
}
