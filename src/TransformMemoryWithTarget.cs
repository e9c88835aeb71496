/*
 * Pairs a transform with a memory of its state, so a batch of objects can be snapshotted and later
 * restored together. Target and memory can be swapped after construction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zenvelin
{
    public class TransformMemoryWithTarget : ITransformMemoryWithTarget
    {
        protected Transform target;
        protected ITransformMemory memory;

        public TransformMemoryWithTarget(Transform target, ITransformMemory memory)
        {
            this.target = target;
            this.memory = memory;
        }

        /// <summary>
        /// Remembers the current transform of each object.
        /// </summary>
        public static List<ITransformMemoryWithTarget> CreateFrom(GameObject[] gameObjects)
        {
            var memories = new List<ITransformMemoryWithTarget>();
            // A null array or a null entry throws here; each entry's memory is taken from its own
            // transform.
            foreach (var go in gameObjects)
                memories.Add(new TransformMemoryWithTarget(go.transform, TransformMemory.CreateFrom(go.transform)));
            return memories;
        }

        /// <summary>
        /// Puts every target back; true when all of them took their memory.
        /// </summary>
        public static bool Apply(List<ITransformMemoryWithTarget> memories)
        {
            bool success = true;
            foreach (var memory in memories)
                success &= memory.Apply();
            return success;
        }

        public Transform GetTarget() { return target; }
        public void SetTarget(Transform transform) { target = transform; }
        public ITransformMemory GetMemory() { return memory; }
        public void SetMemory(ITransformMemory memory) { this.memory = memory; }

        public bool Apply()
        {
            // A missing memory answers false; a null target is passed on, and ApplyTo answers
            // false for it.
            return memory != null && memory.ApplyTo(target);
        }
    }
}
