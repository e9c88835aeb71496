using System.Text;
using UnityEngine;
using zenvelin.sbr2.server;

namespace zenvelin.sbr2
{
    /// <summary>
    /// The app's root object: builds the input matrix and feeds it every frame, changes the quality
    /// level, and keeps the log of save game uploads.
    /// </summary>
    public class Main : MonoBehaviour
    {
        protected static Main instance;
        public static Main Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Utils.FindObjectInAllLoadedScenes<Main>(includeInactive: true);
                }
                return instance;
            }
        }

        protected StringBuilder saveGameUploadLog = new StringBuilder();
        public string SaveGameUploadLog { get { return saveGameUploadLog.ToString(); } }

        void Awake()
        {
            instance = this;
            InputMatrixProvider.InputMatrix.CreateMatrix();
        }

        void Update()
        {
            InputMatrixProvider.InputMatrix.ProcessInput();
        }

        public void AddToSaveGameUploadLog(string text)
        {
            saveGameUploadLog.Append(text);
        }

        public void OnSaveGameUploadComplete(Request request)
        {
            if (request.IsSuccess())
            {
                AddToSaveGameUploadLog("Upload succeeded.\n");
            }
            else
            {
                var serverError = request.Response != null ? request.Response.Error : null;
                AddToSaveGameUploadLog("Upload failed: " + request.Error + (string.IsNullOrEmpty(serverError) ? "" : " (" + serverError + ")") + ".\n");
            }
        }

        /// <summary>
        /// Sets the quality level without storing it in the save game, and tells every
        /// IQualityChanger.
        /// </summary>
        public void ChangeQualityIgnoringSaveGame(int qualityLevel)
        {
            QualitySettings.SetQualityLevel(qualityLevel, true);
            foreach (var changer in Utils.FindObjectsInAllLoadedScenes<IQualityChanger>(includeInactive: true))
            {
                changer.ChangeQualityLevel(qualityLevel);
            }
        }
    }
}
