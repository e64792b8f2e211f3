/*
 * Runs a callback with its arguments once a delay in pump time has passed. Schedule stores the
 * callback and either fires it at once or subscribes OnUpdate to the update pump. OnUpdate
 * compares the pump's time with the target each frame, and FinalizeAction unsubscribes and invokes
 * the callback.
 */
using System;

namespace Zenmetor.SoundManager.Internals
{
    public class ScheduledAction
    {
        #region Private Global

        private float _targetTime;
        private Action<object[]> _callback;
        private object[] _args;

        #endregion // Private Global

        public ScheduledAction()
        {
        }
        
        public void Schedule(float time, Action<object[]> callback, object[] args)
        {
            _callback = callback;
            _args = args;
            
            // A zero or negative delay runs the callback synchronously inside Schedule without
            // subscribing to the pump.
            if (time > 0f)
            {
                // The target is in realGameTime, which excludes time spent with the application
                // paused, so a pause does not shorten the wait.
                _targetTime = UpdatePump.Instance.realGameTime + time;
                SubscribeToUpdate();
            }
            else
            {
                FinalizeAction();
            }            
        }
        
        private void OnUpdate()
        {
            if (UpdatePump.Instance.realGameTime >= _targetTime)
            {
                FinalizeAction();
            }
        }
        
        private void FinalizeAction()
        {
            Action<object[]> callback = _callback;
            object[] args = _args;
            // Cleared and unsubscribed before the call, so the callback runs at most once per
            // Schedule and a callback that schedules again keeps its new action.
            _callback = null;
            _args = null;
            UnSubscribeFromUpdate();

            if (callback != null)
            {
                callback(args);
            }
        }

        private void SubscribeToUpdate()
        {
            // The pump's handler set ignores duplicates, so scheduling again before the action
            // fires just replaces the callback and target time.
            UpdatePump.Instance.updateEvent.AddHandler(OnUpdate);
        }

        private void UnSubscribeFromUpdate()
        {
            UpdatePump.Instance.updateEvent.RemoveHandler(OnUpdate);
        }
    }
}
