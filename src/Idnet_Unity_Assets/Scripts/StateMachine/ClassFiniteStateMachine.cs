using System;
using System.Collections.Generic;

/// <summary>
/// A finite state machine with one instance of each state class; states are set by their type.
/// </summary>
public class ClassFiniteStateMachine<T> where T : State
{
    private readonly Dictionary<Type, T> _states = new Dictionary<Type, T>();

    public T ActiveState { get; private set; }

    public Type ActiveType
    {
        get { return ActiveState == null ? null : ActiveState.GetType(); }
    }

    public void AddState(T state)
    {
        _states[state.GetType()] = state;
    }

    /// <summary>
    /// Exits the active state, makes the state of type S active, then enters it.
    /// </summary>
    public S SetState<S>() where S : T
    {
        T state;
        if (!_states.TryGetValue(typeof(S), out state))
        {
            throw new InvalidOperationException("State " + typeof(S).Name + " was not added.");
        }

        if (ActiveState != null)
        {
            ActiveState.RunExit();
        }

        ActiveState = state;
        state.RunEnter();

        return (S)state;
    }

    public void UpdateActiveState()
    {
        if (ActiveState != null)
        {
            ActiveState.RunUpdate();
        }
    }
}
