using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// A button the player can place; its place is saved as a rect.
    /// </summary>
    public class UiDragable : MonoBehaviour
    {
        /// <summary>
        /// x and y are the anchored position, z and w the size.
        /// </summary>
        public void SetRectData(Vector4 rectData)
        {
            var rect = (RectTransform)transform;
            rect.anchoredPosition = new Vector2(rectData.x, rectData.y);
            rect.sizeDelta = new Vector2(rectData.z, rectData.w);
        }
    }
}
