/*
 * Steps an IEnumerator once per game-loop update rather than as a Unity coroutine. When the
 * enumerator runs out, it calls a completion callback a single time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia
{
    public class EventState : IGameMainState
    {
        IEnumerator eventEnumerator;
        System.Action onEventFinished;

        bool isFinished;

        public EventState(IEnumerator _eventEnumerator, System.Action _onEventFinished)
        {
            eventEnumerator = _eventEnumerator;
            onEventFinished = _onEventFinished;
        }

        public void OnUpdate(float deltaTime)
        {
            if (isFinished)
            {
                return;
            }

            // Yielded values are ignored, so a yielded WaitForSeconds adds no delay; each yield
            // only waits for the next OnUpdate.
            bool isProgressing = eventEnumerator.MoveNext();
            if (isProgressing == true)
            {
                return;
            }


            // Latched before the callback, so every later OnUpdate returns early and the callback
            // fires once.
            isFinished = true;
            onEventFinished();
        }

    }
}
