/*
 * Fills any instance field, public or private, by name through reflection, as a scene file would,
 * and makes named objects under a parent. Set returns its target, so calls chain.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace GamePlayer
{
    /// <summary>
    /// Sets serialized fields as a scene file would, and makes the objects a scene holds.
    /// </summary>
    public static class Wire
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Set<T>(this T target, string field, object value)
        {
            // Walks up the base types with DeclaredOnly because GetField on a derived type does
            // not find a private field declared in a base class.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Flags | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return target;
                }
            }
            // A wrong name throws at once instead of leaving the field unset.
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static object Get(this object target, string field)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Flags | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static GameObject Object(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null)
            {
                // Passing false keeps the default local values, so a new object starts at the
                // parent's origin.
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
            => Object(name, parent).AddComponent<T>();
    }
}
