using System;

/// <summary>
/// A state of a ClassFiniteStateMachine. The optional actions are run by the default
/// Enter, Update and Exit methods; derived states override those methods instead.
/// </summary>
public class State
{
    private readonly Action _enterAction;
    private readonly Action _updateAction;
    private readonly Action _exitAction;

    public State(Action enterAction, Action updateAction, Action exitAction)
    {
        _enterAction = enterAction;
        _updateAction = updateAction;
        _exitAction = exitAction;
    }

    protected virtual void Enter()
    {
        if (_enterAction != null)
        {
            _enterAction();
        }
    }

    protected virtual void Update()
    {
        if (_updateAction != null)
        {
            _updateAction();
        }
    }

    protected virtual void Exit()
    {
        if (_exitAction != null)
        {
            _exitAction();
        }
    }

    // Called by the state machine.
    internal void RunEnter()
    {
        Enter();
    }

    internal void RunUpdate()
    {
        Update();
    }

    internal void RunExit()
    {
        Exit();
    }
}
