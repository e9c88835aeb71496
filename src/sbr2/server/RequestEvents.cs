/*
 * Lists events from events under baseUrl; nothing is checked before sending, and the reply is read
 * into an EventsResponse.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestEvents : Request
    {
        public RequestEvents(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        /// <summary>
        /// The event list takes no parameters, so preparation cannot fail.
        /// </summary>
        protected override bool prepareRequest()
        {
            // Parameters added with SetParameter are still posted by Send, just unchecked.
            url = baseUrl + "events";

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new EventsResponse();
            // The result decides success or failure in Send.
            return Response.handleResponse(www, parameters);
        }
    }
}
