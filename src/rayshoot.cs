/*
 * Draws a line from StartPoint to AimPoint by setting the first two positions of this object's
 * LineRenderer.
 */
using UnityEngine;

public class rayshoot : MonoBehaviour
{
    public Vector3 AimPoint;
    public Vector3 StartPoint;

    public void DrawRay()
    {
        LineRenderer line = GetComponent<LineRenderer>();
        line.SetPosition(0, StartPoint);
        line.SetPosition(1, AimPoint);
    }
}
