// Stand-in for DOTween's shortcut extensions on Unity components (DG.Tweening), not the library itself.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd, which is missing here.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// This returns nothing and takes no complete flag, whereas DOTween's DOKill can complete
        /// tweens before killing them and returns how many it killed.
        /// </summary>
        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }

        /// <summary>
        /// DOTween's move shortcuts take an optional snapping flag, but none of the move shortcuts
        /// here has one.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTween(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localPosition.x, x =>
            {
                Vector3 position = target.localPosition;
                position.x = x;
                target.localPosition = position;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localPosition.y, y =>
            {
                Vector3 position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localScale.x, x =>
            {
                Vector3 scale = target.localScale;
                scale.x = x;
                target.localScale = scale;
            }, endValue, duration);
        }

        /// <summary>
        /// The mode must be given here; in DOTween it defaults to Fast.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.Add(new ValueTweener<Quaternion>(target, () => target.localRotation,
                q => target.localRotation = q, endValue, duration, Slerp));
        }

        /// <summary>
        /// Every argument is required here, whereas DOTween gives default values to all but the
        /// duration.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut)
        {
            int steps = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[steps + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < steps; i++)
            {
                float length = fadeOut ? strength * (steps - i) / steps : strength;
                float radians = angle * MathF.PI / 180f;
                offsets[i] = new Vector3(MathF.Cos(radians), MathF.Sin(radians), 0f) * length;
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
            }
            return VectorTween(target, () => target.localPosition, v => target.localPosition = v, Vector3.zero,
                duration,
                (start, unused, t) =>
                {
                    float step = Math.Clamp(t, 0f, 1f) * steps;
                    int index = Math.Min((int)step, steps - 1);
                    Vector3 v = start + offsets[index] + (offsets[index + 1] - offsets[index]) * (step - index);
                    return snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
                });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 position = target.anchoredPosition;
                position.x = x;
                target.anchoredPosition = position;
            }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 position = target.anchoredPosition;
                position.y = y;
                target.anchoredPosition = position;
            }, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Add(new ValueTweener<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = v,
                endValue, duration, (from, to, t) => from + (to - from) * t));
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue,
                duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue,
                duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return FloatTween(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return FloatTween(target, () => target.volume, v => target.volume = v, endValue, duration);
        }

        internal static Tweener FloatTween(object target, Func<float> getter, Action<float> setter, float endValue,
            float duration)
        {
            return DOTween.Add(new ValueTweener<float>(target, getter, setter, endValue, duration, DOTween.Lerp));
        }

        internal static Tweener ColorTween(object target, Func<Color> getter, Action<Color> setter, Color endValue,
            float duration)
        {
            return DOTween.Add(new ValueTweener<Color>(target, getter, setter, endValue, duration,
                (from, to, t) => new Color(DOTween.Lerp(from.r, to.r, t), DOTween.Lerp(from.g, to.g, t),
                    DOTween.Lerp(from.b, to.b, t), DOTween.Lerp(from.a, to.a, t))));
        }

        private static Color WithAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        private static Tweener VectorTween(object target, Func<Vector3> getter, Action<Vector3> setter,
            Vector3 endValue, float duration, Func<Vector3, Vector3, float, Vector3> lerp = null)
        {
            return DOTween.Add(new ValueTweener<Vector3>(target, getter, setter, endValue, duration,
                lerp ?? ((from, to, t) => from + (to - from) * t)));
        }

        private static Tweener Rotate(Transform target, Func<Quaternion> getter, Action<Quaternion> setter,
            Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.Fast)
            {
                return DOTween.Add(new ValueTweener<Quaternion>(target, getter, setter, Quaternion.Euler(endValue),
                    duration, Slerp));
            }
            if (mode == RotateMode.FastBeyond360)
            {
                return VectorTween(target, () => getter().eulerAngles, v => setter(Quaternion.Euler(v)), endValue,
                    duration);
            }
            Quaternion origin = Quaternion.identity;
            return VectorTween(target, () =>
            {
                origin = getter();
                return Vector3.zero;
            }, v => setter(origin * Quaternion.Euler(v)), endValue, duration);
        }

        private static Quaternion Slerp(Quaternion from, Quaternion to, float t)
        {
            float dot = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w;
            if (dot < 0f)
            {
                to = new Quaternion(-to.x, -to.y, -to.z, -to.w);
                dot = -dot;
            }
            float a = 1f - t;
            float b = t;
            if (dot < 0.9995f)
            {
                float angle = MathF.Acos(dot);
                float sin = MathF.Sin(angle);
                a = MathF.Sin(a * angle) / sin;
                b = MathF.Sin(b * angle) / sin;
            }
            Quaternion q = new Quaternion(a * from.x + b * to.x, a * from.y + b * to.y, a * from.z + b * to.z,
                a * from.w + b * to.w);
            float length = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }
    }
}
