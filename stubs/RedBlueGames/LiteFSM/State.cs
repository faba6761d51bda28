// Stand-in for RedBlueGames LiteFSM (the game's modified fork): a state with its id and its enter
// (gets the previous id), exit (gets the next id), update and fixed-update callbacks, and an
// optional entering update that must return true before the regular update runs.
using System;

namespace RedBlueGames.LiteFSM
{
    public interface IState<T>
    {
        T Id { get; }

        void Enter(T previous);

        void Exit(T next);

        void Update();

        void FixedUpdate();
    }

    public class State<T> : IState<T>
    {
        readonly Action<T> enter;
        readonly Action<T> exit;
        readonly Action update;
        readonly Action fixedUpdate;
        readonly Func<bool> enteringUpdate;
        bool entering;

        public State(T id, Action update)
            : this(id, null, null, update)
        {
        }

        public State(T id, Action<T> enter = null, Action<T> exit = null, Action update = null,
            Action fixedUpdate = null, Func<bool> enteringUpdate = null)
        {
            Id = id;
            this.enter = enter;
            this.exit = exit;
            this.update = update;
            this.fixedUpdate = fixedUpdate;
            this.enteringUpdate = enteringUpdate;
        }

        public T Id { get; }

        public void Enter(T previous)
        {
            entering = enteringUpdate != null;
            enter?.Invoke(previous);
        }

        public void Exit(T next)
        {
            entering = false;
            exit?.Invoke(next);
        }

        public void Update()
        {
            if (entering)
            {
                entering = !enteringUpdate();
                return;
            }
            update?.Invoke();
        }

        public void FixedUpdate()
        {
            if (!entering)
            {
                fixedUpdate?.Invoke();
            }
        }
    }
}
