/*
 * Builds the ping call, which checks no parameters. prepareRequest only sets the URL and always
 * returns true, and prepareResponse hands the reply to a new PingResponse and returns its
 * handleResponse result.
 */
using UnityEngine.Networking;
using System.Collections.Generic;

namespace zenvelin.sbr2.server
{
    public class RequestPing : Request
    {
        public RequestPing(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        protected override bool prepareRequest()
        {
            url = baseUrl + "ping";
            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new PingResponse();
            return Response.handleResponse(www, parameters);
        }
    }
}
