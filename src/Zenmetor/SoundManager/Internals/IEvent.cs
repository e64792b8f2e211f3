/*
 * A notification that handlers with no arguments can join and leave.
 */
using System;

namespace Zenmetor.SoundManager.Internals
{
    public interface IEvent
    {
        void AddHandler(Action handler);

        void RemoveHandler(Action handler);
    }
}
