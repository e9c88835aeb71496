namespace zenvelin.sbr2.server
{
    /// <summary>
    /// None is 0, so a default value means no error.
    /// </summary>
    public enum RequestError { None, RequestFailed, InvalidParameters }
}
