using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// How the game camera follows: speeds, the safe zone in viewport units, and the distance range.
    /// </summary>
    [CreateAssetMenu(fileName = "CameramanConfig", menuName = "ScriptableObjects/CameramanConfig", order = 2)]
    public class CameramanConfig : ScriptableObject
    {
        public float FollowSpeedPosition = 3f;
        public float MaxFollowSpeedPosition = 10f;
        public float FollowSpeedZoom = 2f;
        public float FollowSpeedChangeRevertDuration = 1f;
        public Vector2 SafeZoneMargins = new Vector2(0.15f, 0.15f);
        public float ExtraDistance = 5f;
        public float MinDistance = 10f;
        public float MaxDistance = 30f;
    }
}
