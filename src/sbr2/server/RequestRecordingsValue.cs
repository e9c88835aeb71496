/*
 * Lists recordings for a label, type and value at recordings/value under baseUrl; four parameters
 * are checked in order and the first empty one throws, and the reply becomes a
 * RecordingsValueResponse.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestRecordingsValue : Request
    {
        public RequestRecordingsValue(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        /// <summary>
        /// Label, type and value are mandatory and throw when missing.
        /// </summary>
        protected override bool prepareRequest()
        {
            // baseUrl needs a trailing slash, since the path is appended directly.
            url = baseUrl + "recordings/value";

            if (IsParameterEmpty("label", throwException: true))
                return false;

            if (IsParameterEmpty("type", throwException: true))
                return false;

            // Value is a string, so zero must be passed as "0"; empty text counts as missing.
            if (IsParameterEmpty("value", throwException: true))
                return false;

            // Empty counts as missing here too, so headersOnly must carry non-empty text.
            if (IsParameterEmpty("headersOnly", throwException: true))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new RecordingsValueResponse();
            // The handler's result decides whether Send marks success or RequestFailed.
            return Response.handleResponse(www, parameters);
        }
    }
}
