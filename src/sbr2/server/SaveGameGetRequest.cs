/*
 * Points the request at baseUrl plus savegame/get and requires both uniqueId and playerKey. It
 * parses the reply into a new SaveGameGetResponse and passes on that response's handleResponse
 * result.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class SaveGameGetRequest : Request
    {
        public SaveGameGetRequest(string baseUrl = null, string apiKey = null, string version = null)
          : base(baseUrl, apiKey, version) { }

        /// <summary>
        /// Both identifiers are mandatory; a missing one throws rather than returning false.
        /// </summary>
        protected override bool prepareRequest()
        {
            // baseUrl is joined with no separator, so it needs a trailing slash; for example, a
            // base ending in api/ gives api/savegame/get.
            url = baseUrl + "savegame/get";

            if (IsParameterEmpty("uniqueId", throwException: true))
                return false;

            if (IsParameterEmpty("playerKey", throwException: true))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new SaveGameGetResponse();
            return Response.handleResponse(www, parameters);
        }
    }
}
