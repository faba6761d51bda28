/*
 * Looks up a component of type T once and keeps returning the stored result.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace Mai
{
    public class ComponentCache<T>
    {
        private T cache;
        private bool cached;

        public T Get(MonoBehaviour monoBehaviour)
        {
            // Lookup repeats until it succeeds; afterwards the argument is ignored and no new
            // lookup happens.
            if (!cached && monoBehaviour.TryGetComponent(out cache))
                cached = true;
            return cache;
        }
    }
}
