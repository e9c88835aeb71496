using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Selects a child for keyboard and pad input when either is connected; touch needs no
    /// selection.
    /// </summary>
    public class UiSelectionHelperControlAware : MonoBehaviour
    {
        public void OnEnable()
        {
            if (EventSystem.current == null || Utils.DetectActiveControl() == 0)
                return;

            var button = GetComponentInChildren<Button>(false);
            EventSystem.current.SetSelectedGameObject(button != null ? button.gameObject : null);
        }
    }
}
