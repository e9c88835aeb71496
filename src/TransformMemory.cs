/*
 * Snapshots a transform's local state so it can later be written back to the same transform or
 * another one. CreateFrom reads the values. The ApplyTo overloads route by target type: a
 * GameObject goes to its transform, and a transform that is really a RectTransform takes the
 * layout path. That path writes the layout fields and keeps the target's own x and y of
 * localPosition.
 */
using UnityEngine;

namespace zenvelin
{
    /// <summary>
    /// A transform's local position, rotation and scale, and for a RectTransform its layout.
    /// </summary>
    public class TransformMemory : ITransformMemory
    {
        protected Vector3 localPosition;
        protected Quaternion localRotation;
        protected Vector3 localScale;
        /// <summary>
        /// Set only by CreateFrom when the source was a RectTransform; the layout fields below hold
        /// taken values only then.
        /// </summary>
        protected bool isRect;
        protected Vector2 anchorMin, anchorMax, pivot, sizeDelta, anchoredPosition;

        public static TransformMemory CreateFrom(Transform transform)
        {
            var memory = new TransformMemory
            {
                localPosition = transform.localPosition,
                localRotation = transform.localRotation,
                localScale = transform.localScale,
            };

            if (transform is RectTransform rect)
            {
                memory.isRect = true;
                memory.anchorMin = rect.anchorMin;
                memory.anchorMax = rect.anchorMax;
                memory.pivot = rect.pivot;
                memory.sizeDelta = rect.sizeDelta;
                memory.anchoredPosition = rect.anchoredPosition;
            }

            return memory;
        }

        public bool ApplyTo(GameObject gameObject)
        {
            // Unity's overloaded == treats a destroyed GameObject as null, so one of those also
            // returns false.
            return gameObject != null && ApplyTo(gameObject.transform);
        }

        public bool ApplyTo(Transform target)
        {
            if (target == null)
                return false;

            // Overloads are chosen at compile time, so a RectTransform typed as Transform lands
            // here; this runtime test sends it to the layout path, where a memory taken from a
            // plain Transform fails.
            if (target is RectTransform rect)
                return ApplyTo(rect);

            target.localPosition = localPosition;
            target.localRotation = localRotation;
            target.localScale = localScale;
            return true;
        }

        /// <summary>
        /// Fails for a memory taken from a plain Transform.
        /// </summary>
        public bool ApplyTo(RectTransform target)
        {
            if (target == null || !isRect)
                return false;

            target.anchorMin = anchorMin;
            target.anchorMax = anchorMax;
            target.pivot = pivot;
            target.sizeDelta = sizeDelta;
            target.localRotation = localRotation;
            target.localScale = localScale;
            target.anchoredPosition = anchoredPosition;
            // anchoredPosition settles x and y and is written after anchors, pivot and size
            // because it is measured against them; only z comes back from the stored
            // localPosition.
            target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, localPosition.z);
            return true;
        }
    }
}
