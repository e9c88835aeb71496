using System;
using System.Collections.Generic;
using UnityEngine;

namespace zenvelin.sbr2
{
    public static class ExtensionsGame
    {
        public static Vector3 Average(List<Vector3> vectors)
        {
            var sum = Vector3.zero;
            foreach (var v in vectors)
                sum += v;
            return sum / vectors.Count;
        }

        /// <summary>
        /// Inserts the item before the first entry it compares greater than (compare answers 1), so
        /// a list built this way runs from greatest to smallest; equal entries keep their order.
        /// </summary>
        public static void InsertOrderedNonAlloc<T>(this List<T> list, T item, Func<T, T, int> compare)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (compare(item, list[i]) > 0)
                {
                    list.Insert(i, item);
                    return;
                }
            }
            list.Add(item);
        }

        public static void Shuffle<T>(this List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }
    }
}
