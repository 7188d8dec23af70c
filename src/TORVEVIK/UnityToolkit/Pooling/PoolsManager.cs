/*
 * Keeps one pool of reusable instances per prefab that carries a PooledObject, keyed by the prefab
 * GameObject's instance ID. The static helpers are the entry points: InstantiatePrefab takes a
 * free instance or creates one, and the release helpers return instances to their pool. They fall
 * back to Instantiate and Destroy when there is no manager or the object is not pooled. Each
 * pooled instance sits in either its pool's free list or its used set. Preloading at Awake fills
 * pools ahead of time, and every instance is destroyed when the manager goes away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Pooling {
    public class PoolsManager : UniqueInstance<PoolsManager> {
        /// <summary>
        /// Per-prefab bookkeeping: totalObjectsCount counts every instance created for the pool
        /// since the last Clear, used or free, and also numbers their names.
        /// </summary>
        private class Pool {
            public PooledObject prefab;
            public List<PooledObject> freeObjects = new List<PooledObject>();
            public HashSet<PooledObject> usedObjets = new HashSet<PooledObject>();
            public int totalObjectsCount = 0;
            public int id = -1;
        }

        [SerializeField] private int poolsMinSize;

        [SerializeField] private Transform poolsContainer;

        [Serializable]
        public class PreloadPrefab {
            public PooledObject prefab;
            public int preloadCount;
        }

        /// <summary>
        /// Filled in the inspector, read once in AwakeInstance, and overwritten by
        /// SaveCurrentToPreloading.
        /// </summary>
        [SerializeField] private List<PreloadPrefab> preloadPrefabs;

        private Dictionary<int, Pool> pools;

        /// <summary>
        /// Instantiate prefab with PoolsManager if possible
        /// </summary>
        public static T InstantiatePrefab<T>(T prefab, Transform parent, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), bool startActive = false) where T : Component {

            // Outside play mode, or for a prefab without PooledObject, a plain instance is
            // created, so editor code can call this too.
            if (Application.isPlaying) {
                PooledObject objPrefab = prefab.GetComponent<PooledObject>();
                if (objPrefab != null) {
                    if (Instance != null) {
                        objPrefab = Instance.GetObjectFromPrefab(objPrefab, parent, position, rotation, startActive);
                        // The pooled instance is returned as the same component type T that the
                        // caller passed.
                        return objPrefab.GetComponent<T>();
                    } else {
                        Debug.LogWarning("Trying to instantiate a pooled object whereas ther is no PoolsManager in the scene");
                    }
                }
            }

            // On this fallback path the instance is placed in local space under parent and is
            // active only when startActive is true.
            T instance = Instantiate(prefab, parent, false);
            instance.transform.localPosition = position;
            instance.transform.localRotation = rotation;
            instance.gameObject.SetActive(startActive);
            return instance;
        }

        public static void ReleasePooledObject(PooledObject pooledObject) {
            if (Instance != null && pooledObject.PoolId != -1) {
                Instance.ReleaseObject(pooledObject);
            } else {
                // Objects with no pool id are destroyed, and so is any object when no manager
                // exists.
                Destroy(pooledObject.gameObject);
            }
        }

        public static void ReleaseObject(GameObject obj) {
            PooledObject poolableObj = obj.GetComponent<PooledObject>();
            if (poolableObj && Instance != null && poolableObj.PoolId != -1) {
                Instance.ReleaseObject(poolableObj);
            } else {

                // Destroy is deferred and only allowed in play mode; in edit mode DestroyImmediate
                // removes the object at once.
                if(Application.isPlaying) {
                    Destroy(obj);
                }
                else {
                    DestroyImmediate(obj);
                }
              
            }
        }

        /// <summary>
        /// This is only a coroutine body: the caller must run it with StartCoroutine on some
        /// MonoBehaviour. The delay uses scaled time.
        /// </summary>
        public static IEnumerator DelayReleaseObject(GameObject go, float delay) {
            yield return new WaitForSeconds(delay);
            ReleaseObject(go);
            yield return null;
        }

        public static void ReleaseAllPooledChildren(Transform parent) {
            // true includes inactive children. The Used check skips instances that are already
            // free, so they are not released twice.
            PooledObject[] pooledChildren = parent.GetComponentsInChildren<PooledObject>(true);
            foreach (PooledObject pooled in pooledChildren) {
                if (pooled.Used) {
                    ReleasePooledObject(pooled);
                }
            }
        }

        protected override void AwakeInstance() {
            pools = new Dictionary<int, Pool>();

            // For example, an entry with preloadCount 5 creates five inactive instances under
            // poolsContainer and moves them straight to the free list.
            foreach (PreloadPrefab pp in preloadPrefabs) {
                Pool pool = GetPoolFromPrefab(pp.prefab);
                GrowPool(pool, pp.prefab, pp.preloadCount);
            }
        }

        private int GetPrefabPoolId(PooledObject prefab) {
            // Each distinct prefab asset has its own instance ID, so it gets its own pool.
            return prefab.gameObject.GetInstanceID();
        }

        private Pool GetPoolFromPrefab(PooledObject prefab) {
            int poolId = GetPrefabPoolId(prefab);
            Pool pool;
            // Pools are created the first time a prefab is seen, whether from preloading or from a
            // request.
            if (!pools.TryGetValue(poolId, out pool)) {
                pool = new Pool();
                pool.prefab = prefab;
                pool.id = poolId;
                pools[poolId] = pool;
            }

            return pool;
        }

        private Pool GetPoolFromId(int poolId) {
            Pool pool;
            pools.TryGetValue(poolId, out pool);
            return pool;
        }

        private PooledObject GetObjectFromPrefab(PooledObject prefab, Transform parent, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), bool startActive = false) {

            Pool pool = GetPoolFromPrefab(prefab);

            PooledObject objectInstance;
            if (pool.freeObjects.Count > 0) {
                // Takes the oldest free instance. Releases append to the end, so instances are
                // reused in the order they were released.
                objectInstance = pool.freeObjects[0];
                pool.freeObjects.RemoveAt(0);
                pool.usedObjets.Add(objectInstance);

                // false keeps the local position, rotation and scale rather than preserving the
                // world position across the reparent.
                objectInstance.transform.SetParent(parent, false);

            } else {
                objectInstance = InstantiateObjectForPool(pool, prefab, parent, startActive);
            }

            objectInstance.transform.localPosition = position;
            objectInstance.transform.localRotation = rotation;

            // Activation comes after positioning, so OnEnable code sees the final placement. Use
            // runs last and notifies listeners.
            objectInstance.gameObject.SetActive(startActive);
            objectInstance.Use();
            return objectInstance;
        }

        private PooledObject InstantiateObjectForPool(Pool pool, PooledObject prefab, Transform parent, bool startActive = false) {

            // The prefab's active flag is switched for the duration of Instantiate, so the copy is
            // created already active or inactive as requested. That decides whether its Awake and
            // OnEnable run during Instantiate. The prefab is restored straight after.
            bool prefabStartActive = prefab.gameObject.activeSelf;
            if (startActive != prefabStartActive) {
                prefab.gameObject.SetActive(startActive);
            }

            PooledObject newObj = Instantiate(prefab, parent, false);

            if (startActive != prefabStartActive) {
                prefab.gameObject.SetActive(prefabStartActive);
            }

            newObj.AddToPool(pool.id);
            // For example, the fourth instance of a prefab named Coin is named Coin_3.
            newObj.name = $"{prefab.name}_{pool.totalObjectsCount}";

            // New instances count as used until they are released, which is why GrowPool releases
            // each one immediately.
            pool.usedObjets.Add(newObj);
            pool.totalObjectsCount++;
            return newObj;
        }

        void GrowPool(Pool pool, PooledObject prefab, int num) {
            for (int i = 0; i < num; i++) {
                PooledObject obj = InstantiateObjectForPool(pool, prefab, poolsContainer, false);
                // This resolves to the private PooledObject overload, which moves the instance to
                // the free list.
                ReleaseObject(obj);
            }
        }

        private void ReleaseObject(PooledObject pooledObject) {
            // The Used check guards against double release: an instance that is already free only
            // triggers a warning and is never added to the free list twice.
            if (pooledObject.Used) {
                Pool pool = GetPoolFromId(pooledObject.PoolId);
                if (pool != null) {

                    if (pool.usedObjets.Contains(pooledObject)) {
                        pool.usedObjets.Remove(pooledObject);
                    }
                    // The instance is added to the free list even when it was missing from the
                    // used set.
                    pool.freeObjects.Add(pooledObject);
                    // The object is deactivated and parked under poolsContainer before the
                    // listeners' OnRelease runs.
                    pooledObject.gameObject.SetActive(false);
                    pooledObject.transform.SetParent(poolsContainer, false);
                    pooledObject.Release();

                } else {
                    Debug.LogWarning($"Releasing used object but no pool found", pooledObject.gameObject);
                }
            } else {
                Debug.LogWarning("Releasing a non used object", pooledObject.gameObject);
            }
        }

        private void OnApplicationQuit() {
            // Clear can run from both quit and destroy; the second call finds the lists already
            // empty.
            Clear();
        }

        private void OnDestroy() {
            Clear();
        }

        private void Clear() {

            foreach (var poolKv in pools) {

                // Remove all components to avoid "Destroy" stacking
                // As all objects are considered destroyed at the end of frame and destroying a pooled object logg a warning (see PooledObject.OnDestroy())
                foreach (var pooled in poolKv.Value.freeObjects) {
                    pooled.RemoveFromPool();
                    Destroy(pooled.gameObject);
                }
                foreach (var pooled in poolKv.Value.usedObjets) {
                    pooled.RemoveFromPool();
                    Destroy(pooled.gameObject);
                }

                // After clearing, new requests create fresh instances numbered from 0 again.
                poolKv.Value.totalObjectsCount = 0;
                poolKv.Value.freeObjects.Clear();
                poolKv.Value.usedObjets.Clear();
            }
        }

        public void SaveCurrentToPreloading() {
            preloadPrefabs.Clear();
            foreach (var poolKv in pools) {
                Pool pool = poolKv.Value;
                PreloadPrefab pp = new PreloadPrefab();
                pp.prefab = pool.prefab;
                // Records each pool's total created count, used and free together, as its new
                // preload count; after Clear this is 0.
                pp.preloadCount = pool.totalObjectsCount;
                preloadPrefabs.Add(pp);
            }
        }
    }
}
