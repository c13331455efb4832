/*
 * Generic state machine contract over convertible state values, with a callback registered for
 * each state and a reset.
 */
using System;

namespace StateMachine
{
    public delegate void StateCallback();

    public interface IStateMachine<T>
        where T : IConvertible
    {
        void InitCallbackForState(T state, StateCallback callback);

        T CurState { get; set; }

        void SetState(T state);

        void Reset();
    }
}
