using System;
using UnityEngine;

/// <summary>
/// The easing curves of BTool's tweens, and Transform shortcuts to BTool.
/// </summary>
public static class BTween
{
    public enum EaseType
    {
        Linear,
        ExpoEaseIn,
        ExpoEaseOut,
        ExpoEaseInOut,
        ElasticEaseOut,
        BackEaseOut
    }

    /// <summary>
    /// Maps the elapsed fraction t (0..1) to the fraction of the way covered. Elastic and back
    /// overshoot past 1 before settling.
    /// </summary>
    public static float Ease(EaseType easeType, float t)
    {
        switch (easeType)
        {
            case EaseType.ExpoEaseIn:
                return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
            case EaseType.ExpoEaseOut:
                return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
            case EaseType.ExpoEaseInOut:
                if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : 1 - (float)Math.Pow(2, 10 - 20 * t) / 2;
            case EaseType.ElasticEaseOut:
                if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3)) + 1;
            case EaseType.BackEaseOut:
                t -= 1;
                return t * t * (2.70158f * t + 1.70158f) + 1;
            default:
                return t;
        }
    }

    public static void Scale(this Transform target, Vector3 to, float time, EaseType easeType = EaseType.Linear)
    {
        BTool.Scale(target, to, time, easeType);
    }

    public static void Alpha(this Transform target, float alpha, float time = 0, Action onEnd = null)
    {
        BTool.Alpha(target, alpha, time, onEnd);
    }
}
