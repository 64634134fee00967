// Stand-in for DOTween's ease types and curves (DG.Tweening), not the library itself.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        OutQuint,
        OutCirc,
        InBack,
        OutBack,
        InOutBack,
        OutBounce
    }

    internal static class EaseCurves
    {
        private const float Back = 1.70158f;
        private const float InOutBackOvershoot = Back * 1.525f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutSine:
                    return MathF.Sin(t * MathF.PI / 2f);
                case Ease.InOutSine:
                    return (1f - MathF.Cos(t * MathF.PI)) / 2f;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.OutQuint:
                    return 1f - MathF.Pow(1f - t, 5f);
                case Ease.OutCirc:
                    return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InBack:
                    return t * t * ((Back + 1f) * t - Back);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Back + 1f) * t + Back) + 1f;
                case Ease.InOutBack:
                    float s = InOutBackOvershoot;
                    return t < 0.5f
                        ? 2f * t * t * ((s + 1f) * 2f * t - s)
                        : 1f + 2f * (t - 1f) * (t - 1f) * ((s + 1f) * 2f * (t - 1f) + s);
                case Ease.OutBounce:
                    return OutBounce(t);
                // Linear ends up here. The enum holds only part of DOTween's eases and lacks, for
                // example, InCubic and the Elastic types.
                default:
                    return t;
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
