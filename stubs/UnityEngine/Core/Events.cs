// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() => listeners.Clear();

        protected void Add(Delegate d) => listeners.Add(d);

        protected void Remove(Delegate d) => listeners.Remove(d);

        protected Delegate[] Snapshot() => listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void RemoveListener(UnityAction call) => Remove(call);

        /// <summary>
        /// Only listeners added at run time are called, since this stub keeps no persistent
        /// listeners set up in the Inspector; Unity's UnityEvent invokes those as well.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction d in Snapshot())
            {
                d();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> d in Snapshot())
            {
                d(arg0);
            }
        }
    }

}
