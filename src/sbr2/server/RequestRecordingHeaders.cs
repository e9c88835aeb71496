/*
 * Lists recording headers from recording/headers under baseUrl; only uniqueId must be non-empty,
 * label and type are dropped when empty, and the reply becomes a RecordingHeadersResponse.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestRecordingHeaders : Request
    {
        public RequestRecordingHeaders(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        /// <summary>
        /// Only the owner is mandatory; label and type narrow the list and are dropped when empty.
        /// </summary>
        protected override bool prepareRequest()
        {
            // The path is appended directly, so baseUrl needs a trailing slash.
            url = baseUrl + "recording/headers";

            // An empty or absent uniqueId throws an ArgumentException naming it.
            if (IsParameterEmpty("uniqueId", throwException: true))
                return false;

            // An empty filter is removed so Send does not post it as a blank field; a non-empty
            // one is sent as given.
            RemoveParameterIfEmpty("label");

            RemoveParameterIfEmpty("type");

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new RecordingHeadersResponse();
            return Response.handleResponse(www, parameters);
        }
    }
}
