using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace zenvelin.sbr2
{
    public static class UtilsUniversalRenderPipelineAsset
    {
        /// <summary>
        /// Whether the main light casts shadows, on the current quality level's pipeline asset.
        /// </summary>
        public static bool CurrentMainLightCastShadows
        {
            get { return current.supportsMainLightShadows; }
            set { current.supportsMainLightShadows = value; }
        }

        static UniversalRenderPipelineAsset current
        {
            get { return QualitySettings.GetRenderPipelineAssetAt(QualitySettings.GetQualityLevel()) as UniversalRenderPipelineAsset; }
        }
    }
}
