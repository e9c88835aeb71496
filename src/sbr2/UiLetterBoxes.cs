using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// The black bars above and below the screen.
    /// </summary>
    public class UiLetterBoxes : MonoBehaviour
    {
        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
