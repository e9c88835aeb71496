using TMPro;
using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Debug panel for the server: shows Main's save game upload log when it opens; a click on the
    /// panel closes it.
    /// </summary>
    public class UiDebugServerCtn : UiBaseForMatrix<UiStack>
    {
        public TextMeshProUGUI SaveGameUploadLogTf;

        public override UiStack GetUiStack()
        {
            return UiStack.Debug;
        }

        public void OnEnable()
        {
            var log = Main.Instance.SaveGameUploadLog;
            SaveGameUploadLogTf.text = string.IsNullOrEmpty(log) ? "No save game uploads yet." : log;
        }

        public override bool OnPointerClick(GameObject target)
        {
            if (!target.transform.IsChildOf(transform))
                return false;

            SetActiveAndInput(false);
            return true;
        }
    }
}
