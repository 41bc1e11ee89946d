namespace Common
{
    /// <summary>
    /// A message telling how a job is going, with the news as its text.
    /// </summary>
    public class InfoMessageType : AbstractMessageType
    {
        public InfoMessageType(string message) : base(message)
        {
        }
    }
}
