/*
 * Holds per-NPC configuration that other components read: unit type and era, retreat timing,
 * flight settings, hit and death effect objects. It has no behaviour of its own; NPCStateManager
 * reads Type, Era, Tier, InAir and GiantAnimationSpeed, and NPCWeapon reads ChildThrowing.
 */
using UnityEngine;

public class NPCBehaviourType : MonoBehaviour
{
    public NPCTypes Type;
    public NPCEra Era;

    public float RetreatPointOffset = 20;
    [Header("Retreat Controls")]
    public float cooldown;
    public float retreatCoolDown = 5;

    [Header("Air Controls")]
    public Transform RetreatPoint;
    public float rotatespeed;
    public float AttackRotateSpeed;
    public Transform LandingPoint;
    public bool InAir;
    public AirForceTier Tier;
    public float moveUpTime = 2f;
    public float moveDowntime = 2f;

    [Header("Giant Control")]
    public float GiantAnimationSpeed = 2;

    [Header("Hit Effects")]
    public GameObject BloodEffect;
    public GameObject EffectPoint;
    public GameObject DragonHitEffectParticle;

    [Header("Dead Types")]
    public DeadType DeadEffect;
    public GameObject RagDoll;
    public GameObject ChildThrowing;
    public GameObject DeadReplacement;
    public GameObject Particle;

    [Header("Air Dead")]
    public bool ApplyTorqueOnDead;
}
