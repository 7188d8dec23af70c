/*
 * Deactivates its GameObject on its first Start, after the Awake and OnEnable of its components
 * have already run.
 */
using UnityEngine;
namespace TORVEVIK.UnityToolkit {
    public class DisableOnStart : MonoBehaviour {
        void Start() {
            gameObject.SetActive(false);
        }
    }
}
