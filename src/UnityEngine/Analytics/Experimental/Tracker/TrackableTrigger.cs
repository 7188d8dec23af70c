/*
 * Serialized pairing of a GameObject with a method path string.
 */
using System;
using UnityEngine;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public class TrackableTrigger
    {
        [SerializeField]
        private GameObject m_Target;

        [SerializeField]
        private string m_MethodPath;
    }
}
