/*
 * Reads a live value from a serialized target object by following a dotted member path, using
 * reflection at each step.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public class TrackableField : TrackableProperty
    {
        [SerializeField]
        private string[] m_ValidTypeNames;

        [SerializeField]
        private string m_Type;
        [SerializeField]
        private string m_EnumType;

        /// <summary>
        /// Records each allowed type by its Type.ToString name; with null or no types, the array is
        /// left unset.
        /// </summary>
        public TrackableField(params Type[] validTypes)
        {
            if (validTypes == null || validTypes.Length == 0)
                return;

            this.m_ValidTypeNames = new String[validTypes.Length];

            for (int i = 0, c = validTypes.Length; i < c; i++)
                m_ValidTypeNames[i] = validTypes[i].ToString();
        }

        /// <summary>
        /// Returns null when no target or path is set.
        /// </summary>
        public object GetValue()
        {
            if (m_Target == null || String.IsNullOrEmpty(m_Path))
                return null;

            object result = m_Target;

            // Each segment tries a public property first, then a public field. For example, with
            // path "transform.position.x", "x" is a Vector3 field: GetProperty returns null, the
            // call throws, and the catch reads the field instead.
            foreach (string name in m_Path.Split('.'))
            {
                try
                {
                    PropertyInfo property = result.GetType().GetProperty(name);
                    result = property.GetValue(result, null);
                }
                catch
                {
                    // If a segment is neither a public property nor a public field, or the
                    // previous step yielded null, this fallback throws out of GetValue.
                    FieldInfo field = result.GetType().GetField(name);
                    result = field.GetValue(result);
                }
            }

            return result;
        }
    }
}
