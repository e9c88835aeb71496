using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// The game's own debug buttons.
    /// </summary>
    public class GameDebug : MonoBehaviour
    {
        public GameObject GameDebugButtonsCtn;

        public void ToggleGameDebugButtons()
        {
            GameDebugButtonsCtn.SetActive(!GameDebugButtonsCtn.activeSelf);
        }
    }
}
