namespace zenvelin.sbr2.server
{
    /// <summary>
    /// This shares its name with SunsetBiker.Server.OnServerResponse, so a file importing both
    /// namespaces must qualify it.
    /// </summary>
    public delegate void OnServerResponse(Request request, Response response);
}
