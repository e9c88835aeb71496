namespace zenvelin.sbr2
{
    /// <summary>
    /// Debug panel for the server.
    /// </summary>
    public class UiDebugServerCtn : UiBaseForMatrix<UiStack>
    {
        public override UiStack GetUiStack()
        {
            return UiStack.Debug;
        }
    }
}
