/*
 * Exposes four UnityEvents, wired in the inspector, for an NPC's search, attack, damage and death
 * moments.
 */
using UnityEngine;

public class NPCEvents : MonoBehaviour
{
    [Header("Events")]
    public UnityEngine.Events.UnityEvent OnStartSearching;
    public UnityEngine.Events.UnityEvent OnStartAttacking;
    public UnityEngine.Events.UnityEvent OnRecieveDamage;
    public UnityEngine.Events.UnityEvent OnDead;
}
