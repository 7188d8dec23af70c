/*
 * Stand-in for the Unity engine (not Unity): UnityEngine.UI, UnityEngine.EventSystems and TMPro.
 * Graphics keep their text, fill and colour; nothing is drawn. EventSystem.RaycastAll hits the
 * active graphics whose screen rectangle (position and sizeDelta, scaled) holds the pointer.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Nothing is drawn here. RaycastAll scans every object in StandIn.objects in list order and
    /// ignores rotation, while Unity sorts its hits by depth.
    /// </summary>
    public class Graphic : Behaviour { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        [SerializeField]
        private float fill = 1f;

        // Kept within 0..1, as the engine does.
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable() { current = this; }

        private void OnDisable()
        {
            if (current == this) current = null;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (GameObject go in StandIn.objects)
            {
                var graphic = go.GetComponent<UI.Graphic>();
                if (graphic == null || !graphic.isActiveAndEnabled || !(go.transform is RectTransform rect)) continue;
                Vector3 center = rect.position;
                Vector3 half = Vector3.Scale(rect.sizeDelta, rect.lossyScale) * 0.5f;
                Vector2 p = eventData.position;
                if (p.x >= center.x - half.x && p.x <= center.x + half.x && p.y >= center.y - half.y && p.y <= center.y + half.y)
                {
                    raycastResults.Add(new RaycastResult { gameObject = go });
                }
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
