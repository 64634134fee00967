// Stand-in for the Unity engine's Instantiate and serialized-field defaults (UnityEngine), not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate copies a hierarchy the way Unity's serializer does: the project's scripts get
    /// their serialized fields (public or [SerializeField]) copied, the engine's own components all
    /// their state. References into the copied hierarchy are pointed at the copies, arrays, lists,
    /// [Serializable] objects and UnityEvents are copied, everything else is shared.
    /// </summary>
    internal static class Cloner
    {
        /// <summary>
        /// Nested [Serializable] objects are filled and copied only to depth 7 here, where Unity's
        /// serializer stops at a depth limit of 10.
        /// </summary>
        private const int MaxDepth = 7;
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Assembly _engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> _copiedFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> _userSerializable = new Dictionary<Type, bool>();

        /// <summary>
        /// Only a GameObject or a Component can be cloned here: any other Object, such as a
        /// ScriptableObject, fails this cast with InvalidCastException, while Unity's Instantiate
        /// copies it.
        /// </summary>
        internal static GameObject SourceOf(Object original) => original as GameObject ?? ((Component)original).gameObject;

        /// <summary>Parent given: local values kept under it; position given: placed there in the world.</summary>
        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = SourceOf(original);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> sources = new List<Component>();
            GameObject root = CloneObject(source, parent, map, sources);
            root.name = source.name + "(Clone)";
            if (parent is null)
            {
                root.Scene = SceneManagement.SceneManager.Target;
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            bool fromPrefab = source.IsPrefab;
            foreach (Component component in sources)
            {
                // For a prefab template, the runtime listeners of its UnityEvents are copied too,
                // and on the clone they become persistent, so RemoveAllListeners there keeps them;
                // Unity copies only persistent listeners.
                CopyFields(component, map[component], map, fromPrefab, 0);
            }
            foreach (Component component in sources)
            {
                if (map[component] is MonoBehaviour behaviour)
                {
                    EngineLoop.Register(behaviour);
                }
            }
            return (T)map[original];
        }

        /// <summary>
        /// Null serialized fields of the project's types get what Unity's deserializer gives:
        /// empty strings, arrays and lists, and new [Serializable] objects and UnityEvents; this
        /// goes on into [Serializable] objects and the elements of arrays and lists.
        /// </summary>
        internal static void FillDefaults(object target, int depth)
        {
            foreach (FieldInfo field in CopiedFields(target.GetType()))
            {
                if (field.DeclaringType.Assembly == _engine)
                {
                    continue;
                }
                Type fieldType = field.FieldType;
                object value = field.GetValue(target);
                if (value == null)
                {
                    value = fieldType == typeof(string) ? ""
                        : fieldType.IsArray ? Array.CreateInstance(fieldType.GetElementType(), 0)
                        : IsNewable(fieldType) && depth < MaxDepth ? Activator.CreateInstance(fieldType, true)
                        : null;
                    field.SetValue(target, value);
                }
                FillValue(value, depth + 1);
            }
        }

        private static void FillValue(object value, int depth)
        {
            if (depth >= MaxDepth || value == null)
            {
                return;
            }
            if (value is IList list)
            {
                foreach (object item in list)
                {
                    FillValue(item, depth + 1);
                }
            }
            else if (!value.GetType().IsValueType && IsUserSerializable(value.GetType()))
            {
                FillDefaults(value, depth);
            }
        }

        private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject go = new GameObject(source.name);
            go.SetActive(source.activeSelf);
            go.layer = source.layer;
            map[source] = go;
            IReadOnlyList<Component> components = source.Components;
            if (components[0].GetType() != typeof(Transform))
            {
                go.AddComponent(components[0].GetType());
            }
            Transform transform = go.transform;
            transform.CopyLocal(source.transform);
            if (!(parent is null))
            {
                transform.AttachClone(parent);
            }
            map[source.transform] = transform;
            sources.Add(source.transform);
            for (int i = 1; i < components.Count; i++)
            {
                Component component = components[i];
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                go.Attach(copy);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy).enabled = behaviour.enabled;
                }
                map[component] = copy;
                sources.Add(component);
            }
            foreach (Transform child in source.transform.Children)
            {
                CloneObject(child.gameObject, transform, map, sources);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, bool allListeners, int depth)
        {
            foreach (FieldInfo field in CopiedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map, allListeners, depth));
            }
        }

        /// <summary>
        /// Below the core classes (Object, Component, Transform, Behaviour, MonoBehaviour): the
        /// serialized fields of the project's types, every field but delegates of the engine's.
        /// </summary>
        private static FieldInfo[] CopiedFields(Type type)
        {
            if (_copiedFields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> found = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Transform) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
                {
                    continue;
                }
                foreach (FieldInfo field in t.GetFields(Fields))
                {
                    if (t.Assembly == _engine ? !typeof(Delegate).IsAssignableFrom(field.FieldType) : IsSerialized(field))
                    {
                        found.Add(field);
                    }
                }
            }
            fields = found.ToArray();
            _copiedFields[type] = fields;
            return fields;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool allListeners, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object reference:
                    return map.TryGetValue(reference, out Object copy) ? copy : reference;
                case UnityEventBase unityEvent:
                    return unityEvent.Clone(map, allListeners);
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map, allListeners, depth), i);
                    }
                    return arrayCopy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    listCopy.Add(CopyValue(item, map, allListeners, depth));
                }
                return listCopy;
            }
            if (!IsUserSerializable(type) || depth >= MaxDepth)
            {
                return value;
            }
            object deep = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, deep, map, allListeners, depth + 1);
            return deep;
        }

        /// <summary>Unity's rule: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.</summary>
        private static bool IsSerialized(FieldInfo field) =>
            !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
            && IsSerializable(field.FieldType, true);

        private static bool IsSerializable(Type type, bool allowCollection)
        {
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                return allowCollection && IsSerializable(type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0], false);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && type.Assembly == _engine) || IsUserSerializable(type)
                || typeof(UnityEventBase).IsAssignableFrom(type);
        }

        /// <summary>A class Unity's serializer creates itself: a list, a UnityEvent or a project's [Serializable] class.</summary>
        private static bool IsNewable(Type type) =>
            !type.IsAbstract && (typeof(UnityEventBase).IsAssignableFrom(type) || (IsUserSerializable(type) && !type.IsValueType)
                || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)));

        /// <summary>A [Serializable] class or struct of the project (not the engine's, not .NET's).</summary>
        private static bool IsUserSerializable(Type type)
        {
            if (!_userSerializable.TryGetValue(type, out bool result))
            {
                result = type.IsDefined(typeof(SerializableAttribute), false) && !type.IsPrimitive && !type.IsEnum && !type.IsInterface
                    && !typeof(Object).IsAssignableFrom(type) && type.Assembly != _engine
                    && !type.Assembly.GetName().Name.StartsWith("System") && type.Assembly != typeof(object).Assembly;
                _userSerializable[type] = result;
            }
            return result;
        }
    }
}
