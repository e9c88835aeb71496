/*
 * Builds the newsletter/new call. prepareRequest sets the endpoint URL and requires email and
 * source, and prepareResponse parses the reply into a new NewsletterNewResponse and returns its
 * handleResponse result.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestNewsletterNew : Request
    {
        public RequestNewsletterNew(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        protected override bool prepareRequest()
        {
            url = baseUrl + "newsletter/new";

            // Email is checked before source, and the first one reported empty ends preparation
            // with false.
            if (IsParameterEmpty("email", throwException: true))
                return false;

            if (IsParameterEmpty("source", throwException: true))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new NewsletterNewResponse();
            return Response.handleResponse(www, parameters);
        }
    }
}
