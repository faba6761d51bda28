// Stand-in for the Unity engine's Instantiate: a deep copy of a hierarchy with its components and
// serialized fields; references to objects inside the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject result = null;
            EngineHost.Build(() =>
            {
                result = CopyHierarchy(sourceGo, null, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component src && !(src is Transform))
                    {
                        CopyFields(src, pair.Value, map, 0);
                    }
                }
                result.name = sourceGo.name + "(Clone)";
                var t = result.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent != null && worldSpace)
                {
                    t.position = sourceGo.transform.position;
                    t.rotation = sourceGo.transform.rotation;
                }
            });
            return original is GameObject ? result : map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(src.name, src.transform.GetType());
            copy.SetActive(src.activeSelf);
            copy.layer = src.layer;
            copy.tag = src.tag;
            map[src] = copy;
            map[src.transform] = copy.transform;
            var t = copy.transform;
            if (parent != null)
            {
                t.SetParent(parent, false);
            }
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            CopyFields(src.transform, t, map, 0);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var cc = copy.AddComponentInternal(c.GetType());
                map[c] = cc;
            }
            foreach (var child in src.transform.children)
            {
                CopyHierarchy(child.gameObject, t, map);
            }
            return copy;
        }

        /// <summary>Gives null serialized fields of a script the values Unity's serializer gives them:
        /// "" for strings, empty arrays and lists, new serializable class values.</summary>
        public static void InitSerialized(object target, int depth = 0)
        {
            for (var t = target.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
            {
                foreach (var f in t.GetFields(Flags))
                {
                    if (!Serialized(f) || f.GetValue(target) != null || f.IsDefined(typeof(SerializeReference)))
                    {
                        continue;
                    }
                    var type = f.FieldType;
                    object value = null;
                    if (type == typeof(string))
                    {
                        value = "";
                    }
                    else if (type.IsArray)
                    {
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    }
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        value = Activator.CreateInstance(type);
                    }
                    else if (type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && depth < 7
                        && (type.IsDefined(typeof(SerializableAttribute)) || type.Assembly == engine)
                        && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(type);
                        InitSerialized(value, depth + 1);
                    }
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static bool IsCoreType(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ScriptableObject);

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            if (f.DeclaringType.Assembly == engine)
            {
                return true;
            }
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null || f.GetCustomAttribute<SerializeReference>() != null;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsCoreType(t))
                {
                    if (t == typeof(Behaviour))
                    {
                        ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
                    }
                    continue;
                }
                foreach (var f in t.GetFields(Flags))
                {
                    if (Serialized(f))
                    {
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, depth + 1));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null value stays null in the copy; Unity's serializer gives a null field of a
                // plain [Serializable] class type a new instance instead, unless the field is
                // marked SerializeReference.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Delegate _:
                    return null;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > 10)
            {
                return value;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            // Dictionaries are copied entry by entry here, though Unity's serializer does not
            // serialize dictionaries, so a Unity clone would not carry their contents over.
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict)
                {
                    copy[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == engine || !type.IsDefined(typeof(SerializableAttribute)))
                {
                    return value;
                }
                object copyStruct = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copyStruct, map, depth);
                return copyStruct;
            }
            // A value of a class without [Serializable] is shared by original and copy here; Unity
            // does not serialize such a class, so its clone would not hold this same instance.
            if (!type.IsDefined(typeof(SerializableAttribute)) && type.Assembly != engine)
            {
                return value;
            }
            // The copy takes the value's runtime type; Unity serializes a plain field by its
            // declared type, so a derived instance would come back as the base type unless the
            // field is marked SerializeReference.
            var instance = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, instance, map, depth);
            return instance;
        }
    }
}
