/*
 * Stand-in for the GameAnalytics SDK (not the real package): logs each progression event it is
 * asked to send and reaches no network. It compiles into the game assembly, beside the SDK's
 * enums in src/GameAnalyticsSDK/GAEnums.cs.
 */
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Debug.Log("GameAnalytics progression " + progressionStatus + " " + progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Debug.Log("GameAnalytics progression " + progressionStatus + " " + progression01 + " score " + score);
        }
    }
}
