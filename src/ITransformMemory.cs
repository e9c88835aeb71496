/*
 * Applies stored transform data to a GameObject, Transform or RectTransform, each returning bool.
 */
using UnityEngine;

namespace zenvelin
{
    public interface ITransformMemory
    {
        bool ApplyTo(GameObject gameObject);
        bool ApplyTo(Transform target);
        bool ApplyTo(RectTransform target);
    }
}
