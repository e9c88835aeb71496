/*
 * Asks the server about an event cohort: prepareRequest points url at event/cohort under baseUrl
 * and demands eventUniqueId and eventCohortUniqueId, and prepareResponse reads the reply into an
 * EventCohortResponse that becomes the request's Response.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    public class RequestEventCohort : Request
    {
        public RequestEventCohort(string baseUrl, string apiKey, string version)
          : base(baseUrl, apiKey, version) { }

        /// <summary>
        /// The event and the cohort are mandatory and throw when missing.
        /// </summary>
        protected override bool prepareRequest()
        {
            // baseUrl is joined without a separator, so it must end with a slash for the path to
            // come out right.
            url = baseUrl + "event/cohort";

            // With throwException true a missing or empty value throws an ArgumentException naming
            // it.
            if (IsParameterEmpty("eventUniqueId", throwException: true))
                return false;

            if (IsParameterEmpty("eventCohortUniqueId", throwException: true))
                return false;

            return true;
        }

        protected override bool prepareResponse(UnityWebRequest www, Dictionary<string,string> parameters)
        {
            Response = new EventCohortResponse();
            // This result decides whether Send marks the request as succeeded or failed.
            return Response.handleResponse(www, parameters);
        }
    }
}
