/*
 * Interface with two hooks, OnRelease and OnReset, for pooled objects to implement.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit {
    public interface PooledObjectListener {
        void OnRelease();
        void OnReset();
    }
}
