// Stand-in for Unity's coroutines and yield instructions (Unity engine): Coroutine, WaitForSeconds,
// WaitForEndOfFrame, WaitUntil, CustomYieldInstruction and AsyncOperation. A nested IEnumerator runs
// as a sub-coroutine; yield null resumes next frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitFor;
        private float _resumeAt;
        private int _yieldFrame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            _stack.Push(routine);
        }

        internal void stop()
        {
            finished = true;
            owner._coroutines.Remove(this);
            PlayerLoop.coroutineStopped(this);
        }

        internal bool ready(bool endOfFrame)
        {
            object w = _waitFor;
            if (w is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            if (w == null)
                return Time.frameCount > _yieldFrame;
            if (w is WaitForSeconds)
                return Time.time >= _resumeAt && Time.frameCount > _yieldFrame;
            if (w is CustomYieldInstruction cyi)
                return !cyi.keepWaiting;
            if (w is AsyncOperation op)
                return op.isDone;
            if (w is Coroutine co)
                return co.finished;
            return Time.frameCount > _yieldFrame;
        }

        /// <summary>Runs the routine until its next wait.</summary>
        internal void advance()
        {
            while (!finished)
            {
                if (owner._destroyed)
                {
                    stop();
                    return;
                }
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    stop();
                    return;
                }
                if (finished)
                    return;
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitFor = current;
                _yieldFrame = Time.frameCount;
                if (current is WaitForSeconds wfs)
                    _resumeAt = Time.time + wfs.seconds;
                if (current is CustomYieldInstruction c && !c.keepWaiting)
                    continue;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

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

        public virtual void Reset()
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

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    /// <summary>An operation that finishes later; stand-ins set it done.</summary>
    public partial class AsyncOperation : YieldInstruction
    {
        private bool _isDone;

        public bool isDone
        {
            get { return _isDone; }
        }

        public float progress { get; protected internal set; }

        /// <summary>Marks the operation done.</summary>
        protected internal void setDone()
        {
            if (_isDone)
                return;
            _isDone = true;
            progress = 1f;
        }
    }
}
