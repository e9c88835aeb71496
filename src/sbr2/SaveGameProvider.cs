/*
 * Provides one shared SaveGame instance and moves it between local storage and the server. The
 * SaveGame property loads the instance lazily from FileName and caches it. Persist writes it
 * locally, and Delete removes the file and drops the cache. Download and the Upload overloads need
 * a valid UserAnchor from UserAnchorProvider. Download overwrites the cached save with server
 * data, and the upload paths report every finished request to Main.OnSaveGameUploadComplete.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace zenvelin.sbr2
{
    [CreateAssetMenu(fileName = "SaveGameProvider", menuName = "ScriptableObjects/SaveGameProvider", order = 1)]
    public class SaveGameProvider : ScriptableObject
    {
        /// <summary>
        /// Name of the save file used when loading and deleting.
        /// </summary>
        public string FileName;

        /// <summary>
        /// Cached save game; null until first access, and again after Delete.
        /// </summary>
        protected SaveGame _loadedSaveGame;

        [Tooltip("EDITOR ONLY: Always TRUE if not in editor. Check to load the file 'FileName' from disk instead of using the savegame Asset referenced in 'SaveGameAsset'.")]
        [SerializeField]
        protected bool editorLoadFromDisk = true;

        /// <summary>
        /// The savegame to use in the editor if <see cref="LoadFromDisk"/> is false.
        /// If it does not contain any data then default data is generated.
        /// </summary>
        [SerializeField]
        protected SaveGame SaveGameAsset;

        [SerializeField]
        protected UserAnchorProvider UserAnchorProvider;

        /// <summary>
        /// Returns true regardless of editorLoadFromDisk, so SaveGame takes the disk-loading
        /// branch.
        /// </summary>
        public bool LoadFromDisk
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// All callers share this one instance; changes made through it are what Persist and the
        /// uploads write out.
        /// </summary>
        public SaveGame SaveGame
        {
            get
            {
                if (LoadFromDisk)
                {
                    // The first access creates the instance and loads FileName into it; later
                    // accesses return the same object.
                    if (_loadedSaveGame == null)
                    {
                        _loadedSaveGame = SaveGame.CreateInstance<SaveGame>();
                        _loadedSaveGame.Load(FileName);
                    }

                    return _loadedSaveGame;
                }

                // load a default
                if(!SaveGameAsset.Initialized)
                {
                    SaveGameAsset.Init();
                }
                return SaveGameAsset;
            }
        }

        /// <summary>
        /// Swaps in a new SaveGame instance without loading any file; it is not persisted until
        /// Persist is called.
        /// </summary>
        public void CreateNew()
        {
            if (LoadFromDisk)
            {
                _loadedSaveGame = SaveGame.CreateInstance<SaveGame>();
            }
        }

        /// <summary>
        /// Saves whatever SaveGame returns, loading it first if nothing is cached yet.
        /// </summary>
        public bool Persist()
        {
            return  SaveGame.Save(null, true, LoadFromDisk);
        }

        /// <summary>
        /// Uses the cached instance directly, so SaveGame must have been accessed before this is
        /// called.
        /// </summary>
        public bool Delete()
        {
            if(LoadFromDisk)
            {
                var deletionSucceeded = _loadedSaveGame.DeleteFromDisk(FileName);
                // Clearing the cache makes the next SaveGame access create a new instance and load
                // FileName again.
                _loadedSaveGame = null;
                return deletionSucceeded;
            }

            return true;
        }

        /// <summary>
        /// Returns the request in every case that does not throw: failed if already cancelled,
        /// unfinished if cancelled while waiting, or finished. The save game is overwritten only
        /// when the decoded payload is longer than 100 characters.
        /// </summary>
        public async Task<zenvelin.sbr2.server.SaveGameGetRequest> Download(CancellationToken ct)
        {
            zenvelin.sbr2.server.SaveGameGetRequest request = new server.SaveGameGetRequest();

            // Cancellation before starting returns a new request marked RequestFailed without
            // contacting the server.
            if (ct.IsCancellationRequested)
            {
                request.SetRequestError(zenvelin.sbr2.server.RequestError.RequestFailed);
                return request;
            }

            if (UserAnchorProvider.UserAnchor.IsValid())
            {
                // Called before the server request is sent.
                SaveGame.AddToIncrement(1);

                var anchor = UserAnchorProvider.UserAnchor;
                request = zenvelin.sbr2.server.ServerAPI.Instance.SaveGameGet(anchor.UniqueId, anchor.PlayerKey) as zenvelin.sbr2.server.SaveGameGetRequest;
                // Polls once per Task.Yield until the request finishes; cancellation returns the
                // request without changing the save game.
                while (!request.Finished)
                {
                    if (ct.IsCancellationRequested)
                    {
                        return request;
                    }

                    await Task.Yield();
                }

                var data = request.GetData<zenvelin.sbr2.server.SaveGameGetData>();
                if (data != null)
                {
                    try
                    {
                        string json = zenvelin.sbr2.server.Request.Base64Decode(data.data);
                        // Shorter payloads leave the local save game untouched, and the request is
                        // still returned.
                        if(json.Length > 100)
                        {
                            // FromJsonOverwrite only sets fields present in the json, so resetting
                            // first keeps old local values from surviving in fields the server
                            // data lacks.
                            SaveGame.Reset(setStartingDefaults: true); // reset and set starting valus because we don't know if they will be part of the json
                            JsonUtility.FromJsonOverwrite(json, SaveGame);
                            return request;
                        }
                    }
                    catch (System.Exception e)
                    {
                        request.Response.Error = "decodingFailedOnClient";
                        request.Response.ErrorMessage = "Savegame decode failure! Error: " + e.Message;
                        Debug.LogError("Savegame decode failure! Error: " + e.Message);
                    }
                }


            }
            else
            {
                // Unlike Upload, an invalid anchor is an exception here rather than a failed
                // result.
                throw new Exception("Tried to download savegame with invalid anchor!");
            }

            return request;
        }

        /// <summary>
        /// Uploads the savegame. Returns false if cancelled, offline or if the local anchor is invalid.
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="ignoreIncrement"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public async Task<bool> Upload(CancellationToken ct, bool ignoreIncrement = false, string reason = null)
        {
            // The attempt is logged before any check, so cancelled, offline and invalid-anchor
            // attempts also appear in the upload log.
            if(!string.IsNullOrEmpty(reason))
            {
                Main.Instance.AddToSaveGameUploadLog("Attempting upload because: " + reason + "\n");
            }
            else
            {
                Main.Instance.AddToSaveGameUploadLog("Attempting upload without reason.\n");
            }

            // Each early exit returns false without calling OnSaveGameUploadComplete.
            if (ct.IsCancellationRequested)
                return false;

            if (zenvelin.sbr2.server.ServerAPI.OfflineMode)
                return false;

            if (UserAnchorProvider.UserAnchor.IsValid())
            {
                var anchor = UserAnchorProvider.UserAnchor;
                // ignoreIncrement is passed through to the server call together with the current
                // SaveGame.
                zenvelin.sbr2.server.Request request = zenvelin.sbr2.server.ServerAPI.Instance.SaveGameSet(anchor.UniqueId, anchor.PlayerKey, ignoreIncrement, SaveGame);
                while (!request.Finished)
                {
                    if (ct.IsCancellationRequested)
                    {
                        return false;
                    }

                    await Task.Yield();
                }

                // Reported only after the request finishes; a cancellation while waiting skips
                // this.
                Main.Instance.OnSaveGameUploadComplete(request);

                bool success = request.IsSuccess();
                return success;
            }

            return false;
        }

        /// <summary>
        /// Same as <see cref="Upload(bool, Action{zenvelin.sbr2.server.Request}, string)"/> but without callback.
        /// </summary>
        /// <param name="reason"></param>
        public void Upload(string reason)
        { 
            // Runs with ignoreIncrement false and without a completion callback.
            Upload(false, null, reason);
        }

        /// <summary>
        /// The increment is only updated if this upload was not triggered automatically (i.e. ignoreIncrement=false).
        /// </summary>
        /// <param name="ignoreIncrement"></param>
        /// <param name="onComplete"></param>
        /// <param name="reason"></param>
        public void Upload(bool ignoreIncrement = false, System.Action<zenvelin.sbr2.server.Request> onComplete = null, string reason = null)
        {
            // Unlike the async overload, nothing is logged when no reason is given.
            if (!string.IsNullOrEmpty(reason))
            {
                Main.Instance.AddToSaveGameUploadLog("Attempting upload because: " + reason + "\n");
            }

            // In offline mode it returns without calling onComplete or OnSaveGameUploadComplete.
            if (zenvelin.sbr2.server.ServerAPI.OfflineMode)
                return;

            if (UserAnchorProvider.UserAnchor.IsValid())
            {
                var anchor = UserAnchorProvider.UserAnchor;
                zenvelin.sbr2.server.ServerAPI.Instance.SaveGameSet(anchor.UniqueId, anchor.PlayerKey, ignoreIncrement, SaveGame, (req) => {

                    if (onComplete != null)
                        onComplete(req);

                    Main.Instance.OnSaveGameUploadComplete(req);
                });
            }
            else
            {
                // An invalid anchor still produces a completion: a request marked
                // InvalidParameters is passed to onComplete and to Main, just like a real server
                // result.
                var request = new zenvelin.sbr2.server.SaveGameSetRequest(null);
                request.SetRequestError(zenvelin.sbr2.server.RequestError.InvalidParameters);
                if (onComplete != null)
                    onComplete(request);
                
                Main.Instance.OnSaveGameUploadComplete(request);
            }
        }
    }
}
