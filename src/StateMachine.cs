/*
 * Runs a sequence of timed states. The plan list holds the active state at its head, and the
 * history list holds finished states with the most recent first. Every transition calls the
 * state's own Leave or Enter before the subscribed callbacks, and Specify maps each state before
 * it joins the plan. When the plan runs empty, Enter refills it with the mapped default state.
 * Interrupt puts states in front of the current one, which stays in the plan and later resumes
 * with its original start time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public abstract class State
{
    protected State() { }

    public static string GetStateName(Type state)
    {
        // IsSubclassOf excludes the type itself, so passing typeof(State) fails the assertion.
        HdDebug.Assert(state.IsSubclassOf(typeof(State)));
        return Util.ToStringShort(state.Name);
    }

    public float duration { get; set; }
    public float time { get; protected set; }
    public float timeLeft { get { return duration - time; } }
    public float startTime { get; private set; }
    public float endTime { get; private set; }
    /// <summary>
    /// A zero duration reports 1 at once; otherwise, for example, time 1.5 of duration 3 gives 0.5,
    /// and the value is not clamped above 1.
    /// </summary>
    public float progress { get { return duration == 0 ? 1 : time / duration; } }
    public bool interrupted { get; set; }

    public virtual void Enter()
    {
        // A resumed interrupted state keeps its original start time instead of restarting it;
        // once resumed it counts as running again.
        if (!interrupted)
        {
            startTime = UnityEngine.Time.time;
        }
        interrupted = false;
    }

    public virtual void Update()
    {
        // Enter never resets time, so re-entering the same instance keeps counting from where it
        // stopped.
        time += UnityEngine.Time.deltaTime;
    }

    public virtual void Leave()
    {
        // An interrupted state gets no end time because it will resume.
        if (!interrupted)
        {
            endTime = UnityEngine.Time.time;
        }
    }

    public State SetDuration(float duration)
    {
        this.duration = duration;
        return this;
    }

    public bool IgnoreUpdate { get; set; }
}

public class StateMachine<TState>
    where TState : State
{
    public Func<TState, TState> Specify = (state) => state;
    /// <summary>
    /// Starting from no-op delegates lets these be invoked without a null check when nothing
    /// subscribes.
    /// </summary>
    private Action<TState> _OnEnter = (a) => { };
    private Action<TState> _OnUpdate = (a) => { };
    private Action<TState> _OnLeave = (a) => { };

    public StateMachine(TState defaultState,
                        Action<TState> OnEnter, Action<TState> OnUpdate, Action<TState> OnLeave,
                        Func<TState, TState> Specify, params TState[] firstStates)
    {
        this.defaultState = defaultState;
        // A null mapping keeps the identity default.
        this.Specify = Specify ?? this.Specify;

        _OnEnter += OnEnter;
        _OnUpdate += OnUpdate;
        _OnLeave += OnLeave;

        plan = new LinkedList<TState>();
        history = new LinkedList<TState>();

        // The first states are queued before Enter so the first one becomes current; with none,
        // the default state is entered.
        Plan(firstStates);
        Enter();
    }

    public event Action<TState> OnEnter
    {
        add { _OnEnter += value; }
        remove { _OnEnter -= value; }
    }
    public event Action<TState> OnUpdate
    {
        add { _OnUpdate += value; }
        remove { _OnUpdate -= value; }
    }
    public event Action<TState> OnLeave
    {
        add { _OnLeave += value; }
        remove { _OnLeave -= value; }
    }


    protected LinkedList<TState> plan { get; private set; }
    /// <summary>
    /// Once the plan is empty, for example after Clear, First is null and reading current throws.
    /// </summary>
    public TState current { get { return plan.First.Value; } }
    protected LinkedList<TState> history { get; private set; }
    public TState previous { get { return history.First == null ? null : history.First.Value; } }
    protected TState defaultState { get; private set; }

    public void Update()
    {
        current.Update();
        _OnUpdate(current);
    }

    private void Enter()
    {
        if (plan.First == null)
        {
            // The default state goes through Specify again each time it is re-added.
            plan.AddFirst(Specify(defaultState));
        }

        current.Enter();
        _OnEnter(current);
    }

    private void Leave()
    {
        current.Leave();
        _OnLeave(current);
    }

    /// <summary>
    /// Discards all current states and Changes to new states in plan.
    /// </summary>
    public void Change(params TState[] states)
    {
        Change(0, states);
    }

    /// <summary>
    /// Keeps the current state plan up to the first N and discard the rest.
    /// </summary>
    public void Change(int keepPlanAmount, params TState[] states)
    {
        // With zero, the current state is left and archived, and the new states are entered. With
        // N above zero, the first N entries, including current, are kept and the new states are
        // appended without Leave or Enter. For example, plan [A,B,C] with Change(2, D) gives
        // [A,B,D], and A keeps running.
        if (keepPlanAmount == 0)
        {
            Leave();

            history.AddFirst(current);
            plan.Clear();
            Plan(states);

            Enter();
        }
        else
        {
            plan = new LinkedList<TState>(plan.Take(keepPlanAmount));
            Plan(states);
        }
    }

    /// <summary>
    /// Restores the current state after finishing the interrupted state and fallback to the default state if finishes all planned states.
    /// </summary>
    public void Interrupt(params TState[] states)
    {
        // Setting the flag before Leave leaves endTime unset and makes the later Enter keep
        // startTime.
        current.interrupted = true;
        Leave();

        // Adding in reverse keeps the given order ahead of current: Interrupt(X,Y) on [A,B] gives
        // [X,Y,A,B].
        foreach (var state in states.Reverse())
        {
            plan.AddFirst(Specify(state));
        }

        Enter();
    }

    public void Done()
    {
        Leave();

        history.AddFirst(current);
        // If this empties the plan, Enter falls back to the default state.
        plan.RemoveFirst();
        Enter();
    }

    public void Plan(params TState[] states)
    {
        foreach (var state in states)
        {
            plan.AddLast(Specify(state));
        }
    }

    public void Clear()
    {
        // No Leave or callbacks run, and current is unreadable until states are planned again.
        plan.Clear();
    }

    public IEnumerable<TState> xplan { get { return plan; } }
    public IEnumerable<TState> xhistory { get { return history; } }

    public string planStr
    {
        get
        {
            return string.Join(", ", plan.Select(s => Util.ToStringShort(s)).ToArray());
        }
    }

    public string historyStr
    {
        get
        {
            return string.Join(", ", history.Select(s => Util.ToStringShort(s)).ToArray());
        }
    }
}
