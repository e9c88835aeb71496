using UnityEngine;

namespace zenvelin
{
    /// <summary>
    /// Pointer and touch events arrive through separate calls, and each returns its own consume
    /// flag. Touch start and end are distinct from pointer down and up, so an implementer may
    /// receive both for one contact.
    /// </summary>
    public interface IUiEventReceiver
    {
        /// <summary>
        /// Returns true if the event was handled and shall be consumed.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        bool OnPointerDown(GameObject target);

        /// <summary>
        /// Returns true if the event was handled and shall be consumed.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        bool OnPointerUp(GameObject target);

        /// <summary>
        /// Returns true if the event was handled and shall be consumed.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        bool OnPointerClick(GameObject target);

        /// <summary>
        /// Returns true if the event was handled and shall be consumed.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        bool OnTouchStart(GameObject target);

        /// <summary>
        /// Returns true if the event was handled and shall be consumed.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        bool OnTouchEnd(GameObject target);
    }
}
