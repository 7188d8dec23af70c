/*
 * Holds one instance of a prefab under itself; Spawn replaces the previous instance with a fresh
 * one. Tile definitions call it from their editor context action.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit {
    public class PrefabSpawner : MonoBehaviour {
        [SerializeField] private GameObject prefab;

        [SerializeField] private GameObject spawned;

        public void Spawn() {
            if (spawned != null) {
                DestroyImmediate(spawned);
            }
            spawned = Instantiate(prefab, transform, false);
        }
    }
}
