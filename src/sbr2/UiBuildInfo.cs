/*
 * Writes a build label with the version hash once on Awake, and on each enable shows or hides its
 * own object according to the save game's ShowBuildInfo flag.
 */
using TMPro;
using UnityEngine;

namespace zenvelin.sbr2
{
    public class UiBuildInfo : MonoBehaviour
    {
        public SaveGameProvider SaveGameProvider;
        public TextMeshProUGUI  BuildHashTf;

        public void Awake()
        {
            BuildHashTf.text = "PRE ALPHA build: " + Config.GetVersionHash();
        }

        public void OnEnable()
        {
            gameObject.SetActive(SaveGameProvider.SaveGame.ShowBuildInfo);
        }
    }
}
