/*
 * Extension helpers that fill a ref component field only while it is still empty, looking the
 * component up on the object, its children or its parents, and report whether a component is now
 * available.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit {
    public static class ComponentsUtils {
        public static bool GetRequiredComponentInChildren<ComponentToFind>(this Component parent, ref ComponentToFind componentToFind) {
            if (componentToFind != null) {
                return true;
            }

            componentToFind = parent.GetComponentInChildren<ComponentToFind>();
            return (componentToFind != null);
        }

        public static bool GetRequiredComponentInParent<ComponentToFind>(this Component parent, ref ComponentToFind componentToFind) {
            if (componentToFind != null) {
               return true;
            }

            componentToFind = parent.GetComponentInParent<ComponentToFind>();
            return (componentToFind != null);
        }

        public static bool GetRequiredComponent<ComponentToFind>(this Component parent, ref ComponentToFind componentToFind) {

            // Equals(null) also returns true for a Unity object that has been destroyed, so a
            // stale reference is looked up again instead of being kept.
            if (componentToFind != null && !componentToFind.Equals(null)) {
                return true;
            }

            componentToFind = parent.GetRequiredComponent<ComponentToFind>();
            return (componentToFind != null);
        }

        public static ComponentToFind GetRequiredComponent<ComponentToFind>(this Component parent) {

            // This is a plain GetComponent: it returns null when nothing matches, with no error or
            // log.
            return parent.GetComponent<ComponentToFind>();
        }

    }
}
