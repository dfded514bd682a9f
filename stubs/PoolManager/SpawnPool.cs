/*
 * Stand-in for Path-o-logical Games' SpawnPool (PathologicalGames): a pool of reusable instances of
 * the prefabs registered with it, found by the prefab's name. Spawn reuses a despawned instance or
 * instantiates the prefab, places and activates it and sends it OnSpawned before returning it.
 * Despawn (at once or after a delay in scaled time) sends OnDespawned, deactivates the instance and
 * puts it back under the pool; despawning an instance that is not spawned does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        internal string poolName;

        private readonly Dictionary<string, Transform> prefabsByName = new Dictionary<string, Transform>();
        // Despawned instances waiting for reuse, per prefab (oldest first).
        private readonly Dictionary<Transform, List<Transform>> despawned =
            new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);
        // Every instance this pool made, with its prefab.
        private readonly Dictionary<Transform, Transform> prefabOf =
            new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
        // Spawned instances, each with the number of its current spawn (a delayed despawn only
        // ends the spawn it was asked for).
        private readonly Dictionary<Transform, int> spawned =
            new Dictionary<Transform, int>(ReferenceEqualityComparer.Instance);
        private int spawnCount;

        /// <summary>
        /// Stand-in only: registers a prefab (an asset or any GameObject's transform) under its
        /// name, as the pool's inspector list would; a prefab of the same name is replaced.
        /// </summary>
        public void AddPrefab(Transform prefab)
        {
            prefabsByName[prefab.name] = prefab;
            if (!despawned.ContainsKey(prefab))
            {
                despawned[prefab] = new List<Transform>();
            }
        }

        public Transform Spawn(string prefabName)
        {
            return Spawn(FindPrefab(prefabName));
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            return Spawn(FindPrefab(prefabName), pos, rot);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            return Spawn(FindPrefab(prefabName), pos, rot, parent);
        }

        public Transform Spawn(Transform prefab)
        {
            return prefab == null ? null : Spawn(prefab, prefab.position, prefab.rotation);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab, pos, rot, null);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            if (prefab == null)
            {
                return null;
            }
            if (!despawned.ContainsKey(prefab))
            {
                AddPrefab(prefab);
            }

            Transform instance = TakeDespawned(prefab);
            if (instance == null)
            {
                instance = Instantiate(prefab.gameObject, pos, rot).transform;
                prefabOf[instance] = prefab;
            }

            instance.SetParent(parent != null ? parent : transform);
            instance.position = pos;
            instance.rotation = rot;
            spawnCount++;
            spawned[instance] = spawnCount;
            instance.gameObject.SetActive(true);
            instance.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && spawned.ContainsKey(instance);
        }

        public void Despawn(Transform instance)
        {
            Despawn(instance, null);
        }

        public void Despawn(Transform instance, Transform parent)
        {
            if (ReferenceEquals(instance, null) || !spawned.Remove(instance))
            {
                return;
            }
            if (instance == null)
            {
                prefabOf.Remove(instance);
                return;
            }

            instance.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            if (instance == null)
            {
                prefabOf.Remove(instance);
                return;
            }
            instance.gameObject.SetActive(false);
            instance.SetParent(parent != null ? parent : transform);
            // Only now may a Spawn reuse it: a Spawn made inside OnDespawned gets another instance.
            despawned[prefabOf[instance]].Add(instance);
        }

        public void Despawn(Transform instance, float seconds)
        {
            Despawn(instance, seconds, null);
        }

        public void Despawn(Transform instance, float seconds, Transform parent)
        {
            int spawnNumber;
            if (instance != null && spawned.TryGetValue(instance, out spawnNumber))
            {
                StartCoroutine(DespawnLater(instance, spawnNumber, seconds, parent));
            }
        }

        private IEnumerator DespawnLater(Transform instance, int spawnNumber, float seconds, Transform parent)
        {
            yield return new WaitForSeconds(seconds);
            int current;
            if (spawned.TryGetValue(instance, out current) && current == spawnNumber)
            {
                Despawn(instance, parent);
            }
        }

        private Transform FindPrefab(string prefabName)
        {
            Transform prefab;
            if (!prefabsByName.TryGetValue(prefabName, out prefab) || prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'.");
                return null;
            }
            return prefab;
        }

        private Transform TakeDespawned(Transform prefab)
        {
            List<Transform> waiting = despawned[prefab];
            while (waiting.Count > 0)
            {
                Transform instance = waiting[0];
                waiting.RemoveAt(0);
                if (instance != null)
                {
                    return instance;
                }
                prefabOf.Remove(instance);
            }
            return null;
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }
    }
}
