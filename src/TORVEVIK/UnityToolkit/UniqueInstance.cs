/*
 * Base class that registers the first awakened instance of each subclass as a static singleton
 * reachable through Instance.
 */
using UnityEngine;
namespace TORVEVIK.UnityToolkit {

    public class UniqueInstance<T> : MonoBehaviour where T : UniqueInstance<T> {

        /// <summary>
        /// This field is static per closed generic type, so every T has its own slot.
        /// </summary>
        private static UniqueInstance<T> instance;
        /// <summary>
        /// Return Unique instance.
        /// </summary>
        public static T Instance {
            get {
                return (T)instance;
            }
        }

        public void Awake() {
            if (UniqueInstance<T>.instance != null) {
                // A later instance only logs a warning. The first stays registered, and the
                // newcomer still runs AwakeInstance.
                Debug.LogWarning("There is more than one instance of type " + typeof(T));
            } else {
                UniqueInstance<T>.instance = this;
            }

            AwakeInstance();
        }

        /// <summary>
        /// Subclasses put their startup code here rather than in Awake, which the registration
        /// needs.
        /// </summary>
        protected virtual void AwakeInstance() {
        }
    }

}
