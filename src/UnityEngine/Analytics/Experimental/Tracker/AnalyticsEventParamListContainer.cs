/*
 * Wraps a list of event parameters in a serializable class so Unity can store it as one field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public class AnalyticsEventParamListContainer
    {
        [SerializeField]
        private List<AnalyticsEventParam> m_Parameters = new List<AnalyticsEventParam>();

        /// <summary>
        /// The getter hands out the live list, so callers' additions change the stored parameters;
        /// the setter replaces the list wholesale.
        /// </summary>
        public List<AnalyticsEventParam> parameters
        {
            get { return this.m_Parameters; }
            set { this.m_Parameters = value; }
        }
    }
}
