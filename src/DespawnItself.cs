/*
 * Each spawn schedules its own return to the Projectiles pool after 2.5 seconds.
 */
using UnityEngine;
using PathologicalGames;

public class DespawnItself : MonoBehaviour
{
    void OnSpawned()
    {
        PoolManager.Pools["Projectiles"].Despawn(this.gameObject.transform, 2.5f);
    }
}
