using UnityEngine;
using UnityEngine.UI;

namespace zenvelin
{
    public static class ExtensionsUnity
    {
        public static void SetColorAlpha(this Image image, float alpha)
        {
            var color = image.color;
            color.a = alpha;
            image.color = color;
        }

        public static void SetColorWithoutChangingAlpha(this Image image, Color color)
        {
            color.a = image.color.a;
            image.color = color;
        }

        /// <summary>
        /// Takes hue and saturation from the colour and keeps the image's brightness; the alpha is
        /// kept too when keepAlpha, else it comes from the colour.
        /// </summary>
        public static void SetColorHueAndSaturation(this Image image, Color color, bool keepAlpha)
        {
            Color.RGBToHSV(color, out var h, out var s, out _);
            Color.RGBToHSV(image.color, out _, out _, out var v);
            var result = Color.HSVToRGB(h, s, v);
            result.a = keepAlpha ? image.color.a : color.a;
            image.color = result;
        }

        public static void SetAnchoredPosY(this Transform transform, float y)
        {
            var rect = (RectTransform)transform;
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, y);
        }

        public static void SetLocalScaleUniform(this Transform transform, float scale)
        {
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
