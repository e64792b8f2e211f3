/*
 * Attaches short-lived behaviour to a GameObject through callbacks supplied by Charge. These are
 * an init callback, a per-frame updater, a timeout and an untyped parameter. Start runs init, so
 * Charge must come before the component's first frame. Update calls the updater, then, once the
 * optional timer stops running, fires the timeout and destroys the component. Destruction raises
 * onDestroy. A level load also destroys the component.
 */
using UnityEngine;

//----------------------------------------------------------------------------------------------------
public class MiniScript : MonoBehaviour
{
    CountdownTimer _timer;
    public CountdownTimer Timer { get { return _timer; } }

    /// <summary>
    /// Casts the stored parameter directly, so asking for a different type throws
    /// InvalidCastException.
    /// </summary>
    public T Param<T>() { return (T)_param; }
    object _param;

    Action  _init;
    Action  _updater;
    Action  _timeout;
    public delegate void Action(MiniScript script);
    public event Action onDestroy;
    
    //----------------------------------------------------------------------------------------------------
    public void Charge(float time, object param_, Action init_, Action updater_, Action timeout_)
    {
        // A zero time creates no timer, so the script never times out and lives until a level load
        // or another destroy. Timer then stays null, or keeps any timer from an earlier Charge.
        if(time != 0)
        {
            _timer = CreateTimer(time);
        }
        _param      = param_;
        _init       = init_;
        _updater    = updater_;
        _timeout    = timeout_;
    }

    protected virtual CountdownTimer CreateTimer(float time) { return new CountdownTimer(time); }

    //----------------------------------------------------------------------------------------------------
    void Start()
    {
        if(_init != null)
        {
            _init(this);
        }
    }

    //----------------------------------------------------------------------------------------------------
    void Update()
    {
        if(_updater != null)
        {
            _updater(this);
        }

        // The updater has already run this frame, so it sees the final frame before timeout.
        if( _timer != null && 
            _timer.IsRunning() == false)
        {
            if(_timeout != null)
            {
                _timeout(this);
            }
            Destroy(this);
        }
    }

    //----------------------------------------------------------------------------------------------------
    void OnLevelWasLoaded(int level)
    {
        Destroy(this);
    }
    
    //----------------------------------------------------------------------------------------------------
    void OnDestroy()
    {
        if(onDestroy != null)
        {
            onDestroy(this);
        }
    }
} 
