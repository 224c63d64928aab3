// Stand-in for the Unity engine: coroutines and what they can wait for. Written from what the
// game's scripts yield; the frames that drive them are stepped by EngineHost.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour _owner;
        internal bool _done;
        private readonly Stack<IEnumerator> _routines = new Stack<IEnumerator>();
        private int _resumeFrame;
        private double _resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routines.Push(routine);
        }

        internal void Step()
        {
            if (!_done && EngineHost._frame >= _resumeFrame && Time._time >= _resumeTime)
            {
                Advance();
            }
        }

        // Runs up to the next yield. A yielded IEnumerator runs nested and its caller goes on
        // when it ends; null waits one frame and WaitForSeconds waits scaled game time.
        internal void Advance()
        {
            while (!_done && _routines.Count > 0)
            {
                IEnumerator routine = _routines.Peek();
                if (!routine.MoveNext())
                {
                    _routines.Pop();
                    continue;
                }
                if (routine.Current is IEnumerator nested)
                {
                    _routines.Push(nested);
                    continue;
                }
                _resumeFrame = EngineHost._frame + 1;
                _resumeTime = routine.Current is WaitForSeconds wait ? Time._time + wait._seconds : 0;
                return;
            }
            _done = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    // Waits while keepWaiting is true, read once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }
}
