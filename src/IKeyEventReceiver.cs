using UnityEngine;

namespace zenvelin
{
    /// <summary>
    /// Key down and key up each return their own consume flag.
    /// </summary>
    public interface IKeyEventReceiver
    {
        /// <summary>
        /// Returns true if the key event was handled and shall be consumed.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        bool OnKeyDown(KeyCode key);

        /// <summary>
        /// Returns true if the key event was handled and shall be consumed.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        bool OnKeyUp(KeyCode key);
    }
}
