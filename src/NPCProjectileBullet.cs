/*
 * A pooled projectile that homes on its target every frame, deals damage on arrival and then
 * returns itself to the "Projectiles" pool. OnSpawned clears the target so that a reused bullet
 * never keeps the previous one. The spawning code must therefore set targetObject after spawning,
 * or the bullet despawns on its next Update.
 */
using UnityEngine;
using PathologicalGames;

public class NPCProjectileBullet : MonoBehaviour
{
    public string CollisionMask;
    public int LayerMaskVal;
    public int LayerIndex;
    public GameObject targetObject;
    public Collider targetCollider;
    public float BulletDamage;
    public float Speed = 40;

    void OnSpawned()
    {
        targetObject = null;
        targetCollider = null;
    }

    void Update()
    {
        // Unity reports a destroyed target as null, so a bullet whose target died mid-flight is
        // also sent back to the pool.
        if (targetObject == null)
        {
            PoolManager.Pools["Projectiles"].Despawn(transform);
            return;
        }
        // Aims at the collider's bounds centre when one is set, else at the object's pivot.
        Vector3 aim = targetCollider != null ? targetCollider.bounds.center : targetObject.transform.position;
        transform.position = Vector3.MoveTowards(transform.position, aim, Speed * Time.deltaTime);
        // MoveTowards never overshoots, so the bullet lands exactly on aim; with Speed 40 at 60
        // fps each step is about 0.67 units, and arrival means within 0.1 units (0.01 squared).
        if (Speed > 0 && (transform.position - aim).sqrMagnitude < 0.01f)
        {
            NPCBehaviour target = targetObject.GetComponent<NPCBehaviour>();
            // Damage applies only when the target's layer equals LayerIndex; otherwise the bullet
            // still despawns without hurting it.
            if (target != null && targetObject.layer == LayerIndex)
            {
                // AirWithStaticFire units and Giant-era units take damage through their own
                // methods, and all others take it through ReceiveDamage.
                if (target.GetBehaviouType().Type == NPCTypes.AirWithStaticFire)
                {
                    target.ReceiveDamageDragon(BulletDamage);
                }
                else if (target.GetBehaviouType().Era == NPCEra.Giant)
                {
                    target.ReceiveDamageGiant(BulletDamage);
                }
                else
                {
                    target.ReceiveDamage(BulletDamage);
                }
            }
            PoolManager.Pools["Projectiles"].Despawn(transform);
        }
    }
}
