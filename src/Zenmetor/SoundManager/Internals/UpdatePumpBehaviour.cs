/*
 * Drives per-frame and level-loaded callbacks for the sound manager's internals and supplies a
 * clock that leaves out time spent paused. Each event keeps a set of handlers plus pending add and
 * remove sets, so subscribers can join or leave while handlers are running. Unity's Update and
 * OnLevelWasLoaded messages fire the two events, and OnApplicationPause accumulates paused time
 * that realGameTime subtracts from Time.realtimeSinceStartup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Zenmetor.SoundManager.Internals
{
    public class UpdatePumpBehaviour : MonoBehaviour, IUpdatePump
    {
        #region Private Global

        private float _timeDifference = 0f;
        private float _pauseStartedTime = 0f;
        private EventImplementation _updateEvent = new EventImplementation();
        private EventImplementation _levelLoadedEvent = new EventImplementation();

        #endregion // Private Global

        #region IUpdatePump implementation
        
        public IEvent updateEvent
        {
            get { return _updateEvent; }
        }

        public IEvent levelLoadedEvent
        {
            get { return _levelLoadedEvent; }
        }

        public float realGameTime
        {
            // Example: paused at 100 s and resumed at 130 s adds 30 to _timeDifference, so at 140
            // s realGameTime reads 110.
            get { return Time.realtimeSinceStartup - _timeDifference; }
        }
        

        #endregion // IUpdatePump implementation

        #region Private Class

        private class EventImplementation : IEvent
        {
            #region Public Parameters

            // Set of delegates. Using a HashSet instead of a list to avoid calling the methods multiple times accidentally
            private HashSet<Action> _handlers = new HashSet<Action>();    

            #endregion // Public Parameters

            #region Private Parameters

            // Allows us to add subscribers while we iterate. New subscribers will be subscribed the next frame
            private HashSet<Action> _toAdd = new HashSet<Action>();
            private HashSet<Action> _toRemove = new HashSet<Action>();
 
            #endregion // Private Parameters

            #region Public Methods

            /// <summary>
            /// Add and Remove each cancel the other's pending entry, so the last call for a handler
            /// before the next CallHandlers decides whether it stays.
            /// </summary>
            public void AddHandler(Action handler) 
            {
                _toAdd.Add(handler);
                _toRemove.Remove(handler);
            }
            
            public void RemoveHandler(Action handler) 
            {
                _toRemove.Add(handler);
                _toAdd.Remove(handler);
            }
            
            /// <summary>
            /// Pending adds are applied before pending removes, then each current handler runs. A
            /// handler that subscribes or unsubscribes while running only changes the pending sets,
            /// so the loop is not disturbed and the change applies on the next call. HashSet gives
            /// no order, so handlers run in no fixed order.
            /// </summary>
            public void CallHandlers()
            {
                foreach (Action handler in _toAdd)
                {
                    _handlers.Add(handler);
                }
                _toAdd.Clear();

                foreach (Action handler in _toRemove)
                {
                    _handlers.Remove(handler);
                }
                _toRemove.Clear();
                
                foreach (Action handler in _handlers)
                {
                    handler();
                }
            }
            
            #endregion // Public Methods            
        }
    
        #endregion // Private Class

        #region Public Methods
        
        public void Update()
        {
            _updateEvent.CallHandlers();
        }
        
        public void OnLevelWasLoaded(int level)
        {
            _levelLoadedEvent.CallHandlers();
        }

        /// <summary>
        /// Expects pause and resume to alternate: a resume without a preceding pause would subtract
        /// the last stored start time again.
        /// </summary>
        public void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                _pauseStartedTime = Time.realtimeSinceStartup;
            }
            else
            {
                _timeDifference += Time.realtimeSinceStartup - _pauseStartedTime;
            }
        }        
        #endregion // Public Methods
    }
}
