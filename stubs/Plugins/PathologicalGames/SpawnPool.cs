// Stand-in for the PathologicalGames SpawnPool component (small working replacement).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        // Every spawn of an instance gets a new number, so a delayed despawn only ends the life it was asked in.
        private readonly Dictionary<Transform, int> m_Spawned = new Dictionary<Transform, int>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<Transform, GameObject> m_PrefabOf = new Dictionary<Transform, GameObject>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<GameObject, List<Transform>> m_Idle = new Dictionary<GameObject, List<Transform>>(ReferenceEqualityComparer.Instance);
        private int m_SpawnCount;

        public string poolName { get; private set; }

        private void Awake()
        {
            poolName = gameObject.name;
            PoolManager.Pools.Add(this);
        }

        private void OnDestroy() { PoolManager.Pools.Remove(this); }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            if (prefab == null) throw new System.ArgumentException("SpawnPool.Spawn: the prefab to spawn is null.");
            Transform inst = null;
            List<Transform> idle;
            if (m_Idle.TryGetValue(prefab, out idle))
            {
                while (idle.Count > 0 && inst == null)
                {
                    inst = idle[idle.Count - 1];
                    idle.RemoveAt(idle.Count - 1);
                    if (inst == null) m_PrefabOf.Remove(inst);
                }
            }
            if (inst == null)
            {
                inst = Instantiate(prefab, pos, rot, transform).transform;
                m_PrefabOf[inst] = prefab;
            }
            inst.gameObject.SetActive(true);
            inst.position = pos;
            inst.rotation = rot;
            m_Spawned[inst] = ++m_SpawnCount;
            inst.gameObject.SendMessage("OnSpawned");
            return inst;
        }

        public void Despawn(Transform inst)
        {
            if (inst == null || !m_Spawned.Remove(inst)) return;
            GameObject prefab;
            if (!m_PrefabOf.TryGetValue(inst, out prefab)) return;
            // No OnDespawned message is sent here, unlike the PathologicalGames SpawnPool, which
            // notifies despawned instances.
            inst.gameObject.SetActive(false);
            if (inst.parent != transform) inst.SetParent(transform);
            List<Transform> idle;
            if (!m_Idle.TryGetValue(prefab, out idle)) m_Idle[prefab] = idle = new List<Transform>();
            idle.Add(inst);
        }

        public void Despawn(Transform inst, float seconds)
        {
            int life;
            if (inst == null || !m_Spawned.TryGetValue(inst, out life)) return;
            StartCoroutine(DespawnLater(inst, life, seconds));
        }

        private IEnumerator DespawnLater(Transform inst, int life, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            int now;
            if (inst != null && m_Spawned.TryGetValue(inst, out now) && now == life) Despawn(inst);
        }
    }
}
