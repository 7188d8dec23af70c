/*
 * Camera placement helpers for a perspective camera looking along +z.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit {
    public static class CameraUtils {
        /// <summary>
        /// The camera z at which the view is width wide at depth z.
        /// </summary>
        public static float GetCamZForFrustumWidthAtZ(Camera cam, float z, float width) {
            float halfWidthPerDistance = Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) * cam.aspect;
            return z - width * 0.5f / halfWidthPerDistance;
        }
    }
}
