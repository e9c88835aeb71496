using System;
using UnityEngine;

namespace zenvelin
{
    /// <summary>
    /// Base of the screens. A screen gets clicks, touches and keys from the input matrix while its
    /// input is enabled; GetUiStack says where it sits in the matrix. The handlers answer false
    /// (not consumed) unless a screen overrides them.
    /// </summary>
    public abstract class UiBaseForMatrix<T> : MonoBehaviour, IUiBaseForMatrix, IUiEventReceiver, IKeyEventReceiver, IInputMatrixReceiver where T : struct, Enum
    {
        /// <summary>
        /// Screens that don't say otherwise sit at the enum's default value.
        /// </summary>
        public virtual T GetUiStack()
        {
            return default(T);
        }

        public void SetActiveAndInput(bool active)
        {
            SetActiveVisually(active);
            SetInputEnabled(active);
        }

        public void SetActiveVisually(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetInputEnabled(bool enabled)
        {
            if (enabled)
                InputMatrixProvider.InputMatrix.Add(this, Convert.ToInt32(GetUiStack()));
            else
                InputMatrixProvider.InputMatrix.Remove(this);
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }

        public virtual void OnInputEnabled() { }
        public virtual void OnInputDisabled() { }

        public virtual bool OnKeyDown(KeyCode key) { return false; }
        public virtual bool OnKeyUp(KeyCode key) { return false; }
        public virtual bool OnPointerDown(GameObject target) { return false; }
        public virtual bool OnPointerUp(GameObject target) { return false; }
        public virtual bool OnPointerClick(GameObject target) { return false; }
        public virtual bool OnTouchStart(GameObject target) { return false; }
        public virtual bool OnTouchEnd(GameObject target) { return false; }
    }
}
