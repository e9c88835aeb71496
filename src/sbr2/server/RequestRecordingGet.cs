/*
 * Builds the recording/get call. prepareRequest sets the URL and validates its parameters, and
 * prepareResponse parses the reply with a new RecordingGetResponse and returns its handleResponse
 * result.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestRecordingGet : Request
    {
        public RequestRecordingGet(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        /// <summary>
        /// Owner, label and type are mandatory and throw when missing; the event cohort is optional and dropped when empty.
        /// </summary>
        protected override bool prepareRequest()
        {
            url = baseUrl + "recording/get";

            // uniqueId, label and type are checked in that order, and the first one reported empty
            // stops preparation with false.
            if (IsParameterEmpty("uniqueId", throwException: true))
                return false;

            if (IsParameterEmpty("label", throwException: true))
                return false;

            if (IsParameterEmpty("type", throwException: true))
                return false;

            // No check follows this step, so it alone never makes prepareRequest return false.
            RemoveParameterIfEmpty("eventCohortUniqueId");

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new RecordingGetResponse();
            return Response.handleResponse(www, parameters);
        }
    }
}
