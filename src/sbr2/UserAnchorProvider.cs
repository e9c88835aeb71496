using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Owns the one UserAnchor instance shared by SaveGameProvider and others, and loads it lazily
    /// from disk or prefs.
    /// </summary>
    [CreateAssetMenu(fileName = "UserAnchorProvider", menuName = "ScriptableObjects/UserAnchorProvider", order = 1)]
    public class UserAnchorProvider : ScriptableObject
    {
        protected UserAnchor _loadedAnchor;

        [Tooltip("EDITOR ONLY: Always TRUE if not in editor. Check to load the file 'FileName' from disk instead of using the anchor Asset referenced in 'AnchorAsset'.")]
        [SerializeField]
        protected bool editorLoadFromDisk = true;

        /// <summary>
        /// The anchor to use in the editor if <see cref="LoadFromDisk"/> is false.
        /// </summary>
        [SerializeField]
        protected UserAnchor UserAnchorAsset;

        /// <summary>
        /// Always true as written, so UserAnchorAsset is never returned from the getter.
        /// </summary>
        public bool LoadFromDisk
        {
            get
            {
                return true;
            }
        }

        public UserAnchor UserAnchor
        {
            get
            {
                if (LoadFromDisk)
                {
                    // A failed load still caches the empty instance, so IsValid stays false until
                    // something sets and saves new values.
                    if (_loadedAnchor == null)
                    {
                        _loadedAnchor = UserAnchor.CreateInstance<UserAnchor>();
                        _loadedAnchor.LoadFromDiskOrPrefs();
                    }

                    return _loadedAnchor;
                }

                return UserAnchorAsset;
            }
        }

        /// <summary>
        /// Store the changes made to the anchor instance.
        /// </summary>
        /// <returns></returns>
        public bool DoSave()
        {
            // only save if loading from disk.
            // When directly editing the asset always use "Ctrl"+"S" to save your changes!
            if(LoadFromDisk)
                return UserAnchor.SaveToDiskAndPrefs();

            return true;
        }

        /// <summary>
        /// Resets the user anchor data (without deleting the anchor file). If 'delete' is true then all anchor data gets deleted.
        /// </summary>
        public void DoReset(bool delete)
        {
            if (UserAnchorAsset != null)
                UserAnchorAsset.Reset(delete);

            if (_loadedAnchor != null)
                _loadedAnchor.Reset(delete);
        }
    }
}
