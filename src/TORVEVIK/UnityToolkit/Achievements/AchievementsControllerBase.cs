/*
 * Tracks achievement progress for a generic set of definitions keyed by a condition type, and
 * reports completions to an optional social provider. Subclasses supply the progress data and its
 * saving, and hook game events in ListenToEvents. Those events call IncrementType or SetType,
 * which update every matching achievement, clamp progress to its target and save once. Reaching
 * the target reports 100 percent and raises onAchievementDone once, since finished achievements
 * are skipped afterwards. Completed ones are reported again when the provider finishes loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

namespace TORVEVIK.UnityToolkit.Achievements
{
    public abstract class AchievementsControllerBase<AchievementsDefType, AchievementDefType, ConditionType> : MonoBehaviour where AchievementsDefType: AchievementsDef<AchievementDefType , ConditionType> where AchievementDefType: AchievementDef<ConditionType> where ConditionType : struct
    {
        [SerializeField]
        private AchievementsDefType definition;

        /// <summary>
        /// Kept as a MonoBehaviour because Unity does not serialize interface-typed fields. If the
        /// component does not implement ISocialAchievementsProvider, reporting is skipped.
        /// </summary>
        [SerializeField]
        private MonoBehaviour socialProviderComponent;
        private ISocialAchievementsProvider socialProvider { get { return socialProviderComponent as ISocialAchievementsProvider; } }

        [NonSerialized]
        public OnAchievementDone onAchievementDone = new OnAchievementDone();

        void Start()
        {
            if (socialProvider != null)
            {
                // Events are hooked whether or not a provider exists.
                socialProvider.Load(OnSocialAchievementsLoaded);
            }

            ListenToEvents();
        }

        private void OnSocialAchievementsLoaded()
        {
            //create achievements in editor only
            if (Application.isEditor)
            {
                CreateSocialAchievements();
            }

            //force report on load (because the gameconfig my have changed ?)
            ReportAll();
        }

        /// <summary>
        /// Finds the stored state by id with a linear search. With create set, it appends a new
        /// state with zero progress; otherwise it returns null for achievements never touched. A
        /// new state persists only if GetAchievementsData returns the instance that
        /// SaveAchievementsData writes.
        /// </summary>
        private AchievementState GetState(AchievementDefType ach, bool create)
        {
            AchievementsData data = GetAchievementsData();

            AchievementState achState = data.states.Find((AchievementState achSt) => { return achSt.id == ach.id; });
            if (achState == null && create)
            {
                achState = new AchievementState();
                achState.id = ach.id;
                data.states.Add(achState);
            }

            return achState;
        }

        protected void IncrementType(ConditionType type , int incCount)
        {
            foreach (AchievementDefType ach in definition.achievements)
            {
                if (ach.conditionType.Equals(type))
                {
                    Increment(ach, incCount);
                }
            }
            SaveAchievementsData();
        }

        private bool IsDone(AchievementDefType def , AchievementState state)
        {
            return state.progress >= def.targetCount;
        }

        private void Increment(AchievementDefType ach,int inc)
        {
            AchievementState achState = GetState(ach, true);
            if (IsDone(ach , achState))
            {
                //already done
                return;
            }
            
            // Example: target 10, progress 8 and an increment of 5 give 10, which completes the
            // achievement.
            achState.progress = Mathf.Min(achState.progress + inc, ach.targetCount);
            CheckDone(ach, achState);
        }

        public void SetType(ConditionType type , int newValue)
        {
            foreach (AchievementDefType ach in definition.achievements)
            {
                if (ach.conditionType.Equals(type))
                {
                    Set(ach, newValue);
                }
            }
            SaveAchievementsData();
        }

        private void Set(AchievementDefType ach, int value)
        {
            AchievementState achState = GetState(ach, true);
            if (IsDone(ach, achState))
            {
                //already done
                return;
            }

            // Unlike Increment, this replaces the value, so an unfinished achievement can go down,
            // for example from 7 to 3.
            achState.progress = Mathf.Min(value , ach.targetCount);
            CheckDone(ach, achState);
        }
        
        private void CheckDone(AchievementDefType def,AchievementState achState)
        {
            if (ReportIfDone(def , achState))
            {
                onAchievementDone.Invoke(def);
            }
        }

        /// <summary>
        /// Reports full completion without raising the event. CheckDone adds the event for fresh
        /// completions, while ReportAll uses this method alone.
        /// </summary>
        private bool ReportIfDone(AchievementDefType def , AchievementState achState)
        {
            if (IsDone(def,achState))
            {
                Debug.LogFormat("Achievement {0} done" , achState.id);

                if (socialProvider != null)
                {
                    socialProvider.ReportAchievement(def.platformId, 100);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Re-sends completion for every tracked finished achievement without firing
        /// onAchievementDone again.
        /// </summary>
        private void ReportAll()
        {
            foreach (AchievementDefType ach in definition.achievements)
            {
                AchievementState achState = GetState(ach, false);
                if (achState != null)
                {
                    ReportIfDone(ach, achState);
                }
            }
        }

        private void CreateSocialAchievements()
        {
            foreach (AchievementDefType ach in definition.achievements)
            {
                IAchievement achievement = Social.CreateAchievement();
                achievement.id = ach.platformId;
            }
        }

        #region abstract methods
        protected abstract AchievementsData GetAchievementsData();
        protected abstract void SaveAchievementsData();
        protected abstract void ListenToEvents();
        #endregion

        #region classes
        [Serializable]
        public class OnAchievementDone : UnityEvent<AchievementDefType> { };
        #endregion
    }

    public class AchievementsDef<AchievementDefType , ConditionType> : ScriptableObject where AchievementDefType : AchievementDef<ConditionType> where ConditionType: struct
    {
        public List<AchievementDefType> achievements;
    }

    #region serialized classes
    [Serializable]
    public class AchievementDef<ConditionType> where ConditionType : struct
    {
        /// <summary>
        /// Matched against AchievementState.id; platformId is the id the social provider receives.
        /// </summary>
        public string id;
        public string platformId;
        public ConditionType conditionType;
        public int targetCount;
    }

    [Serializable]//real content is in progress : achievement states
    public class AchievementsData
    {
        public List<AchievementState> states = new List<AchievementState>();
    }

    [Serializable]
    public class AchievementState
    {
        public string id;
        public int progress;
    }
    #endregion
}
