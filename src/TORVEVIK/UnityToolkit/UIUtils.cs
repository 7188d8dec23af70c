/*
 * Helpers for screen-space UI: one places an element over a point in the 3D world seen by the main
 * camera, and another tests whether a screen position is over a Button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TORVEVIK.UnityToolkit {
    public static class UIUtils {

        public static void AlignToWorldObject(Transform worldObject, RectTransform uiObjectToAlign) {
            AlignToWorldPosition(worldObject.position, uiObjectToAlign);
        }

        public static void AlignToWorldPosition(Vector3 worldPosition, RectTransform uiObjectToAlign) {

            Vector3 viewPortPosition = Camera.main.WorldToViewportPoint(worldPosition);

            // z is the distance in front of the camera; for points behind it, the element is left
            // where it was.
            if (viewPortPosition.z > 0) {
                Canvas canvas = uiObjectToAlign.GetComponentInParent<Canvas>();
                RectTransform canvasRectTransform = canvas.GetComponent<RectTransform>();

                Vector2 proportionalPosition = new Vector2(canvasRectTransform.sizeDelta.x / 2, canvasRectTransform.sizeDelta.y / 2);

                // Viewport coordinates run from 0 to 1 starting at the bottom-left. They are
                // scaled here by the canvas size and then shifted so the canvas centre is 0. For
                // example, viewport (0.75, 0.25) on a 1920x1080 canvas gives (1440, 270) minus
                // (960, 540), which is (480, -270).
                Vector2 positionOnCanvas = new Vector2(viewPortPosition.x * canvasRectTransform.sizeDelta.x, viewPortPosition.y * canvasRectTransform.sizeDelta.y);

                // The result is written as localPosition, so it is relative to the element's own
                // parent.
                uiObjectToAlign.transform.localPosition = (positionOnCanvas - proportionalPosition);
            }
            
        }

        /// <summary>
        /// True if given input position is over a button
        /// see https://answers.unity.com/questions/1032624/inputgetaxisfingers-and-ui-mobile.html
        /// </summary>
        public static bool IsInputOverUIButton(Vector2 inputPos) {
            PointerEventData ped = new PointerEventData(EventSystem.current);
            ped.position = inputPos;

            List<RaycastResult> hits = new List<RaycastResult>();
            // This uses EventSystem.current, which must exist, and collects hits from every
            // raycaster in the scene.
            EventSystem.current.RaycastAll(ped, hits);

            for (int i = 0; i < hits.Count; i++) {
                // Only the hit object itself is checked for a Button, not its parents.
                Button btn = hits[i].gameObject.GetComponent<Button>();
                if (btn != null) {
                    return true;
                }
            }

            return false;
        }
    }
}
