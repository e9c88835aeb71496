using UnityEngine;

namespace zenvelin.sbr2
{
    public static class UtilsInput
    {
        /// <summary>
        /// Escape, Backspace or the pad's B button.
        /// </summary>
        public static bool IsBackKey(KeyCode key)
        {
            return key == KeyCode.Escape || key == KeyCode.Backspace || key == KeyCode.JoystickButton1;
        }

        /// <summary>
        /// Return, the keypad's Enter, Space or the pad's A button.
        /// </summary>
        public static bool IsConfirmKey(KeyCode key)
        {
            return key == KeyCode.Return || key == KeyCode.KeypadEnter || key == KeyCode.Space || key == KeyCode.JoystickButton0;
        }
    }
}
