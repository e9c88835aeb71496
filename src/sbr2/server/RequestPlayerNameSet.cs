/*
 * Builds the player/name/set call, whose uniqueId, playerKey and name are all checked with
 * throwException true. prepareResponse parses the reply with a new PlayerNameSetResponse and
 * returns its handleResponse result.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestPlayerNameSet : Request
    {
        public RequestPlayerNameSet(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        protected override bool prepareRequest()
        {
            // The URL is assigned before any check, so it is set even when prepareRequest returns
            // false.
            url = baseUrl + "player/name/set";

            if (IsParameterEmpty("uniqueId", throwException: true))
                return false;

            if (IsParameterEmpty("playerKey", throwException: true))
                return false;

            if (IsParameterEmpty("name", throwException: true))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new PlayerNameSetResponse();
            return Response.handleResponse(www, parameters);
        }
    }
}
