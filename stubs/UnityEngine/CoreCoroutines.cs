// Stand-in for the Unity engine's coroutines and yield instructions (UnityEngine), not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>
    /// A stack of enumerators: a yielded IEnumerator (also a CustomYieldInstruction) runs nested
    /// until it ends. A yield resumes at the earliest in the next frame, except WaitForEndOfFrame,
    /// which resumes at the end of the frame it was yielded in; one waiting for another coroutine
    /// resumes as soon as that one ends.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingFor;
        private int _readyFrame;
        private float _wakeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal MonoBehaviour Owner { get; }

        internal bool Done { get; set; }

        internal bool Ready(bool endOfFrame)
        {
            if (Done || endOfFrame != (_waitingFor is WaitForEndOfFrame) || Time.frameCount < _readyFrame)
            {
                return false;
            }
            switch (_waitingFor)
            {
                case WaitForSeconds _:
                    return Time.time >= _wakeTime;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        internal void Step()
        {
            while (_stack.Count > 0 && !Done)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Done = true;
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitingFor = top.Current;
                _readyFrame = Time.frameCount + (_waitingFor is WaitForEndOfFrame && !EngineLoop.InEndOfFrame ? 0 : 1);
                if (_waitingFor is WaitForSeconds wait)
                {
                    _wakeTime = Time.time + wait.Seconds;
                }
                return;
            }
            Done = true;
            EngineLoop.ResumeWaiting(this);
        }

        internal bool WaitsFor(Coroutine other) => ReferenceEquals(_waitingFor, other);
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        internal float Seconds { get; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits while keepWaiting is true, checked once a frame.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }

    /// <summary>A scene load or unload that the engine completes at the start of the next frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
