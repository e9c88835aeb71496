/*
 * Turns each frame's Input state into key, touch and pointer events and routes each one through a
 * single dispatch loop over the registered receivers. Nothing is dispatched until CreateMatrix
 * runs, and calling it again drops every receiver without calling OnInputDisabled on any of them.
 * Between frames it remembers the object each finger and the mouse went down on, so end and up
 * events reach that object. InputMatrixProvider holds one shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace zenvelin
{
    /// <summary>
    /// Hands the frame's keys, pointer and touch events to the receivers whose input is enabled,
    /// lowest layer (top of the UI stack) first, the latest added first within a layer, until one
    /// answers true. Targets are the UI objects under the pointer or touch.
    /// </summary>
    public class InputMatrix
    {
        /// <summary>
        /// Receivers are stored with their layer. Add puts each new one at the front, and the
        /// OrderBy in dispatch is stable, so within one layer the latest added comes first.
        /// </summary>
        protected readonly List<(IInputMatrixReceiver receiver, int layer)> receivers = new List<(IInputMatrixReceiver, int)>();
        protected bool hasMatrix;
        protected GameObject pointerDownTarget;
        protected readonly Dictionary<int, GameObject> touchTargets = new Dictionary<int, GameObject>();
        protected static readonly KeyCode[] keys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

        public bool HasMatrix()
        {
            return hasMatrix;
        }

        /// <summary>
        /// Starts an empty matrix.
        /// </summary>
        public void CreateMatrix()
        {
            receivers.Clear();
            touchTargets.Clear();
            pointerDownTarget = null;
            hasMatrix = true;
        }

        public void Add(IInputMatrixReceiver receiver, int layer)
        {
            // A receiver that is already present is ignored, whatever its layer, and gets no
            // second OnInputEnabled.
            if (receivers.Any(r => r.receiver == receiver))
                return;
            receivers.Insert(0, (receiver, layer));
            receiver.OnInputEnabled();
        }

        public void Remove(IInputMatrixReceiver receiver)
        {
            if (receivers.RemoveAll(r => r.receiver == receiver) > 0)
                receiver.OnInputDisabled();
        }

        public bool Contains(IInputMatrixReceiver receiver)
        {
            return receivers.Any(r => r.receiver == receiver);
        }

        protected bool dispatch<TReceiver>(Func<TReceiver, bool> handle) where TReceiver : class
        {
            // The sorted copy lets a handler add or remove receivers mid-dispatch, and the
            // Contains check skips one removed by an earlier handler in the same pass. With A on
            // layer 2, then B and C on layer 0 added in that order, the dispatch order is C, B, A.
            foreach (var (receiver, _) in receivers.OrderBy(r => r.layer).ToList())
            {
                if (Contains(receiver) && receiver is TReceiver target && handle(target))
                    return true;
            }
            return false;
        }

        protected static GameObject targetAt(Vector2 position)
        {
            // ~0 is a mask with every layer bit set.
            return Utils.GetFirstUiAtPos(position, ~0);
        }

        public void ProcessInput()
        {
            if (!hasMatrix)
                return;

            foreach (var key in keys)
            {
                if (Input.GetKeyDown(key))
                    dispatch<IKeyEventReceiver>(r => r.OnKeyDown(key));
                if (Input.GetKeyUp(key))
                    dispatch<IKeyEventReceiver>(r => r.OnKeyUp(key));
            }

            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    var target = targetAt(touch.position);
                    // The target is stored even when nothing is hit, so the finger's end finds an
                    // entry. End events go to the object the touch began on, not the one under it
                    // at the end.
                    touchTargets[touch.fingerId] = target;
                    if (target != null)
                        dispatch<IUiEventReceiver>(r => r.OnTouchStart(target));
                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    touchTargets.TryGetValue(touch.fingerId, out var target);
                    touchTargets.Remove(touch.fingerId);
                    if (target != null)
                        dispatch<IUiEventReceiver>(r => r.OnTouchEnd(target));
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                pointerDownTarget = targetAt(Input.mousePosition);
                var target = pointerDownTarget;
                if (target != null)
                    dispatch<IUiEventReceiver>(r => r.OnPointerDown(target));
            }

            if (Input.GetMouseButtonUp(0))
            {
                var target = targetAt(Input.mousePosition);
                var downTarget = pointerDownTarget;
                pointerDownTarget = null;
                if (downTarget != null)
                    dispatch<IUiEventReceiver>(r => r.OnPointerUp(downTarget));
                // The up event goes to the object pressed on, and a click follows only when the
                // release lands on that same object.
                if (target != null && target == downTarget)
                    dispatch<IUiEventReceiver>(r => r.OnPointerClick(target));
            }
        }
    }

    public static class InputMatrixProvider
    {
        public static InputMatrix InputMatrix { get; } = new InputMatrix();
    }
}
