// Stand-in for RedBlueGames LiteFSM (the game's modified fork): a machine over state ids. It sits
// in the given initial state, else its first state, else default(T), without entering it; Start
// enters a state. ChangeState runs the old state's exit, switches, raises onChange(current,
// previous), then runs the new state's enter; it may be called from inside any callback, and
// changing to the current state does nothing.
using System;
using System.Collections.Generic;

namespace RedBlueGames.LiteFSM
{
    public class StateMachine<T>
    {
        static readonly EqualityComparer<T> comparer = EqualityComparer<T>.Default;

        readonly Dictionary<T, IState<T>> states = new Dictionary<T, IState<T>>();
        readonly Action update;
        readonly Action fixedUpdate;
        readonly Action lateUpdate;
        IState<T> current;

        public StateMachine()
        {
        }

        public StateMachine(T initialState)
        {
            CurrentStateID = initialState;
        }

        public StateMachine(params IState<T>[] states)
        {
            Add(states);
            if (states != null && states.Length > 0 && states[0] != null)
            {
                Switch(states[0].Id);
            }
        }

        public StateMachine(IState<T>[] states, T initialState)
        {
            Add(states);
            Switch(initialState);
        }

        /// <summary>With machine-wide callbacks run after the state's on every Update, FixedUpdate and LateUpdate.</summary>
        public StateMachine(IState<T>[] states, Action update, Action fixedUpdate, Action lateUpdate)
            : this(states)
        {
            this.update = update;
            this.fixedUpdate = fixedUpdate;
            this.lateUpdate = lateUpdate;
        }

        /// <summary>(current, previous)</summary>
        public event Action<T, T> onChange;

        public T CurrentStateID { get; private set; }

        public bool IsNow(T id) => comparer.Equals(CurrentStateID, id);

        /// <summary>Enters the given state (its enter gets the id the machine sat in).</summary>
        public void Start(T id)
        {
            var previous = CurrentStateID;
            Switch(id);
            current?.Enter(previous);
        }

        public void ChangeState(T id)
        {
            if (IsNow(id))
            {
                return;
            }
            var previous = CurrentStateID;
            current?.Exit(id);
            Switch(id);
            onChange?.Invoke(id, previous);
            if (IsNow(id))
            {
                current?.Enter(previous);
            }
        }

        public void Update()
        {
            current?.Update();
            update?.Invoke();
        }

        public void FixedUpdate()
        {
            current?.FixedUpdate();
            fixedUpdate?.Invoke();
        }

        public void LateUpdate()
        {
            lateUpdate?.Invoke();
        }

        void Add(IState<T>[] list)
        {
            if (list == null)
            {
                return;
            }
            foreach (var state in list)
            {
                if (state != null)
                {
                    states[state.Id] = state;
                }
            }
        }

        void Switch(T id)
        {
            CurrentStateID = id;
            states.TryGetValue(id, out current);
        }
    }
}
