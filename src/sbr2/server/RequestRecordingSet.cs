using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    /// <summary>
    /// Uploads a recording to recording/set under baseUrl: seven parameters are checked in order
    /// and the first empty one throws, an empty eventCohortUniqueId is dropped, and the reply
    /// becomes a RecordingSetResponse.
    /// </summary>
    public class RequestRecordingSet : Request
    {
        public RequestRecordingSet(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        /// <summary>
        /// The recording's owner, label, type and data are mandatory and throw when missing; the event cohort is optional and dropped when empty.
        /// </summary>
        protected override bool prepareRequest()
        {
            // baseUrl must end with a slash, since the path is appended directly.
            url = baseUrl + "recording/set";

            // With several parameters missing, only the first in this order is named in the
            // exception.
            if (IsParameterEmpty("uniqueId", throwException: true))
                return false;

            // Unlike the reading calls, storing needs the player key as well as the owner id.
            if (IsParameterEmpty("playerKey", throwException: true))
                return false;

            if (IsParameterEmpty("label", throwException: true))
                return false;

            if (IsParameterEmpty("type", throwException: true))
                return false;

            // Difficulty and value are strings here; an empty one counts as missing, so zero must
            // be sent as "0".
            if (IsParameterEmpty("difficulty", throwException: true))
                return false;

            if (IsParameterEmpty("value", throwException: true))
                return false;

            if (IsParameterEmpty("data", throwException: true))
                return false;

            // The cohort is optional; a blank one is removed rather than posted.
            RemoveParameterIfEmpty("eventCohortUniqueId");

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new RecordingSetResponse();
            // False here makes Send record RequestFailed; true with an error code in the reply
            // still fails IsSuccess.
            return Response.handleResponse(www, parameters);
        }
    }
}
