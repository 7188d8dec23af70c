/*
 * Holds the serialized object and member path that a tracked value is read from.
 */
using UnityEngine;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [System.Serializable]
    public abstract class TrackableProperty
    {
        [SerializeField]
        protected Object m_Target;

        /// <summary>
        /// Dotted member path, resolved against m_Target by TrackableField.GetValue.
        /// </summary>
        [SerializeField]
        protected string m_Path;

        protected TrackableProperty() {}
    }
}
