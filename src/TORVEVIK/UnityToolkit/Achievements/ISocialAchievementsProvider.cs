/*
 * Contract for an achievements backend that loads with a completion callback and reports progress
 * for each achievement id.
 */
using UnityEngine;
using System;

namespace TORVEVIK.UnityToolkit.Achievements {
    public interface ISocialAchievementsProvider {
        void Load(Action onLoadedCallback);
        void ReportAchievement(string achId, double progress);
    }
}
