/*
 * A one-shot effect prefab. PlayInstance takes an instance through PoolsManager under a parent at a
 * given position, plays every particle system under its particles part, and hands the instance
 * back to PoolsManager once its duration has passed.
 */
using TORVEVIK.UnityToolkit.Pooling;
using UnityEngine;

namespace TORVEVIK.UnityToolkit {
    public class FX : MonoBehaviour {
        public Transform particles;

        [SerializeField] private float duration = 1f;

        public FX PlayInstance(Transform at, Transform parent) {
            FX instance = PoolsManager.InstantiatePrefab(this, parent);
            instance.transform.position = at.position;
            instance.gameObject.SetActive(true);

            foreach (ParticleSystem part in instance.particles.GetComponentsInChildren<ParticleSystem>()) {
                part.Play();
            }

            instance.StartCoroutine(PoolsManager.DelayReleaseObject(instance.gameObject, instance.duration));
            return instance;
        }
    }
}
