namespace Common
{
    /// <summary>
    /// Whatever shows a long job's progress to the user (the desktop program's status bar); the
    /// back end hands it one message at a time.
    /// </summary>
    public interface IProgressMessageHandler
    {
        /// <summary>
        /// Shows the message, an information or an error.
        /// </summary>
        void ShowProgressMessage(AbstractMessageType message);
    }
}
