/*
 * Builds the player/name/get call. prepareRequest sets the URL and checks uniqueId and playerKey
 * with throwException false, so a missing value is reported through the false return.
 * prepareResponse parses the reply with a new PlayerNameGetResponse.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestPlayerNameGet : Request
    {
        public const string ErrorInvalidPlayerKey = "invalidPlayerKey";

        public RequestPlayerNameGet(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        protected override bool prepareRequest()
        {
            url = baseUrl + "player/name/get";

            if (IsParameterEmpty("uniqueId", throwException: false))
                return false;

            // playerKey is pruned before its check, while uniqueId is checked as given.
            RemoveParameterIfEmpty("playerKey");
            if (IsParameterEmpty("playerKey", throwException: false))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new PlayerNameGetResponse();
            return Response.handleResponse(www, parameters);
        }
    }
}
