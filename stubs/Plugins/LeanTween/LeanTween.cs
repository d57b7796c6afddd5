// Stand-in for the LeanTween plug-in (small working replacement: scale and move tweens over scaled time).
using UnityEngine;

public static class LeanTween
{
    private static LTRunner s_Runner;

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return Add(rectTrans, LTDescr.Kind.Scale, to, time); }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Add(gameObject.transform, LTDescr.Kind.Move, to, time); }

    private static LTDescr Add(Transform target, LTDescr.Kind kind, Vector3 to, float time)
    {
        if (s_Runner == null)
        {
            GameObject holder = new GameObject("~LeanTween");
            Object.DontDestroyOnLoad(holder);
            s_Runner = holder.AddComponent<LTRunner>();
        }
        LTDescr tween = new LTDescr(target, kind, to, time);
        s_Runner.Tweens.Add(tween);
        return tween;
    }

    // Easing of t in 0..1; the back curve overshoots outside 0..1 on purpose.
    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutBounce:
                return Bounce(t);
            case LeanTweenType.easeInOutBack:
                const float s = 1.70158f * 1.525f;
                float u = t * 2f;
                if (u < 1f) return 0.5f * u * u * ((s + 1f) * u - s);
                u -= 2f;
                return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
            default:
                return t;
        }
    }

    // Four parabolic arcs touching 1, each bounce lower than the last.
    private static float Bounce(float t)
    {
        const float k = 7.5625f, w = 2.75f;
        if (t < 1f / w) return k * t * t;
        if (t < 2f / w) { t -= 1.5f / w; return k * t * t + 0.75f; }
        if (t < 2.5f / w) { t -= 2.25f / w; return k * t * t + 0.9375f; }
        t -= 2.625f / w;
        return k * t * t + 0.984375f;
    }
}
