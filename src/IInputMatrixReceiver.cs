namespace zenvelin
{
    /// <summary>
    /// A common interface for the receiver if the input.
    /// </summary>
    public interface IInputMatrixReceiver
    {
        /// <summary>
        /// Input being switched on and off is reported through two separate calls.
        /// </summary>
        void OnInputEnabled();
        void OnInputDisabled();
    }
}
