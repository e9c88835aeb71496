/*
 * Fetches a player's participation data for one event from event/participation/get under baseUrl;
 * eventUniqueId and playerUniqueId must be non-empty, and the reply becomes an
 * EventParticipationDataGetResponse.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestEventParticipationDataGet : Request
    {
        public RequestEventParticipationDataGet(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        /// <summary>
        /// The event and the player are mandatory and throw when missing.
        /// </summary>
        protected override bool prepareRequest()
        {
            // baseUrl must end with a slash, since the path is appended directly.
            url = baseUrl + "event/participation/get";

            if (IsParameterEmpty("eventUniqueId", throwException: true))
                return false;

            // Here the player goes under playerUniqueId, not uniqueId, and no playerKey is
            // checked.
            if (IsParameterEmpty("playerUniqueId", throwException: true))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new EventParticipationDataGetResponse();
            // An error code in a readable reply still returns true here; IsSuccess on the request
            // then reports false.
            return Response.handleResponse(www, parameters);
        }
    }
}
