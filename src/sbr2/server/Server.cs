/*
 * Turns each backend call into a public method that builds the matching Request subclass from the
 * current Url, ApiKey and Version, attaches the call's arguments as string parameters, and hands
 * the result to send. Every public method returns the Request it built, so a caller can keep it
 * and later read its Response. Arguments are converted to text here: enums as their integer,
 * booleans as "1" or "0", floats through Utils.FloatToString, and objects as JsonUtility JSON.
 * Ping is the only call that takes its own timeout; every other call uses DefaultTimeoutInSec.
 */
using UnityEngine;

namespace zenvelin.sbr2.server
{
    /// <summary>
    /// Builds each request with its parameters, sends it from the given MonoBehaviour as a
    /// coroutine, and reports it with its response to onResponse. A request whose parameters fail
    /// their check ends at once with InvalidParameters.
    /// </summary>
    public class Server
    {
        /// <summary>
        /// Seconds, used by every call except Ping.
        /// </summary>
        public const int DefaultTimeoutInSec = 10;

        /// <summary>
        /// Url, ApiKey and Version are read each time a request is built. Changing them affects
        /// only requests made afterwards; requests already built keep the strings they were given.
        /// </summary>
        public string ApiKey;
        public string Url;
        public string Version = Config.VERSION;

        /// <summary>
        /// On the failure path, onResponse runs synchronously inside this call, before the caller
        /// receives the returned request. On success nothing is reported here. Unity runs the
        /// coroutine up to its first yield within StartCoroutine and then continues it in later
        /// frames.
        /// </summary>
        protected Request send(MonoBehaviour mb, Request request, int timeoutInSec, OnServerResponse onResponse)
        {
            if (!request.Prepare())
            {
                request.SetRequestError(RequestError.InvalidParameters);
                // A null onResponse is allowed; the request is still marked with the error and
                // returned.
                if (onResponse != null)
                    onResponse(request, request.Response);
                return request;
            }

            // Unity will not start a coroutine on an inactive GameObject, and the request's
            // coroutine stops if mb's GameObject is deactivated or destroyed.
            mb.StartCoroutine(request.Send(timeoutInSec, onResponse));
            return request;
        }

        public Request Ping(MonoBehaviour mb, int timeoutInSec, OnServerResponse onResponse)
        {
            return send(mb, new RequestPing(Url, ApiKey, Version), timeoutInSec, onResponse);
        }

