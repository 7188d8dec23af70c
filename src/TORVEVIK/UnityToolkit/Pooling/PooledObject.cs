/*
 * Marks an object as belonging to a PoolsManager pool and tells its PooledObjectListener
 * components when it is taken from or returned to that pool.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Pooling {
    public class PooledObject : MonoBehaviour {

        public int PoolId { get { return poolId; } }

        public bool Used { get { return used; } }

        /// <summary>
        /// -1 means the object belongs to no pool, and PoolsManager then destroys it instead of
        /// pooling it.
        /// </summary>
        private int poolId = -1;

        /// <summary>
        /// It starts as used because a new pool instance counts as handed out until it is first
        /// released.
        /// </summary>
        private bool used = true;

        public void Use() {
            used = true;
            // GetComponentsInChildren includes this object itself as well as its children; true
            // reaches them while the object is still inactive.
            PooledObjectListener[] listeners = GetComponentsInChildren<PooledObjectListener>(true);
            foreach (PooledObjectListener listener in listeners) {
                listener.OnReset();
            }
        }

        public void Release() {
            used = false;
            PooledObjectListener[] listeners = GetComponentsInChildren<PooledObjectListener>(true);
            foreach (PooledObjectListener listener in listeners) {
                listener.OnRelease();
            }
        }

        public void AddToPool(int poolId) {
            this.poolId = poolId;
        }

        public void RemoveFromPool() {
            poolId = -1;
        }

        private void OnDestroy() {
            // PoolsManager.Clear resets the id before destroying, so its own cleanup passes
            // without this warning.
            if (PoolId != -1) {
                Debug.LogWarning($"Pooled object {name}destroyed whereas not ready. You should not destroy a pooled , but use the PoolsManager");
            }
        }
    }
}
