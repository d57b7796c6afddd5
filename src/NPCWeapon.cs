/*
 * Fires an NPC's weapon at its current target. Init must run first: it takes the NPCBehaviour,
 * picks the opposing team's name as TargetMask and, for projectile weapons, that layer's bit.
 * FireWeapon dispatches on Weapon to direct melee damage, a volley from every projectile origin at
 * once, or a coroutine volley spaced by SequencialShootingDelay, and then plays AttackSound.
 * Bullets are spawned from the "Projectiles" pool and given their target, collision mask, layer
 * and damage before they fly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class NPCWeapon : MonoBehaviour
{
    #region Class Variables

    [Header("Weapon Properties")]
    public NPCWeapons Weapon;
    public string TargetMask;
    public float AttackDelay = 1;
    public float DamageAmount;
    public AudioClip AttackSound;

    [Header("Projectile Properties")]
    public GameObject BulletPrefab;
    public Transform[] ProjectileOrigin;
    public GameObject spark;
    public Transform[] SparkOrigin;
    public float OriginOffset;

    [Header("Sequencial Shooting")]
    public GameObject SequencialBulletPrefab;
    public Transform[] SequencialProjectileOrigin;
    public GameObject Sequencialspark;
    public Transform[] SequencialSparkOrigin;
    public float SequencialShootingDelay = 1;
    public float SequencialOriginOffset;

    #endregion

    #region Classes

    NPCBehaviour NPC_Main;
    NPCProjectileBullet TempBullet;
    int LayerIndex;
    AudioSource Audio;
    Transform Bullet;
    NPCMeleeWeaponAttack MeleeAttack;
    WaitForSeconds SequencialShootingDelayRoutine;
    GetLayers Layer;

    #endregion

    #region Enums

    public enum GetLayers
    {
        MyTeam,
        EnemyTeam
    }

    #endregion

    #region Custom Implementations

    #region Master Functions

    /// <summary>
    /// Player NPCs aim at TeamB and all others at TeamA. DamageAmount is copied from
    /// NPC_Main.Damage here, so projectiles keep the damage value from init time.
    /// </summary>
    public void Init(NPCBehaviour Behaviour)
    {
        NPC_Main = Behaviour;
        Audio = GetComponent<AudioSource>();
        if (NPCManager.Instance.IsPlayerNPC(NPC_Main.Team))
        {
            TargetMask = "TeamB";
        }
        else
        {

            TargetMask = "TeamA";
        }
        DamageAmount = NPC_Main.Damage;

        switch (Weapon)
        {
            case NPCWeapons.PROJECTILE:
                DamageAmount = NPC_Main.Damage;
                // LayerIndex is a bitmask: if TargetMask names layer 11, it is 1 << 11 = 2048. For
                // MELEE it stays 0.
                LayerIndex = 1 << LayerMask.NameToLayer(TargetMask);
                break;
            case NPCWeapons.SEQUENCIAL:

                DamageAmount = NPC_Main.Damage;
                LayerIndex = 1 << LayerMask.NameToLayer(TargetMask);
                break;
            default:
                break;
        }
        MeleeAttack = GetComponentInChildren<NPCMeleeWeaponAttack>();
        // Cached once and reused for every yield in the sequential coroutines.
        SequencialShootingDelayRoutine = new WaitForSeconds(SequencialShootingDelay);
    }

    /// <summary>
    /// Maps a team to a layer number: for its own team TeamA gives 10 and TeamB 11, for the enemy
    /// team the reverse; any other combination falls through to 12.
    /// </summary>
    int GetTeamLayer(GetLayers layervalue, NPCTeams Team)
    {
        switch (layervalue)
        {

            case GetLayers.MyTeam:
                if (Team == NPCTeams.TeamA)
                {
                    return 10;
                }
                else if (Team == NPCTeams.TeamB)
                {
                    return 11;
                }
                break;
            case GetLayers.EnemyTeam:
                if (Team == NPCTeams.TeamA)
                {
                    return 11;
                }
                else if (Team == NPCTeams.TeamB)
                {
                    return 10;
                }
                break;
        }
        return 12;
    }

    /// <summary>
    /// Assigned by the caller. Melee damage goes to the NPCBehaviour on this Transform, while
    /// projectiles aim at NPC_Main.TargetAI_T instead.
    /// </summary>
    public Transform Target;
    #region Shooting Logic

    public void FireWeapon()
    {
        switch (Weapon)
        {
            case NPCWeapons.MELEE:
                FireMeleeWeapon();
                break;
            case NPCWeapons.PROJECTILE:
                FireProjectileWeapon();
                break;
            case NPCWeapons.SEQUENCIAL:
                FireProjectileWeaponSequencial();
                break;
            default:
                break;
        }
        // The sound plays right after dispatch, so for a sequential volley it plays while the
        // later bullets are still queued.
        Audio.PlayOneShot(AttackSound);
    }

    public void FireMeleeWeapon()
    {
        // The camera shakes 0.5 s later.
        if (NPC_Main.GetBehaviouType().Era == NPCEra.Giant)
        {
            Invoke("ShakeCamera", 0.5f);
        }
        // Melee damage is applied at once and uses NPC_Main.Damage, not the cached DamageAmount.
        Target.GetComponent<NPCBehaviour>().ReceiveDamage(NPC_Main.Damage);
    }

    void ShakeCamera()
    {
        CameraMovement.Instance.CameraShake();
    }

    public void FireProjectileWeapon()
    {

        InstantiateBullet();
        InstantiateSpark();
    }

    /// <summary>
    /// For each origin: aim it, spawn a pooled bullet at the new pose, then configure it.
    /// </summary>
    void InstantiateBullet()
    {
        for (int i = 0; i < ProjectileOrigin.Length; i++)
        {

            TargetOffset(ProjectileOrigin[i]);
            Bullet = PoolManager.Pools["Projectiles"].Spawn(BulletPrefab, ProjectileOrigin[i].position, ProjectileOrigin[i].rotation);
            TempBullet = Bullet.gameObject.GetComponent<NPCProjectileBullet>();

            TempBullet.CollisionMask = TargetMask;
            TempBullet.LayerMaskVal = LayerIndex;

            // LayerIndex defaults to 3 and becomes 10 for TeamA targets and 11 for TeamB.
            // LayerMaskVal carries the bit mask built in Init.
            TempBullet.LayerIndex = 3;

            if (TempBullet.CollisionMask == "TeamA")
            {
                TempBullet.LayerIndex = 10;
            }
            else if (TempBullet.CollisionMask == "TeamB")
            {
                TempBullet.LayerIndex = 11;
            }

            Bullet.GetComponent<NPCProjectileBullet>().targetObject = NPC_Main.TargetAI_T.gameObject;
            Bullet.GetComponent<NPCProjectileBullet>().targetCollider = Bullet.GetComponent<NPCProjectileBullet>().targetObject.GetComponent<Collider>();

            // A bullet with rayshoot acts as a hitscan. A ray is drawn from ChildThrowing to the
            // target, TargetAI_B takes damage at once, and the bullet returns to the pool after
            // 0.5 s.
            if (Bullet.GetComponent<rayshoot>() != null)
            {
                Bullet.GetComponent<rayshoot>().AimPoint = NPC_Main.TargetAI_T.position;
                Bullet.GetComponent<rayshoot>().StartPoint = NPC_Main.GetBehaviouType().ChildThrowing.transform.position;
                Bullet.GetComponent<rayshoot>().DrawRay();
                NPC_Main.TargetAI_B.ReceiveDamage(NPC_Main.Damage);
                PoolManager.Pools["Projectiles"].Despawn(Bullet, 0.5f);
            }
            TempBullet.BulletDamage = DamageAmount;
            TempBullet = null;
        }
    }

    void InstantiateSpark()
    {
        for (int i = 0; i < SparkOrigin.Length; i++)
        {
            Transform s = PoolManager.Pools["Projectiles"].Spawn(spark, SparkOrigin[i].position, SparkOrigin[i].rotation);
            // Each spark is a brief flash, returned to the pool after 0.05 s.
            PoolManager.Pools["Projectiles"].Despawn(s, 0.05f);
        }
    }

    /// <summary>
    /// Aims an origin at the target with the aim point raised by OriginOffset * distance / 15. For
    /// example, offset 3 at distance 30 lifts it 6 units. Slerp clamps its factor to 1, and
    /// deltaTime * 250 reaches 1 at 0.004 s per frame, so at normal frame rates the origin snaps
    /// straight to the aim.
    /// </summary>
    void TargetOffset(Transform ProjectileStartingPoint)
    {
        Vector3 direction = (NPC_Main.TargetAI_T.position - ProjectileStartingPoint.position);

        rotation = Quaternion.LookRotation(direction + new Vector3(0, OriginOffset * (NPC_Main.distanceToTarget / 15), 0));

        ProjectileStartingPoint.rotation = Quaternion.Slerp(ProjectileStartingPoint.rotation, rotation, Time.deltaTime * 250);
    }

    Quaternion rotation;
    #endregion

    #region Sequencial Shooting

    /// <summary>
    /// Both coroutines run side by side. Bullets and sparks each step through their origins, one
    /// every SequencialShootingDelay.
    /// </summary>
    public void FireProjectileWeaponSequencial()
    {
        StartCoroutine(InstantiateSequencialBullet());
        StartCoroutine(InstantiateSequencialSpark());
    }

    IEnumerator InstantiateSequencialBullet()
    {
        for (int i = 0; i < SequencialProjectileOrigin.Length; i++)
        {

            SequecnialTargetOffset(SequencialProjectileOrigin[i]);
            Bullet = PoolManager.Pools["Projectiles"].Spawn(SequencialBulletPrefab, SequencialProjectileOrigin[i].position, SequencialProjectileOrigin[i].rotation);
            TempBullet = Bullet.gameObject.GetComponent<NPCProjectileBullet>();

            TempBullet.CollisionMask = TargetMask;
            TempBullet.LayerMaskVal = LayerIndex;
            TempBullet.LayerIndex = 3;
            if (TempBullet.CollisionMask == "TeamA")
            {
                TempBullet.LayerIndex = 10;
            }
            else if (TempBullet.CollisionMask == "TeamB")
            {
                TempBullet.LayerIndex = 11;
            }

            // If the target is gone, the coroutine stops here and the remaining origins do not
            // fire.
            if (NPC_Main.TargetAI_T == null)
            {
                yield break;
            }

            Bullet.GetComponent<NPCProjectileBullet>().targetObject = NPC_Main.TargetAI_T.gameObject;
            Bullet.GetComponent<NPCProjectileBullet>().targetCollider = Bullet.GetComponent<NPCProjectileBullet>().targetObject.GetComponent<Collider>();

            TempBullet.BulletDamage = DamageAmount;
            TempBullet = null;
            yield return SequencialShootingDelayRoutine;
        }
    }

    IEnumerator InstantiateSequencialSpark()
    {
        for (int i = 0; i < SequencialSparkOrigin.Length; i++)
        {
            // Sequential sparks use this object's rotation, not the spark origin's.
            Transform s = PoolManager.Pools["Projectiles"].Spawn(Sequencialspark, SequencialSparkOrigin[i].position, transform.rotation);
            PoolManager.Pools["Projectiles"].Despawn(s, 0.05f);
            yield return SequencialShootingDelayRoutine;
        }
    }

    /// <summary>
    /// Same aiming as TargetOffset, but with SequencialOriginOffset, and it returns without turning
    /// the origin when there is no target.
    /// </summary>
    void SequecnialTargetOffset(Transform ProjectileStartingPoint)
    {
        if (NPC_Main.TargetAI_T == null)
        {
            return;
        }
        Vector3 direction = (NPC_Main.TargetAI_T.position - ProjectileStartingPoint.position);

        rotation = Quaternion.LookRotation(direction + new Vector3(0, SequencialOriginOffset * (NPC_Main.distanceToTarget / 15), 0));

        ProjectileStartingPoint.rotation = Quaternion.Slerp(ProjectileStartingPoint.rotation, rotation, Time.deltaTime * 250);
    }

    Quaternion sequencialrotation;
    #endregion
    #endregion
    #endregion
}
