using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// A checkbox whose check mark shows while it is checked.
    /// </summary>
    public class UiCheckbox : MonoBehaviour
    {
        public GameObject CheckMark;

        public bool Checked
        {
            get { return CheckMark.activeSelf; }
            set { CheckMark.SetActive(value); }
        }
    }
}
