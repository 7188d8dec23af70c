/*
 * Describes one named analytics event parameter, together with a requirement level, a group id and
 * a ValueProperty that supplies its value. All state is set through Unity serialization and is
 * exposed read-only.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
#pragma warning disable 618
    public class AnalyticsEventParam
    {
        /// <summary>
        /// Whether the parameter must be, may be, or need not be filled in.
        /// </summary>
        public enum RequirementType { None, Required, Optional };

        [SerializeField]
        private AnalyticsEventParam.RequirementType m_RequirementType;
        [SerializeField]
        private string m_GroupID;
        [SerializeField]
        private string m_Name;
        [SerializeField]
        private ValueProperty m_Value;

        public AnalyticsEventParam(string name = null, params Type[] validTypes) {
            m_Name = name;

            if (validTypes.Length > 0)
            {
            }
        }

        public AnalyticsEventParam.RequirementType requirementType {
            get {
                return m_RequirementType;
            }
        }

        public string groupID {
            get {
                return m_GroupID;
            }
        }

        public ValueProperty valueProperty {
            get {
                return this.m_Value;
            }
        }

        public string name {
            get {
                return this.m_Name;
            }
        }

        /// <summary>
        /// Reads through the ValueProperty on every access, so a Dynamic value reflects the tracked
        /// object at the moment of the read.
        /// </summary>
        public object value {
            get {
                return this.m_Value.propertyValue;
            }
        }
    }

#pragma warning restore 618
    /// <summary>
    /// Derives from StandardEventPayload without adding any members.
    /// </summary>
    public class CustomEventPayload : StandardEventPayload
    {
    }
}
