// Stand-in for the PathologicalGames PoolManager plug-in (small working replacement).
using System.Collections.Generic;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly PoolTable Pools = new PoolTable();

        public class PoolTable
        {
            private readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();

            public SpawnPool this[string name]
            {
                get
                {
                    SpawnPool pool;
                    if (m_Pools.TryGetValue(name, out pool) && pool != null) return pool;
                    throw new KeyNotFoundException("PoolManager: no spawn pool named \"" + name + "\" is in the scene.");
                }
            }

            internal void Add(SpawnPool pool) { m_Pools[pool.poolName] = pool; }

            internal void Remove(SpawnPool pool)
            {
                SpawnPool known;
                if (m_Pools.TryGetValue(pool.poolName, out known) && ReferenceEquals(known, pool)) m_Pools.Remove(pool.poolName);
            }
        }
    }
}
