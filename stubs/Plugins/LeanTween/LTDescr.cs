// Stand-in for LeanTween's tween description (small working replacement; setters chain).
using UnityEngine;

public class LTDescr
{
    /// <summary>
    /// Only scale and move tweens exist in this stub; LeanTween itself also tweens rotation, alpha,
    /// colour and plain values.
    /// </summary>
    internal enum Kind { Scale, Move }

    private readonly Transform m_Target;
    private readonly Kind m_Kind;
    private readonly Vector3 m_To;
    private readonly float m_Time;
    private Vector3 m_From;
    private float m_Delay, m_Passed;
    private bool m_Started;
    private LeanTweenType m_Ease = LeanTweenType.linear;

    internal LTDescr(Transform target, Kind kind, Vector3 to, float time)
    {
        m_Target = target;
        m_Kind = kind;
        m_To = to;
        m_Time = time;
    }

    public LTDescr setEase(LeanTweenType ease) { m_Ease = ease; return this; }

    public LTDescr setDelay(float delay) { m_Delay = delay; return this; }

    // Advances by dt seconds; false once the tween is over or its target is gone.
    internal bool Advance(float dt)
    {
        if (m_Target == null) return false;
        if (m_Delay > 0f)
        {
            m_Delay -= dt;
            if (m_Delay > 0f) return true;
            dt = -m_Delay;
        }
        if (!m_Started)
        {
            m_From = m_Kind == Kind.Scale ? m_Target.localScale : m_Target.position;
            m_Started = true;
        }
        m_Passed += dt;
        float t = m_Time > 0f ? Mathf.Clamp01(m_Passed / m_Time) : 1f;
        float e = t >= 1f ? 1f : LeanTween.Ease(m_Ease, t);
        Vector3 value = m_From + (m_To - m_From) * e;
        if (m_Kind == Kind.Scale) m_Target.localScale = value;
        else m_Target.position = value;
        return t < 1f;
    }
}