        public Request PlayerNew(MonoBehaviour mb, string name, string uniqueId, string playerKey, OnServerResponse onResponse)
        {
            // Each SetParameter returns the request, which is why the whole chain can be passed
            // straight to send.
            var request = new RequestPlayerNew(Url, ApiKey, Version)
                .SetParameter("name", name).SetParameter("uniqueId", uniqueId).SetParameter("playerKey", playerKey);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        public Request PlayerNameGet(MonoBehaviour mb, string uniqueId, string playerKey, OnServerResponse onResponse)
        {
            var request = new RequestPlayerNameGet(Url, ApiKey, Version)
                .SetParameter("uniqueId", uniqueId).SetParameter("playerKey", playerKey);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        public Request PlayerNameSet(MonoBehaviour mb, string uniqueId, string playerKey, string name, OnServerResponse onResponse)
        {
            var request = new RequestPlayerNameSet(Url, ApiKey, Version)
                .SetParameter("uniqueId", uniqueId).SetParameter("playerKey", playerKey).SetParameter("name", name);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        public Request PlayerMessages(MonoBehaviour mb, string uniqueId, string playerKey, OnServerResponse onResponse)
        {
            var request = new RequestPlayerMessages(Url, ApiKey, Version)
                .SetParameter("uniqueId", uniqueId).SetParameter("playerKey", playerKey);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        public Request SaveGameGet(MonoBehaviour mb, string uniqueId, string playerKey, OnServerResponse onResponse)
        {
            var request = new SaveGameGetRequest(Url, ApiKey, Version)
                .SetParameter("uniqueId", uniqueId).SetParameter("playerKey", playerKey);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        /// <summary>
        /// Sends the save game's JSON in Base64 with its increment.
        /// </summary>
        public Request SaveGameSet(MonoBehaviour mb, string uniqueId, string playerKey, bool ignoreIncrement, SaveGame saveGame, OnServerResponse onResponse)
        {
            // increment comes from the save game while ignoreIncrement is the caller's flag.
            // SaveGameSetRequest rejects a request missing either, so both are always set. For
            // example, Increment 7 with ignoreIncrement true sends increment=7 and
            // ignoreIncrement=1.
            var request = new SaveGameSetRequest(Url, ApiKey, Version)
                .SetParameter("uniqueId", uniqueId).SetParameter("playerKey", playerKey)
                .SetParameter("increment", saveGame.Increment.ToString())
                .SetParameter("ignoreIncrement", ignoreIncrement ? "1" : "0")
                .SetParameter("data", Request.Base64Encode(JsonUtility.ToJson(saveGame)));
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        /// <summary>
        /// Unlike the save game, the recording's JSON goes as it is, without Base64. type is sent
        /// as the enum's integer, difficulty through Utils.FloatToString, and value from GetValue()
        /// rather than a field.
        /// </summary>
        public Request PlayerRecordingSet(MonoBehaviour mb, string uniqueId, string playerKey, string eventCohortUniqueId, Recording recording, OnServerResponse onResponse)
        {
            var request = new RequestRecordingSet(Url, ApiKey, Version)
                .SetParameter("uniqueId", uniqueId).SetParameter("playerKey", playerKey)
                .SetParameter("eventCohortUniqueId", eventCohortUniqueId)
                .SetParameter("label", recording.Label).SetParameter("type", ((int)recording.Type).ToString())
                .SetParameter("difficulty", Utils.FloatToString(recording.Difficulty))
                .SetParameter("value", recording.GetValue().ToString())
                .SetParameter("data", JsonUtility.ToJson(recording));
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        /// <summary>
        /// Sends no playerKey: the recording is named by uniqueId, label, type and cohort alone.
        /// </summary>
        public Request PlayerRecordingGet(MonoBehaviour mb, string uniqueId, string label, Recording.RecordingType type, string eventCohortUniqueId, OnServerResponse onResponse)
        {
            var request = new RequestRecordingGet(Url, ApiKey, Version)
                .SetParameter("uniqueId", uniqueId).SetParameter("label", label)
                .SetParameter("type", ((int)type).ToString()).SetParameter("eventCohortUniqueId", eventCohortUniqueId);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        public Request PlayerRecordingHeaders(MonoBehaviour mb, string uniqueId, string label, Recording.RecordingType? type, OnServerResponse onResponse)
        {
            var request = new RequestRecordingHeaders(Url, ApiKey, Version)
                .SetParameter("uniqueId", uniqueId).SetParameter("label", label)
                .SetParameter("type", type == null ? null : ((int)type.Value).ToString());
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        /// <summary>
        /// difficulty is formatted with Utils.FloatToString, as in PlayerRecordingSet, so stored
        /// and searched difficulties use the same text form.
        /// </summary>
        public Request RecordingsDifficulty(MonoBehaviour mb, string label, Recording.RecordingType type, float difficulty, bool headersOnly, OnServerResponse onResponse)
        {
            var request = new RequestRecordingsDifficulty(Url, ApiKey, Version)
                .SetParameter("label", label).SetParameter("type", ((int)type).ToString())
                .SetParameter("difficulty", Utils.FloatToString(difficulty)).SetParameter("headersOnly", headersOnly ? "1" : "0");
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        public Request RecordingsValue(MonoBehaviour mb, string label, Recording.RecordingType type, int value, bool headersOnly, OnServerResponse onResponse)
        {
            var request = new RequestRecordingsValue(Url, ApiKey, Version)
                .SetParameter("label", label).SetParameter("type", ((int)type).ToString())
                .SetParameter("value", value.ToString()).SetParameter("headersOnly", headersOnly ? "1" : "0");
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        /// <summary>
        /// saveGame is passed on exactly as the caller gives it, without the JSON and Base64 steps
        /// that SaveGameSet applies.
        /// </summary>
        public Request SupportRequestNew(MonoBehaviour mb, string email, string details, string device, string saveGame, string gameVersion, string osVersion, OnServerResponse onResponse)
        {
            var request = new RequestSupportRequestNew(Url, ApiKey, Version)
                .SetParameter("email", email).SetParameter("details", details).SetParameter("device", device)
                .SetParameter("saveGame", saveGame).SetParameter("gameVersion", gameVersion).SetParameter("osVersion", osVersion);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        public Request NewsletterNew(MonoBehaviour mb, string email, string source, OnServerResponse onResponse)
        {
            var request = new RequestNewsletterNew(Url, ApiKey, Version)
                .SetParameter("email", email).SetParameter("source", source);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        public Request Events(MonoBehaviour mb, OnServerResponse onResponse)
        {
            return send(mb, new RequestEvents(Url, ApiKey, Version), DefaultTimeoutInSec, onResponse);
        }

        /// <summary>
        /// EventJoin and EventPlayerCohortId send the same three parameters and differ only in the
        /// Request subclass they build.
        /// </summary>
        public Request EventJoin(MonoBehaviour mb, string eventUniqueId, string uniqueId, string playerKey, OnServerResponse onResponse)
        {
            var request = new RequestEventJoin(Url, ApiKey, Version)
                .SetParameter("eventUniqueId", eventUniqueId).SetParameter("uniqueId", uniqueId).SetParameter("playerKey", playerKey);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        public Request EventPlayerCohortId(MonoBehaviour mb, string eventUniqueId, string uniqueId, string playerKey, OnServerResponse onResponse)
        {
            var request = new RequestEventPlayerCohortId(Url, ApiKey, Version)
                .SetParameter("eventUniqueId", eventUniqueId).SetParameter("uniqueId", uniqueId).SetParameter("playerKey", playerKey);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        /// <summary>
        /// Needs no player credentials, only the event identifier and the cohort identifier as
        /// returned in EventCohortIdData.
        /// </summary>
        public Request EventCohort(MonoBehaviour mb, string eventUniqueId, string eventCohortUniqueId, OnServerResponse onResponse)
        {
            var request = new RequestEventCohort(Url, ApiKey, Version)
                .SetParameter("eventUniqueId", eventUniqueId).SetParameter("eventCohortUniqueId", eventCohortUniqueId);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        /// <summary>
        /// Takes playerUniqueId rather than uniqueId and sends no playerKey, unlike
        /// EventParticipationDataSet.
        /// </summary>
        public Request EventParticipationDataGet(MonoBehaviour mb, string eventUniqueId, string playerUniqueId, OnServerResponse onResponse)
        {
            var request = new RequestEventParticipationDataGet(Url, ApiKey, Version)
                .SetParameter("eventUniqueId", eventUniqueId).SetParameter("playerUniqueId", playerUniqueId);
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }

        /// <summary>
        /// A string is sent as it is, anything else as its JSON.
        /// </summary>
        public Request EventParticipationDataSet(MonoBehaviour mb, string eventUniqueId, string playerUniqueId, string playerKey, int value, int dataType, object data, OnServerResponse onResponse)
        {
            var request = new RequestEventParticipationDataSet(Url, ApiKey, Version)
                .SetParameter("eventUniqueId", eventUniqueId).SetParameter("playerUniqueId", playerUniqueId).SetParameter("playerKey", playerKey)
                .SetParameter("value", value.ToString()).SetParameter("dataType", dataType.ToString())
                .SetParameter("data", data as string ?? (data == null ? null : JsonUtility.ToJson(data)));
            return send(mb, request, DefaultTimeoutInSec, onResponse);
        }
    }
}
