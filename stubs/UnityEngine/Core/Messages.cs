// Stand-in for the Unity engine: messages (Awake, Update, OnTriggerEnter...) found by name on a
// script's class or its bases and called by reflection, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m))
            {
                return m;
            }
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var method in t.GetMethods(Flags))
                {
                    if (method.Name == name && method.GetParameters().Length <= 1 && !method.IsGenericMethodDefinition)
                    {
                        m = method;
                        break;
                    }
                }
                if (m != null)
                {
                    break;
                }
            }
            cache[(type, name)] = m;
            return m;
        }


        /// <summary>Calls the message and starts a returned IEnumerator as a coroutine.</summary>
        public static bool Call(object target, string name, object arg = null, bool passArg = false)
        {
            var m = Find(target.GetType(), name);
            if (m == null)
            {
                return false;
            }
            object result;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
            {
                Coroutines.Start(mb, routine);
            }
            return true;
        }

    }
}
