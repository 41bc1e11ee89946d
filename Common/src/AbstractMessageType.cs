namespace Common
{
    /// <summary>
    /// Base of the messages that a job hands back to its caller, for example through an out
    /// parameter; each kind of message (an error, an information) derives from it.
    /// </summary>
    public abstract class AbstractMessageType
    {
        /// <summary>
        /// The text shown to the user.
        /// </summary>
        public string Message { get; }

        protected AbstractMessageType(string message)
        {
            Message = message;
        }
    }
}
