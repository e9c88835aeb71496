using UnityEngine;

namespace zenvelin.sbr2
{
    public static class UtilsColor
    {
        /// <summary>
        /// Perceived brightness from 0 (black) to 1 (white).
        /// </summary>
        public static float Brightness(Color color)
        {
            return Mathf.Sqrt(0.299f * color.r * color.r + 0.587f * color.g * color.g + 0.114f * color.b * color.b);
        }
    }
}
