using UnityEngine;

namespace TORVEVIK.UnityToolkit {
    /// <summary>
    /// Keeps its RectTransform over a world point, as seen by the main camera, each frame.
    /// </summary>
    public class UIAlignToWorldPosition : MonoBehaviour {
        public Vector3 targetPosition;

        private void Update() {
            UIUtils.AlignToWorldPosition(targetPosition, (RectTransform)transform);
        }
    }
}
