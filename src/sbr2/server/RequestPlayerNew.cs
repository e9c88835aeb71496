/*
 * Builds the player/new call. prepareRequest treats name, uniqueId and playerKey the same way, and
 * prepareResponse parses the reply with a new PlayerNewResponse.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestPlayerNew : Request
    {
        public RequestPlayerNew(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        protected override bool prepareRequest()
        {
            url = baseUrl + "player/new";

            // Each parameter is first pruned by RemoveParameterIfEmpty and then checked with
            // throwException false, so a positive check ends preparation with false. Name,
            // uniqueId and playerKey are handled in that order.
            RemoveParameterIfEmpty("name");
            if (IsParameterEmpty("name", throwException: false))
                return false;

            RemoveParameterIfEmpty("uniqueId");
            if (IsParameterEmpty("uniqueId", throwException: false))
                return false;

            RemoveParameterIfEmpty("playerKey");
            if (IsParameterEmpty("playerKey", throwException: false))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new PlayerNewResponse();
            return Response.handleResponse(www, parameters);
        }
    }
}
