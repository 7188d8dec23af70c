/*
 * Stand-in for the Unity engine (not Unity): serialization. A serialized field is public or
 * [SerializeField], not static, readonly or [NonSerialized], of a type Unity serializes. New
 * components and ScriptableObjects get no null serialized class, list, array or UnityEvent;
 * Instantiate copies a hierarchy and its serialized fields, pointing references into the copied
 * hierarchy at the copies. JsonUtility hands on to Newtonsoft.Json over the same fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Unity's serialization depth limit is 10; here filling and copying stop at 7 levels, and
        /// Copy returns null for a class, list or array past that depth.
        /// </summary>
        private const int MaxDepth = 7;

        internal static object Create(Type type)
        {
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return FormatterServices.GetUninitializedObject(type);
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    {
                        if (IsSerializable(f.FieldType)) yield return f;
                    }
                }
            }
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            // Unity does not serialize jagged arrays or nested lists; this check only recurses on
            // the element type, so int[][] or List<List<int>> counts as serialized here.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsAbstract || t.IsInterface || t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsFillable(Type t)
        {
            return !t.IsValueType && t != typeof(string) && !typeof(Object).IsAssignableFrom(t);
        }

        /// <summary>Gives each null serialized class, list, array or event field a new value.</summary>
        internal static void Fill(object obj, int depth)
        {
            if (depth >= MaxDepth) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!IsFillable(f.FieldType)) continue;
                object value = f.GetValue(obj);
                if (value == null)
                {
                    value = Create(f.FieldType);
                    f.SetValue(obj, value);
                }
                if (!(value is IList) && !(value is UnityEventBase)) Fill(value, depth + 1);
            }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject sourceGo = original is Component c ? c.gameObject : (GameObject)original;

            var map = new Dictionary<object, object>();
            GameObject cloneGo = CloneObjects(sourceGo, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component sourceComponent)
                {
                    foreach (FieldInfo f in Fields(sourceComponent.GetType()))
                    {
                        f.SetValue(pair.Value, Copy(f.GetValue(sourceComponent), map, 0));
                    }
                    Fill(pair.Value, 0);
                }
            }
            cloneGo.name = sourceGo.name + "(Clone)";

            var all = map.Values.OfType<GameObject>().ToList();
            all.ForEach(StandIn.Add);
            foreach (GameObject go in all)
            {
                foreach (Component component in go.components) StandIn.Register(component);
            }
            cloneGo.transform.SetParent(parent, worldPositionStays);
            return (Object)map[original];
        }

        private static GameObject CloneObjects(GameObject source, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform);
            clone.activeSelf = source.activeSelf;
            clone.transform.CopyLocal(source.transform);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source.components)
            {
                if (component is Transform || component.destroyed) continue;
                var copy = (Component)Create(component.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
                if (component is Behaviour b) ((Behaviour)copy).EnabledSilently = b.enabled;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneObjects(child.gameObject, map);
                childClone.transform.SetParentSilently(clone.transform);
            }
            return clone;
        }

        private static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (value is UnityEventBase) return Create(type);
            if (depth >= MaxDepth) return null;
            if (value is Array array)
            {
                Array copyArray = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copyArray.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                return copyArray;
            }
            if (value is IList list)
            {
                var copyList = (IList)Create(type);
                foreach (object item in list) copyList.Add(Copy(item, map, depth + 1));
                return copyList;
            }
            object copy = Create(type);
            foreach (FieldInfo f in Fields(type))
            {
                f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
            }
            return copy;
        }

        /// <summary>Newtonsoft.Json contracts over the fields Unity serializes; object references are left out.</summary>
        internal sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Fields(objectType).Where(f => !IsReference(f.FieldType)).Cast<MemberInfo>().ToList();
            }

            private static bool IsReference(Type t)
            {
                if (t.IsArray) return IsReference(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsReference(t.GetGenericArguments()[0]);
                return typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && objectType.GetConstructor(Type.EmptyTypes) == null)
                {
                    contract.DefaultCreator = () => Create(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }
    }

    /// <summary>
    /// Unity's JsonUtility accepts only objects at the top level, so a bare array or primitive
    /// needs a wrapper there; Newtonsoft here reads and writes them directly.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Serializer.UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }
}
