using TMPro;
using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Full screen loading overlay with a title and a text.
    /// </summary>
    public class CanvasLoadingScreen : MonoBehaviour
    {
        public TextMeshProUGUI TitleTf;
        public TextMeshProUGUI TextTf;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void SetText(string title, string text)
        {
            TitleTf.text = title;
            TextTf.text = text;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
