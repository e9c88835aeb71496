using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// The menu's tab bar.
    /// </summary>
    public class UiTabBar : MonoBehaviour
    {
        public enum TabId { LastOpened }
    }
}
