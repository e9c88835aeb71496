using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Holds the data of the running app that is not saved.
    /// </summary>
    [CreateAssetMenu(fileName = "RuntimeDataProvider", menuName = "ScriptableObjects/RuntimeDataProvider", order = 1)]
    public class RuntimeDataProvider : ScriptableObject
    {
        public RuntimeData Data = new RuntimeData();
    }

    public class RuntimeData
    {
        public bool ShowInGameHUDs = true;
        public UiGameChallenges.Challenge AlphaChallenge;
    }
}
