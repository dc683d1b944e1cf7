// Stand-in (working replacement) for DOTween: the easing curves, holding only the eases the game's scripts use.
using System;

namespace DG.Tweening
{
    static class EaseCurve
    {
        const float Overshoot = 1.70158f;

        /// <summary>Maps linear progress t (0..1) to eased progress; Back eases overshoot past 0..1.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                case Ease.Flash: // a flash curve with its default settings: plain linear progress
                    return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.OutQuint: { float u = 1f - t; return 1f - u * u * u * u * u; }
                case Ease.OutCirc: { float u = t - 1f; return (float)Math.Sqrt(Math.Max(0f, 1f - u * u)); }
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return 1f + (Overshoot + 1f) * u * u * u + Overshoot * u * u;
                    }
                case Ease.InOutBack:
                    {
                        float c = Overshoot * 1.525f;
                        float u = 2f * t;
                        if (t < 0.5f) return u * u * ((c + 1f) * u - c) / 2f;
                        u -= 2f;
                        return (u * u * ((c + 1f) * u + c) + 2f) / 2f;
                    }
                case Ease.OutQuad:
                case Ease.Unset:
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
