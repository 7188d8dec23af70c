/*
 * Serializable wrapper around a list of trigger rules, visible only inside the assembly.
 * TriggerMethod is declared here with no members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public class TriggerListContainer
    {
        [SerializeField]
        private List<TriggerRule> m_Rules = new List<TriggerRule>();

        /// <summary>
        /// Like the parameter list container, the getter returns the live list.
        /// </summary>
        internal List<TriggerRule> rules
        {
            get { return this.m_Rules; }
            set { this.m_Rules = value; }
        }
    }

    public class TriggerMethod
    {
    }

}
