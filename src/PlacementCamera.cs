/*
 * Holds a reference to a CanvasGroup; it has no behaviour of its own.
 */
using UnityEngine;

public class PlacementCamera : MonoBehaviour
{
    public CanvasGroup Group;
}
