// Stand-in for LeanTween's hidden driver object (small working replacement: advances every tween each frame).
using System.Collections.Generic;
using UnityEngine;

public class LTRunner : MonoBehaviour
{
    internal readonly List<LTDescr> Tweens = new List<LTDescr>();

    private void Update()
    {
        float dt = Time.deltaTime;
        for (int i = 0; i < Tweens.Count; i++)
        {
            if (!Tweens[i].Advance(dt)) Tweens.RemoveAt(i--);
        }
    }
}
