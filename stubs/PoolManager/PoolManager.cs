/*
 * Stand-in for Path-o-logical Games' PoolManager (PathologicalGames): the static directory of the
 * scene's spawn pools, found by name (PoolManager.Pools["BoardItems"]). The scene's pools are built
 * by the host (or a test) with Pools.Create, as the scene would hold them; the directory is emptied
 * when the frame loop is reset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        static PoolManager()
        {
            FrameLoop.OnReset += Pools.Clear;
        }
    }

    /// <summary>The pools by name.</summary>
    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(poolName, out pool) || pool == null)
                {
                    throw new KeyNotFoundException("No spawn pool named '" + poolName + "' exists in the scene.");
                }
                return pool;
            }
        }

        /// <summary>
        /// Stand-in only: makes a pool on a new scene GameObject named poolName and registers it
        /// under that name (a later pool of the same name takes its place).
        /// </summary>
        public SpawnPool Create(string poolName)
        {
            var go = new GameObject(poolName);
            var pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool registered;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out registered)
                && ReferenceEquals(registered, pool))
            {
                pools.Remove(pool.poolName);
            }
        }

        internal void Clear()
        {
            pools.Clear();
        }
    }
}
