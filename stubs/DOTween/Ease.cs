// Stand-in for DOTween (DG.Tweening): the eases the app uses and their curves.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        InQuad,
        OutQuad,
        OutExpo,
        OutBack
    }

    internal static class Easing
    {
        /// <summary>Maps progress 0..1 to eased progress; 0 and 1 map to themselves exactly.</summary>
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0)
            {
                return 0;
            }
            if (t >= 1)
            {
                return 1;
            }
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2 - t);
                case Ease.OutExpo:
                    return 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    var u = t - 1;
                    return u * u * ((s + 1) * u + s) + 1;
                default:
                    return t;
            }
        }
    }
}
