using System;

namespace DataObject
{
    /// <summary>
    /// One entry of the background queue (the Queue table); the fields that are not set stay
    /// null in the row.
    /// </summary>
    public class QueueEntryDOType
    {
        public long EntryID { get; set; }

        public RequestCodeType RequestCode { get; set; }

        public PriorityCodeType Priority { get; set; }

        /// <summary>
        /// A one-time entry is run once; the others come back after each run.
        /// </summary>
        public bool IsOneTimeOnly { get; set; }

        public DateTime? ScheduledTime { get; set; }

        public CompletionStatusCodeType CompletionStatus { get; set; }

        public string CompletionMessage { get; set; }

        public string eBayUserID { get; set; }

        public string OrderLineItemID { get; set; }

        public DateTime? StartDate_01 { get; set; }

        public DateTime? EndDate_01 { get; set; }
    }
}
