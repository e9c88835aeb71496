/*
 * A Unity component giving one access point to a Server for pings, player, save game, recording,
 * support, newsletter and event requests. Instance finds and caches the component tagged server.
 * The Server is created lazily from the Url field, and at that point the static OfflineMode is
 * read from Config. Ping and every method after it pass this component and a lambda to the
 * matching Server method and return the Request it gives back. On completion they hand only the
 * Request to the optional onComplete, dropping the Response. Within this class, IsOnline is
 * written only by UpdateIsOnline and SetupServer.
 */
using zenvelin.sbr2;
using zenvelin.sbr2.server;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace zenvelin.sbr2.server
{
    public class ServerAPI : MonoBehaviour
    {
        /// <summary>
        /// Holds the cached Server; read it through the Server property so that it is built first.
        /// </summary>
        protected Server server;
        /// <summary>
        /// A static cache of the found component, filled by the Instance getter.
        /// </summary>
        static protected ServerAPI instance;

        /// <summary>
        /// Holds the last result of UpdateIsOnline; SetupServer resets it to false, and Ping leaves
        /// it unchanged.
        /// </summary>
        public static bool IsOnline;
        /// <summary>
        /// Copied from Config.OFFLINE_MODE when the Server is built; while it is true,
        /// UpdateIsOnline sends nothing.
        /// </summary>
        public static bool OfflineMode;

        /// <summary>
        /// The server's address; the example and the tests point it at a local server.
        /// </summary>
        public string Url = "http://192.168.1.120/sbr2-server/sf/public/api/";

        /// <summary>
        /// The first read runs SetupServer, which also resets the static OfflineMode and IsOnline
        /// flags.
        /// </summary>
        protected Server Server
        {
            get
            {
                if (server == null)
                {
                    server = SetupServer();
                }
                return server;
            }
        }

        /// <summary>
        /// Returns the (cached) api instance.
        /// </summary>
        public static ServerAPI Instance
        {
            get
            {
                // Unity's overloaded == treats a destroyed component as null, so a destroyed
                // instance triggers a new search.
                if (instance == null)
                {
                    instance = Utils.FindObjectWithTag<ServerAPI>("server");
                }

                // Reading Server first forces SetupServer to run, so OfflineMode has already been
                // loaded from Config when it is tested. SetupServer never returns null, so this
                // warning is logged on every access while offline.
                if (instance.Server != null && OfflineMode)
                {
                    Debug.LogWarning("Server Api is in OFFLINE MODE.");
                }

                return instance;
            }
        }

        /// <summary>
        /// Calling this directly builds a Server that is not cached, yet it still overwrites the
        /// static OfflineMode and IsOnline.
        /// </summary>
        public Server SetupServer()
        {
            var server = new Server();
            server.ApiKey = "YOUR_API_KEY";
            // Uses the Url field as it stands when the Server is first built; later changes to Url
            // do not reach the cached Server.
            server.Url = Url;

            OfflineMode = Config.OFFLINE_MODE;
            IsOnline = false;

            return server;
        }

        /// <summary>
        /// In offline mode no request is sent and onComplete is never called. The returned
        /// RequestPing is already marked Finished, so code polling it stops at once.
        /// </summary>
        public Request UpdateIsOnline(Action<bool> onComplete = null, int timeoutInSec = 5)
        {
            if (OfflineMode)
            {
                IsOnline = false;
                var request = new RequestPing(null, null, null);
                request.Finished = true;
                return request;
            }

            // IsOnline follows request.IsSuccess(), not the Response, and onComplete, if given,
            // receives that same value. The default timeout here is 5 seconds, against 10 for
            // Ping.
            return Server.Ping(this, timeoutInSec, (Request request, Response response) =>
            {
                IsOnline = request.IsSuccess();
                if (onComplete != null)
                    onComplete(IsOnline);
            });
        }

        /// <summary>
        /// Unlike UpdateIsOnline, this ignores OfflineMode and never touches IsOnline; onComplete
        /// receives the Request to inspect.
        /// </summary>
        public Request Ping(Action<Request> onComplete = null, int timeoutInSec=10)
        {
            return Server.Ping(this, timeoutInSec, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request PlayerNew(string name, string uniqueId, string playerKey, Action<Request> onComplete = null)
        {
            // As in every wrapper below, the null check lets callers omit onComplete and keep the
            // returned Request instead.
            return Server.PlayerNew(this, name, uniqueId, playerKey, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        /// <summary>
        /// playerKey defaults to null here, whereas the other player calls require it.
        /// </summary>
        public Request PlayerNameGet(string uniqueId, string playerKey=null, Action<Request> onComplete = null)
        {
            return Server.PlayerNameGet(this, uniqueId, playerKey, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request PlayerNameSet(string uniqueId, string playerKey, string name, Action<Request> onComplete = null)
        {
            return Server.PlayerNameSet(this, uniqueId, playerKey, name, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request PlayerMessages(string uniqueId, string playerKey, Action<Request> onComplete = null)
        {
            return Server.PlayerMessages(this, uniqueId, playerKey, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request SaveGameGet(string uniqueId, string playerKey, Action<Request> onComplete = null)
        {
            return Server.SaveGameGet(this, uniqueId, playerKey, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request SaveGameSet(string uniqueId, string playerKey, bool ignoreIncrement, SaveGame saveGame, Action<Request> onComplete = null)
        {
            return Server.SaveGameSet(this, uniqueId, playerKey, ignoreIncrement, saveGame, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        // Recordings

        public Request RecordingSet(string uniqueId, string playerKey, string eventCohortUniqueId, Recording recording, Action<Request> onComplete = null)
        {
            // Forwards to Server.PlayerRecordingSet, with eventCohortUniqueId passed through
            // unchanged.
            return Server.PlayerRecordingSet(this, uniqueId, playerKey, eventCohortUniqueId, recording, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request RecordingGet(string uniqueId, string label, Recording.RecordingType type, string eventCohortUniqueId, Action<Request> onComplete = null)
        {
            return Server.PlayerRecordingGet(this, uniqueId, label, type, eventCohortUniqueId, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request RecordingHeaders(string uniqueId, Action<Request> onComplete = null)
        {
            // Passes null for the two Server arguments that follow uniqueId.
            return Server.PlayerRecordingHeaders(this, uniqueId, null, null, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request RecordingsDifficulty(string label, Recording.RecordingType type, float difficulty, bool headersOnly, Action<Request> onComplete = null)
        {
            return Server.RecordingsDifficulty(this, label, type, difficulty, headersOnly, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request RecordingsValue(string label, Recording.RecordingType type, int value, bool headersOnly, Action<Request> onComplete = null)
        {
            return Server.RecordingsValue(this, label, type, value, headersOnly, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        // Misc

        public Request SendSupportRequest(string email, string text, Action<Request> onComplete = null)
        {
            var appInfoJson = "{}";
            var deviceName = SystemInfo.deviceModel;
            // The JSON {} is encoded as UTF-8 bytes and then as Base64, so the server receives
            // e30=.
            var appInfoEncoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(appInfoJson));
            // The version sent is fixed in code, while the device model and OS come from
            // SystemInfo.
            var appVersion = "0.1";
            var deviceOperatingSystem = SystemInfo.operatingSystem;

            // Sends the same arguments as OldServerAPI.SendSupportRequest, but the result arrives
            // as a Request rather than as a success flag, data and error.
            return Server.SupportRequestNew(this, email, text, deviceName, appInfoEncoded, appVersion, deviceOperatingSystem, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request NewsletterNew(string email, string source, Action<Request> onComplete = null)
        {
            return Server.NewsletterNew(this, email, source, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        // Events

        public Request Events(Action<Request> onComplete = null)
        {
            // Takes no player identity, while the joining and cohort-id calls below also need the
            // player's uniqueId and playerKey.
            return Server.Events(this, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request EventJoin(string eventUniqueId, string uniqueId, string playerKey, Action<Request> onComplete = null)
        {
            return Server.EventJoin(this, eventUniqueId, uniqueId, playerKey, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request EventPlayerCohortId(string eventUniqueId, string uniqueId, string playerKey, Action<Request> onComplete = null)
        {
            return Server.EventPlayerCohortId(this, eventUniqueId, uniqueId, playerKey, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        public Request EventCohort(string eventUniqueId, string eventCohortUniqueId, Action<Request> onComplete = null)
        {
            return Server.EventCohort(this, eventUniqueId, eventCohortUniqueId, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        /// <summary>
        /// Reads with only the event and player ids, whereas the setter below also needs playerKey.
        /// </summary>
        public Request EventParticipationDataGet(string eventUniqueId, string playerUniqueId, Action<Request> onComplete = null)
        {
            return Server.EventParticipationDataGet(this, eventUniqueId, playerUniqueId, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }

        /// <summary>
        /// value, dataType and data are forwarded unchanged, with data typed only as object.
        /// </summary>
        public Request EventParticipationDataSet(string eventUniqueId, string playerUniqueId, string playerKey, int value, int dataType, object data, Action<Request> onComplete = null)
        {
            return Server.EventParticipationDataSet(this, eventUniqueId, playerUniqueId, playerKey, value, dataType, data, (req, res) => {
                if (onComplete != null)
                    onComplete(req);
            });
        }
    }
}
