/*
 * Asset holding both team tint colours; the last one enabled becomes Instance.
 */
using UnityEngine;

public class WritingScriptableObject : ScriptableObject
{
    public static WritingScriptableObject Instance;
    public Color TeamA;
    public Color TeamB;

    void OnEnable()
    {
        Instance = this;
    }
}
