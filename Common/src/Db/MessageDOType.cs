using Common.DataObject;

namespace DataObject
{
    /// <summary>
    /// A line for the Messages log: what was run, with which input, and what came of it.
    /// </summary>
    public class MessageDOType
    {
        public MessageType MessageType { get; set; }

        public MessageSource MessageSource { get; set; }

        public string MessageText { get; set; }

        public string InputData { get; set; }

        /// <summary>
        /// The technical detail: an exception's text, or how many rows came back in what time.
        /// </summary>
        public string TechMessage { get; set; }
    }
}
