using System.Globalization;
using UnityEngine;

namespace zenvelin.sbr2
{
    public static class UtilsGame
    {
        public static string FormatNumber(float number, int decimals)
        {
            return number.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Puts the key's name in place of {key}, in bold when highlight.
        /// </summary>
        public static string ReplaceKeysInText(string text, KeyCode key, bool highlight)
        {
            var name = key.ToString();
            return text.Replace("{key}", highlight ? "<b>" + name + "</b>" : name);
        }
    }
}
