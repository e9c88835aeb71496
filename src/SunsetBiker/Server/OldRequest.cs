using UnityEngine;

namespace SunsetBiker.Server
{
    /// <summary>
    /// These share names with the types in zenvelin.sbr2.server but use different member casing.
    /// SUCCESS here is SuccessHttp there, so the two are not interchangeable.
    /// </summary>
    public delegate void OnServerResponse(OldRequest request, OldResponse response);

    public enum RequestError { NONE, REQUEST_FAILED, INVALID_PARAMETERS }

    public enum RequestState { NEW, LOADING, ERROR, SUCCESS}
}
