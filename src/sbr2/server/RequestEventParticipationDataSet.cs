/*
 * Stores a player's participation data for an event at event/participation/set under baseUrl; six
 * parameters are checked in order and the first empty one throws, and the reply becomes an
 * EventParticipationDataSetResponse.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestEventParticipationDataSet : Request
    {
        public RequestEventParticipationDataSet(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        /// <summary>
        /// Every parameter is mandatory and throws when missing.
        /// </summary>
        protected override bool prepareRequest()
        {
            // The path is appended directly, so baseUrl must end with a slash.
            url = baseUrl + "event/participation/set";

            // Checks run in this order, so with several missing only the first, here
            // eventUniqueId, is named in the exception.
            if (IsParameterEmpty("eventUniqueId", throwException: true))
                return false;

            if (IsParameterEmpty("playerUniqueId", throwException: true))
                return false;

            if (IsParameterEmpty("playerKey", throwException: true))
                return false;

            // Parameters are strings and an empty one counts as missing, so a score of zero must
            // be sent as "0", never as empty text.
            if (IsParameterEmpty("value", throwException: true))
                return false;

            if (IsParameterEmpty("dataType", throwException: true))
                return false;

            if (IsParameterEmpty("data", throwException: true))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new EventParticipationDataSetResponse();
            // The handler's result decides whether Send marks this request succeeded or failed.
            return Response.handleResponse(www, parameters);
        }
    }
}
