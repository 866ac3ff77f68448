// Stand-in for GameAnalyticsSDK.GameAnalytics, an analytics service: design events are dropped.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, IDictionary<string, object> fields)
        {
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
        }
    }
}
