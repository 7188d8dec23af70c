/*
 * Supplies an analytics parameter's value either as a fixed serialized string or by reading a
 * TrackableField live. The mode is chosen per instance by PropertyType.
 */
using System;
using UnityEngine;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [Serializable]
    public class ValueProperty
    {
        public enum PropertyType { Disabled, Static, Dynamic }

        [SerializeField]
        private string m_ValueType;
        [SerializeField]
        private TrackableField m_Target;
        [SerializeField]
        private PropertyType m_PropertyType = PropertyType.Static;
        [SerializeField]
        private string m_Value = string.Empty;

        public string valueType {
            get { return m_ValueType; }
            set { this.m_ValueType = value; }
        }

        /// <summary>
        /// Only Dynamic mode with a target reads live, converting the result with ToString, or null
        /// when it reads no value. Static and Disabled both return the stored string.
        /// </summary>
        public string propertyValue {
            get {
                if (m_PropertyType == PropertyType.Dynamic && this.m_Target != null)
                    return this.m_Target.GetValue()?.ToString();

                return this.m_Value;
            }
        }

        public TrackableField target {
            get { return m_Target; }
        }

        public bool IsValid() {
            switch (this.m_PropertyType)
            {
                case PropertyType.Static:
                    // Empty text is valid unless the declared type resolves to string. For
                    // example, "System.Int32" with empty text is valid, while "System.String" with
                    // empty text is not. An unresolvable type name gives null from Type.GetType,
                    // which also counts as valid.
                    return (!string.IsNullOrEmpty(this.m_Value)) || Type.GetType(m_ValueType) != typeof(string);

                case PropertyType.Dynamic:
                    // Requires a target whose path currently resolves to a non-null value.
                    return this.m_Target != null && this.m_Target.GetValue() != null;

                case PropertyType.Disabled:
                default:
                    return false;
            }
        }
    }
}
