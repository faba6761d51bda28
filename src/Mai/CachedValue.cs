using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mai
{
    /// <summary>
    /// A value that remembers its previous value and reports changes, so per-frame code can act
    /// only on edges.
    /// </summary>
    [Serializable]
    public class CachedValue<T>
    {
        [SerializeField] private T curr;
        [SerializeField] private T prev;
        private bool hasUnhandledChange;

        /// <summary>
        /// Called after each change with (current, previous).
        /// </summary>
        [NonSerialized] public Action<T, T> onChange;

        public CachedValue()
        {
        }

        public CachedValue(T initial)
        {
            curr = initial;
            prev = initial;
        }

        public T Curr => curr;
        public T Prev => prev;
        public T Value => curr;

        /// <summary>
        /// True once after each change; reading it marks the change handled.
        /// </summary>
        public bool HasUnhandledChangeThenHandleIt
        {
            get
            {
                var result = hasUnhandledChange;
                hasUnhandledChange = false;
                return result;
            }
        }

        /// <summary>
        /// Sets the value; only a different value counts as a change.
        /// </summary>
        public void Change(T value)
        {
            TryChange(value);
        }

        /// <summary>
        /// Sets the value and returns whether it differed from the current one.
        /// </summary>
        public bool TryChange(T value)
        {
            if (EqualityComparer<T>.Default.Equals(curr, value))
            {
                return false;
            }

            prev = curr;
            curr = value;
            hasUnhandledChange = true;
            onChange?.Invoke(curr, prev);
            return true;
        }
    }
}
