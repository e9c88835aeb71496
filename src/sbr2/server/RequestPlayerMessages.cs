/*
 * Fetches a player's messages from player/messages under baseUrl; uniqueId and playerKey must be
 * non-empty, and the reply becomes a PlayerMessagesResponse.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestPlayerMessages : Request
    {
        public RequestPlayerMessages(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        /// <summary>
        /// Both identifiers are mandatory and a missing one throws.
        /// </summary>
        protected override bool prepareRequest()
        {
            // The path is appended directly, so baseUrl needs a trailing slash.
            url = baseUrl + "player/messages";

            // The first empty one in this order throws an ArgumentException naming it; with both
            // missing only uniqueId is reported.
            if (IsParameterEmpty("uniqueId", throwException: true))
                return false;

            if (IsParameterEmpty("playerKey", throwException: true))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new PlayerMessagesResponse();
            // False here makes Send record RequestFailed.
            return Response.handleResponse(www, parameters);
        }
    }
}
