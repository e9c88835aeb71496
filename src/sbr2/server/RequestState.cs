namespace zenvelin.sbr2.server
{
    /// <summary>
    /// New is 0, so a default value reads as New.
    /// </summary>
    public enum RequestState { New, Loading, Error, SuccessHttp }
}
