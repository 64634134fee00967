// Stand-in for DOTween's tween, tweener and sequence types (DG.Tweening), not the library itself.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Yoyo is absent here, unlike DOTween's LoopType, which also has Yoyo.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Incremental
    }

    public abstract class Tween
    {
        internal object Target;
        internal float Delay;
        internal float Duration;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal TweenCallback OnCompleteCallback;
        internal TweenCallback OnUpdateCallback;
        internal Sequence Parent;
        internal bool Active = true;
        internal bool Started;
        private float _elapsed;
        private int _loopsDone;

        /// <summary>
        /// Takes no complete argument here, unlike DOTween's Kill(bool complete = false), and there
        /// is no kill callback to call.
        /// </summary>
        public void Kill()
        {
            Active = false;
        }

        internal abstract void Startup();

        internal abstract void Goto(float position);

        internal abstract void NextLoop();

        internal virtual bool TargetDestroyed()
        {
            return Target is UnityEngine.Object target && target == null;
        }

        internal void Update(float deltaTime)
        {
            if (TargetDestroyed())
            {
                Kill();
                return;
            }
            _elapsed += deltaTime;
            if (_elapsed < Delay)
            {
                return;
            }
            if (!Started)
            {
                Startup();
            }
            float time = _elapsed - Delay;
            int loop = Duration > 0f ? (int)(time / Duration) : 0;
            bool done = Duration <= 0f || (Loops >= 0 && loop >= Math.Max(Loops, 1));
            if (done)
            {
                loop = Duration > 0f ? Math.Max(Loops, 1) - 1 : 0;
            }
            while (_loopsDone < loop)
            {
                _loopsDone++;
                NextLoop();
            }
            Goto(done ? Duration : time - loop * Duration);
            OnUpdateCallback?.Invoke();
            if (done && Active)
            {
                Active = false;
                OnCompleteCallback?.Invoke();
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Ease Ease = Ease.OutQuad;

        internal abstract void MakeFrom();
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private T _start;
        private T _end;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            Target = target;
            Duration = duration;
            _getter = getter;
            _setter = setter;
            _end = endValue;
            _lerp = lerp;
        }

        internal override void Startup()
        {
            Started = true;
            _start = _getter();
        }

        internal override void MakeFrom()
        {
            Started = true;
            _start = _end;
            _end = _getter();
            _setter(_start);
        }

        internal override void Goto(float position)
        {
            _setter(_lerp(_start, _end, Duration > 0f ? EaseCurves.Evaluate(Ease, position / Duration) : 1f));
        }

        internal override void NextLoop()
        {
            if (LoopType == LoopType.Incremental)
            {
                T next = _lerp(_start, _end, 2f);
                _start = _end;
                _end = next;
            }
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float At, Tween Tween)> _children = new List<(float, Tween)>();

        public Sequence Append(Tween tween)
        {
            return Insert(Duration, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.Parent = this;
            _children.Add((atPosition, tween));
            Duration = Math.Max(Duration, atPosition + tween.Delay + tween.Duration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            Duration += interval;
            return this;
        }

        internal override bool TargetDestroyed()
        {
            return base.TargetDestroyed() || _children.Exists(child => child.Tween.TargetDestroyed());
        }

        internal override void Startup()
        {
            Started = true;
        }

        internal override void Goto(float position)
        {
            foreach ((float at, Tween tween) in _children)
            {
                float local = position - at - tween.Delay;
                if (local < 0f)
                {
                    continue;
                }
                if (!tween.Started)
                {
                    tween.Startup();
                }
                tween.Goto(Math.Min(local, tween.Duration));
            }
        }

        internal override void NextLoop()
        {
            Goto(Duration);
            for (int i = _children.Count - 1; i >= 0; i--)
            {
                _children[i].Tween.Goto(0f);
            }
        }
    }
}
