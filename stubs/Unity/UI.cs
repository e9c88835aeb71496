// Stand-in for Unity's UI, event system and TextMeshPro (not the real packages): graphics with a
// colour, buttons, text, and a raycast that hits what the screen point lies in.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    /// <summary>
    /// Unity's Button carries an onClick event that fires when it is clicked; this one has no
    /// events and never reacts to clicks.
    /// </summary>
    public class Button : Selectable { }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// Unity keeps the event system passed here; this stub drops it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventTrigger : MonoBehaviour { }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        /// <summary>
        /// Hits every active graphic that takes raycasts, on an enabled canvas, whose rect holds the
        /// screen point (canvases in screen space); front-most first: higher canvas sorting order,
        /// then later in drawing order.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var corners = new Vector3[4];
            var drawOrder = SceneManager.scene.GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<Transform>(false)).ToList();
            var hits = new List<(int order, int index, GameObject go)>();
            for (int i = 0; i < drawOrder.Count; i++)
            {
                var t = drawOrder[i];
                var graphic = t.GetComponent<UI.Graphic>();
                var canvas = t.GetComponentsInParentIncludingSelf<Canvas>();
                if (!(t is RectTransform rt) || graphic == null || !graphic.enabled || !graphic.raycastTarget || canvas == null || !canvas.enabled) continue;
                rt.GetWorldCorners(corners);
                var r = new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
                if (r.Contains(eventData.position)) hits.Add((canvas.sortingOrder, i, t.gameObject));
            }
            raycastResults.AddRange(hits.OrderByDescending(h => h.order).ThenByDescending(h => h.index).Select(h => new RaycastResult { gameObject = h.go }));
        }
    }

    internal static class ParentSearch
    {
        internal static T GetComponentsInParentIncludingSelf<T>(this Transform t) where T : Component
        {
            for (; t != null; t = t.parent) { var c = t.GetComponent<T>(); if (c != null) return c; }
            return null;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public string text { get; set; } = "";
    }
}
