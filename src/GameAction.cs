/*
 * Base class for a game action whose state starts as Created and moves to Started on Start.
 * Terminate, or a subclass calling Finish, runs Release, sets the end state, then raises the
 * matching event.
 */
using System;

public abstract class GameAction
{
	private ActionState _state;

	public ActionState actionState
	{
		get
		{
			return _state;
		}
		protected set
		{
			_state = value;
		}
	}

	public event Action<GameAction> OnFinish;

	public event Action<GameAction> OnTerminate;

	protected GameAction()
	{
		_state = ActionState.Created;
	}

	public virtual void Start()
	{
		// The check compares enum order, so a second Start throws on any state not below Started.
		if (_state >= ActionState.Started)
		{
			throw new Exception($"Action '{GetType().Name}' has been yet started.");
		}
		_state = ActionState.Started;
	}

	public virtual void Pause()
	{
	}

	public virtual void Resume()
	{
	}

	public virtual void Terminate()
	{
		// Release runs before the state changes and before the event is raised, so handlers run
		// after cleanup.
		Release();
		_state = ActionState.Terminated;
		if (OnTerminate != null)
		{
			OnTerminate(this);
		}
	}

	protected void Finish(GameAction action)
	{
		Release();
		_state = ActionState.Finished;
		if (OnFinish != null)
		{
			OnFinish(this);
		}
	}

	protected void Finish()
	{
		Finish(null);
	}

	protected virtual void Release()
	{
	}
}
