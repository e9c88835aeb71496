/*
 * Draws debug shapes for the scene view; the circle is approximated by a closed polygon of 16
 * lines.
 */
using UnityEngine;

namespace zenvelin.sbr2
{
    public static class UtilsDebug
    {
        /// <summary>
        /// Draws a circle in the xy plane from 16 debug lines.
        /// </summary>
        public static void DrawCircle(Vector3 center, float radius, Color color)
        {
            const int segments = 16;
            for (int i = 0; i < segments; i++)
            {
                // Each segment spans 2π/16, 22.5 degrees; the last ends at 2π, on the first point,
                // which closes the loop.
                float a0 = i * 2 * Mathf.PI / segments, a1 = (i + 1) * 2 * Mathf.PI / segments;
                Debug.DrawLine(center + new Vector3(Mathf.Cos(a0), Mathf.Sin(a0)) * radius, center + new Vector3(Mathf.Cos(a1), Mathf.Sin(a1)) * radius, color);
            }
        }
    }
}
