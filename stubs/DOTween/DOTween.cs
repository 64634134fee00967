// Stand-in for DOTween's static entry point and tween settings (DG.Tweening), not the library itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static bool _subscribed;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(null, getter, setter, endValue, duration, Lerp));
        }

        public static Tweener Punch(Func<Vector3> getter, Action<Vector3> setter, Vector3 direction, float duration,
            int vibrato = 10)
        {
            // The punch here is a sine that fades linearly to zero, and there is no elasticity
            // argument; DOTween's Punch takes an elasticity that sets how far the value swings
            // back past its start.
            return Add(new ValueTweener<Vector3>(null, getter, setter, direction, duration,
                (start, punch, t) => start + punch * ((1f - t) * MathF.Sin(t * MathF.PI * vibrato))));
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!_subscribed)
            {
                EngineLoop.OnFrame += Update;
                _subscribed = true;
            }
            _tweens.Add(tween);
            return tween;
        }

        /// <summary>Drops every tween, as a fresh start of play has none.</summary>
        internal static void Reset()
        {
            _tweens.Clear();
        }

        internal static void Kill(object target)
        {
            foreach (Tween tween in _tweens)
            {
                if (tween.Target == target && tween.Parent == null)
                {
                    tween.Kill();
                }
            }
        }

        internal static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        private static void Update(float scaledDelta, float unscaledDelta)
        {
            int count = _tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween tween = _tweens[i];
                if (tween.Active && tween.Parent == null)
                {
                    try
                    {
                        // The unscaled delta is ignored, so no tween here can run on unscaled
                        // time, as DOTween allows through SetUpdate.
                        tween.Update(scaledDelta);
                    }
                    catch (Exception e)
                    {
                        tween.Kill();
                        Debug.LogException(e);
                    }
                }
            }
            _tweens.RemoveAll(tween => !tween.Active || tween.Parent != null);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.Delay = delay;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            tween.Loops = loops;
            tween.LoopType = loopType;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnCompleteCallback = action;
            return tween;
        }

        public static T OnUpdate<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnUpdateCallback = action;
            return tween;
        }

        public static Tweener SetEase(this Tweener tween, Ease ease)
        {
            tween.Ease = ease;
            return tween;
        }

        public static Tweener From(this Tweener tween)
        {
            tween.MakeFrom();
            return tween;
        }
    }
}
