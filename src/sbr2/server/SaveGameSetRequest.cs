/*
 * Builds the savegame/set call. prepareRequest requires uniqueId, playerKey, increment,
 * ignoreIncrement and data, and prepareResponse parses the reply with a new SaveGameSetResponse.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class SaveGameSetRequest : Request
    {
        /// <summary>
        /// All constructor arguments default to null. C# string concatenation treats a null baseUrl
        /// as empty, so prepareRequest would then set url to just "savegame/set".
        /// </summary>
        public SaveGameSetRequest(string baseUrl = null, string apiKey = null, string version = null)
          : base(baseUrl, apiKey, version) { }

        protected override bool prepareRequest()
        {
            url = baseUrl + "savegame/set";

            if (IsParameterEmpty("uniqueId", throwException: true))
                return false;

            if (IsParameterEmpty("playerKey", throwException: true))
                return false;

            if (IsParameterEmpty("increment", throwException: true))
                return false;

            // Both increment and ignoreIncrement must be non-empty, and neither is optional.
            if (IsParameterEmpty("ignoreIncrement", throwException: true))
                return false;

            if (IsParameterEmpty("data", throwException: true))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string, string> parameters)
        {
            Response = new SaveGameSetResponse();
            return Response.handleResponse(www, parameters);
        }
    }
}
