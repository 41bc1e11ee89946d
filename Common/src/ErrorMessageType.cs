namespace Common
{
    /// <summary>
    /// A message telling that a job failed, with the reason as its text.
    /// </summary>
    public class ErrorMessageType : AbstractMessageType
    {
        public ErrorMessageType(string message) : base(message)
        {
        }
    }
}
