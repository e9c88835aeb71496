/*
 * Builds the support/request/new call. prepareRequest sets the URL and checks six parameters, all
 * with throwException true, and prepareResponse parses the reply with a new
 * SupportRequestNewResponse.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestSupportRequestNew : Request
    {
        public RequestSupportRequestNew(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        protected override bool prepareRequest()
        {
            url = baseUrl + "support/request/new";

            // Checks run in the order email, details, device, saveGame, gameVersion, osVersion.
            // The first one reported empty ends preparation with false and skips the rest.
            if (IsParameterEmpty("email", throwException: true))
                return false;

            if (IsParameterEmpty("details", throwException: true))
                return false;

            if (IsParameterEmpty("device", throwException: true))
                return false;

            if (IsParameterEmpty("saveGame", throwException: true))
                return false;

            if (IsParameterEmpty("gameVersion", throwException: true))
                return false;

            if (IsParameterEmpty("osVersion", throwException: true))
                return false;

            // Reached only once all six checks pass.
            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new SupportRequestNewResponse();
            return Response.handleResponse(www, parameters);
        }
    }
}
