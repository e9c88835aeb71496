/*
 * Joins a player to an event: the url is event/join under baseUrl, eventUniqueId, uniqueId and
 * playerKey must all be non-empty, and the reply is read into an EventJoinResponse.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestEventJoin : Request
    {
        public RequestEventJoin(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        /// <summary>
        /// The event and both player identifiers are mandatory and throw when missing.
        /// </summary>
        protected override bool prepareRequest()
        {
            // url is set before the checks, so it is set even when a check throws.
            url = baseUrl + "event/join";

            // Checks run in order and the first missing parameter throws; with all three missing,
            // only eventUniqueId is reported.
            if (IsParameterEmpty("eventUniqueId", throwException: true))
                return false;

            if (IsParameterEmpty("uniqueId", throwException: true))
                return false;

            if (IsParameterEmpty("playerKey", throwException: true))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new EventJoinResponse();
            // A reply that fails to arrive or is empty makes this false, and Send then records
            // RequestFailed.
            return Response.handleResponse(www, parameters);
        }
    }
}
