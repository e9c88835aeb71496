/*
 * Pairs an ITransformMemory with a target Transform; Apply takes no arguments and returns bool.
 */
using UnityEngine;

namespace zenvelin
{
    public interface ITransformMemoryWithTarget
    {
        Transform GetTarget();
        void SetTarget(Transform transform);
        ITransformMemory GetMemory();
        void SetMemory(ITransformMemory transform);
        bool Apply();
    }
}
