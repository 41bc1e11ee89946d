using System;

namespace DataObject
{
    /// <summary>
    /// Class ExceptionDataObject.
    /// </summary>
    public class ExceptionDataObject
    {
        /// <summary>
        /// Gets or sets the recurrence count.
        /// </summary>
        /// <value>The recurrence count.</value>
        public int RecurrenceCount { get; set; }

        /// <summary>
        /// Gets or sets the time of first occurrence.
        /// </summary>
        /// <value>The time of first occurrence.</value>
        public DateTime TimeOfFirstOccurrence { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionDataObject"/> class.
        /// </summary>
        public ExceptionDataObject()
        {
            // A new record already counts one occurrence, so code that finds the same exception
            // again should increment rather than begin at zero.
            this.RecurrenceCount = 1;
            // UTC, so times compare the same way whatever the machine's time zone.
            this.TimeOfFirstOccurrence = DateTime.UtcNow;
        }
    }
}
