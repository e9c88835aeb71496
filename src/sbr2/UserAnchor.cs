using System;
using System.IO;
using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Identity pair that links this device to a server save. It is stored both as a file and in
    /// PlayerPrefs so that either copy can restore it.
    /// </summary>
    [CreateAssetMenu(fileName = "DEBUG-UserAnchor", menuName = "ScriptableObjects/DEBUG-UserAnchor", order = 2)]
    public class UserAnchor : ScriptableObject
    {
        /// <summary>
        /// Used both as the file name under persistentDataPath and as the PlayerPrefs key.
        /// </summary>
        public const string FILENAME = "anchor.json";

        public override string ToString()
        {
            return UniqueId + "," + PlayerKey;
        }


        #region Meta attributes

        /// <summary>
        /// 'Meta Information'. 
        /// A unique identifier for a user. 
        /// Can be assigned by the game (might be based on local devide information) or by server (new/restore).
        /// (Similar to 'CustomId' of Playfab)
        /// (Similar to 'DeviceId' of Unity Cloud Save)
        /// </summary>
        public string UniqueId;

        /// <summary>
        /// 'Meta Information'
        /// Managed by server.
        /// a (hopefully) unique access token used to allow users to overwrite their savegames by uniqueId if they change device or don't store savegames.
        /// </summary>
        public string PlayerKey;

        #endregion



        #region Management

        /// <summary>
        /// Clearing makes IsValid false, which stops uploads and makes Download throw until new
        /// values are set.
        /// </summary>
        public void Reset(bool delete)
        {
            UniqueId = null;
            PlayerKey = null;

            if(delete)
            {
                DeleteFromDiskAndPrefs();
            }
        }

        /// <summary>
        /// Both parts are needed; an id without a key, or the reverse, counts as no account link.
        /// </summary>
        public bool IsValid()
        {
            return !string.IsNullOrEmpty(UniqueId) && !string.IsNullOrEmpty(PlayerKey);
        }


        public static string GetPersistentFilePath()
        {
            return Application.persistentDataPath + "/" + FILENAME;
        }


        /// <summary>
        /// Writes to disk first, then to PlayerPrefs. Only the disk result is returned, so a prefs
        /// failure goes unreported.
        /// </summary>
        public bool SaveToDiskAndPrefs()
        {
            bool savedToDisk = saveToDisk();
            saveToPrefs();
            return savedToDisk;
        }

        /// <summary>
        /// Loads the anchor from disk or prefs. Fist tries disk (supposedly more secure) and then tries
        /// prefs (backup in case disk did not work).
        /// </summary>
        /// <returns>True if either disk or prefs loading succeeded.</returns>
        public bool LoadFromDiskOrPrefs()
        {
            // Prefs are read only when the file is missing or unreadable; a present file always
            // wins, even if the two copies differ.
            bool success = loadFromDisk();
            if (!success)
            {
                success = loadFromPrefs();
            }
            return success;
        }

        /// <summary>
        /// The return value reflects only the disk side; a missing file still counts as success.
        /// </summary>
        public bool DeleteFromDiskAndPrefs()
        {
            bool deleteFromDiskSuccess = deleteFromDisk();
            deleteFromPrefs();
            return deleteFromDiskSuccess;
        }


        /// <summary>
        /// Every storage helper swallows exceptions and returns false, so callers can only learn
        /// that a step failed, not why.
        /// </summary>
        protected bool saveToPrefs()
        {
            try
            {
                if (!string.IsNullOrEmpty(FILENAME))
                {
                    string contents = JsonUtility.ToJson(this);
                    PlayerPrefs.SetString(FILENAME, contents);
                    return true;
                }
            }
            catch (System.Exception)
            {
                // silence
            }
            return false;
        }

        protected bool loadFromPrefs()
        {
            try
            {
                if (!string.IsNullOrEmpty(FILENAME) && PlayerPrefs.HasKey(FILENAME))
                {
                    // Overwrites only the fields present in the stored JSON; the rest keep their
                    // current values.
                    JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(FILENAME, ""), this);
                    return true;
                }
            }
            catch (System.Exception)
            {
                // silence
            }

            return false;
        }

        protected bool deleteFromPrefs()
        {
            try
            {
                if (!string.IsNullOrEmpty(FILENAME))
                {
                    PlayerPrefs.DeleteKey(FILENAME);
                    return true;
                }
            }
            catch (System.Exception)
            {
                // silence
            }
            return false;
        }

        protected bool saveToDisk()
        {
            try
            {
                if (!string.IsNullOrEmpty(FILENAME))
                {
                    var path = GetPersistentFilePath();
                    string contents = JsonUtility.ToJson(this);
                    File.WriteAllText(path, contents);
                    return true;
                }
            }
            catch (System.Exception)
            {
                // silence
            }

            return false;
        }

        protected bool loadFromDisk()
        {
            try
            {
                if (!string.IsNullOrEmpty(FILENAME))
                {
                    var path = GetPersistentFilePath();
                    if (File.Exists(path))
                    {
                        JsonUtility.FromJsonOverwrite(File.ReadAllText(path), this);
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                // silence
            }

            return false;
        }

        protected bool deleteFromDisk()
        {
            try
            {
                if (!string.IsNullOrEmpty(FILENAME))
                {
                    var path = GetPersistentFilePath();
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }

                    // Returns true when no file exists, so deleting twice still succeeds.
                    return true;
                }
            }
            catch (System.Exception)
            {
                // silence
            }

            return false;
        }


        /// <summary>
        /// Changes this instance: it loads the disk copy, then the prefs copy, then reruns the
        /// normal load order so the fields end up as a regular load would leave them.
        /// </summary>
        public string ToStringDebug()
        {
            // load from disk
            loadFromDisk();
            string text = "disk: " + UniqueId + "," + PlayerKey;

            // load from prefs
            loadFromPrefs();
            text += "\nprefs: " + UniqueId + "," + PlayerKey;

            LoadFromDiskOrPrefs();
            
            return text;
        }

        #endregion


    }
}
