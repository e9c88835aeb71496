/*
 * Keeps a sliding window of the latest values and caches their mean. Enqueue doesn't refresh the
 * mean, so call UpdateAverage before reading Average.
 */
using System.Collections.Generic;

namespace zenvelin.sbr2
{
    /// <summary>
    /// The last values up to a capacity; Average() returns what UpdateAverage last computed.
    /// </summary>
    public class FloatAverageQueue
    {
        protected readonly int capacity;
        protected readonly Queue<float> values;
        protected float average;

        public FloatAverageQueue(int capacity)
        {
            this.capacity = capacity;
            values = new Queue<float>(capacity);
        }

        public void Enqueue(float value)
        {
            values.Enqueue(value);
            // Drops the oldest values: with capacity 3, enqueuing 1, 2, 3, 4 leaves 2, 3, 4, which
            // UpdateAverage turns into 3.
            while (values.Count > capacity)
                values.Dequeue();
        }

        public void UpdateAverage()
        {
            float sum = 0;
            foreach (var value in values)
                sum += value;
            average = values.Count > 0 ? sum / values.Count : 0;
        }

        public float Average()
        {
            return average;
        }
    }
}
