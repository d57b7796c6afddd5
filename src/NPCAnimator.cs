/*
 * Thin wrapper over an Animator on this object or a child. Init must run before UpdateAnimator or
 * ChangeSpeed, because both use Anim directly. The state names are inspector strings passed
 * unchanged to Animator.Play.
 */
using UnityEngine;

public class NPCAnimator : MonoBehaviour
{
    public Animator Anim;
    [Header("States")]
    public string IdleState = "Idle";
    public string ChaseState = "Chase";
    public string StrafeState = "Strafe";
    public string AttackState = "Attack";
    public string AttackState1 = "Attack1";
    public string DamageState = "Damage";
    public string DeathState = "Death";

    public void Init()
    {
        Anim = GetComponentInChildren<Animator>();
    }

    public void UpdateAnimator(string state)
    {
        Anim.Play(state);
    }

    public void ChangeSpeed(float speed)
    {
        // Animator.speed scales playback: 0 freezes it and 2 doubles it.
        Anim.speed = speed;
    }
}
