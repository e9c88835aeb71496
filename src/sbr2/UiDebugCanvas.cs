/*
 * Canvas that the debug button bar can hide or show. One created while debug canvases are hidden
 * starts disabled and registers itself, so the next restore click turns it back on.
 */
using UnityEngine;

namespace zenvelin.sbr2
{
    [RequireComponent(typeof(Canvas))]
    public class UiDebugCanvas : MonoBehaviour
    {
        protected Canvas canvas;
        public Canvas Canvas {
            get {
                if(canvas == null)
                {
                    canvas = GetComponent<Canvas>();
                }
                return canvas;
            }
        }

        public void SetVisible(bool visible)
        {
            Canvas.enabled = visible;
        }

        private void Awake()
        {
            if (!UiDebugButtons.ShowDebugCanvases)
            {
                SetVisible(UiDebugButtons.ShowDebugCanvases);
                UiDebugButtons.HiddenDebugCanvases.Add(this);
            }
        }
    }
}
