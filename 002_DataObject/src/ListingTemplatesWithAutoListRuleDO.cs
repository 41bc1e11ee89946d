using Common.DataObject;
using System;

namespace DataObject
{
    /// <summary>
    /// Class ListingTemplatesWithAutoListRuleDO.
    /// </summary>
    public class ListingTemplatesWithAutoListRuleDO : BaseDOType
    {
        /// <summary>
        /// The listing template identifier
        /// </summary>
        private long _listingTemplateID;
        /// <summary>
        /// The rule identifier
        /// </summary>
        private long _ruleID;
        /// <summary>
        /// The last successful listing identifier created
        /// </summary>
        private long _lastSuccessfulListingIDCreated;
        /// <summary>
        /// The last successful listing identifier created on
        /// </summary>
        private DateTime _lastSuccessfulListingIDCreatedOn;
        /// <summary>
        /// The last date of execution
        /// </summary>
        private DateTime _lastDateOfExecution;
        /// <summary>
        /// The last submission error
        /// </summary>
        private string _lastSubmissionError;
        /// <summary>
        /// The date created
        /// </summary>
        private DateTime _dateCreated;

        /// <summary>
        /// Gets or sets the listing template identifier.
        /// </summary>
        /// <value>The listing template identifier.</value>
        public long ListingTemplateID
        {
            // Every property in this class goes through SetNotifyingProperty so a bound grid
            // refreshes when the scheduler writes its results.
            get
            {
                return this._listingTemplateID;
            }
            set
            {
                SetNotifyingProperty<long>(ref this._listingTemplateID, value, "ListingTemplateID");
            }
        }
        /// <summary>
        /// Gets or sets the rule identifier.
        /// </summary>
        /// <value>The rule identifier.</value>
        public long RuleID
        {
            get
            {
                return this._ruleID;
            }
            set
            {
                SetNotifyingProperty<long>(ref this._ruleID, value, "RuleID");
            }
        }
        /// <summary>
        /// Gets or sets the last successful listing identifier created.
        /// </summary>
        /// <value>The last successful listing identifier created.</value>
        public long LastSuccessfulListingIDCreated
        {
            get
            {
                return this._lastSuccessfulListingIDCreated;
            }
            set
            {
                // Holds a plain long, so zero is the only marker for "no listing yet".
                SetNotifyingProperty<long>(ref this._lastSuccessfulListingIDCreated, value, "LastSuccessfulListingIDCreated");
            }
        }
        /// <summary>
        /// Gets or sets the last successful listing identifier created on.
        /// </summary>
        /// <value>The last successful listing identifier created on.</value>
        public DateTime LastSuccessfulListingIDCreatedOn
        {
            get
            {
                return this._lastSuccessfulListingIDCreatedOn;
            }
            set
            {
                // A non-nullable DateTime, so an unset time reads as DateTime.MinValue, not null.
                SetNotifyingProperty<DateTime>(ref this._lastSuccessfulListingIDCreatedOn, value, "LastSuccessfulListingIDCreatedOn");
            }
        }
        /// <summary>
        /// Gets or sets the last date of execution.
        /// </summary>
        /// <value>The last date of execution.</value>
        public DateTime LastDateOfExecution
        {
            get
            {
                return this._lastDateOfExecution;
            }
            set
            {
                // Also DateTime.MinValue until it is first set; compare against that, not against
                // null.
                SetNotifyingProperty<DateTime>(ref this._lastDateOfExecution, value, "LastDateOfExecution");
            }
        }
        /// <summary>
        /// Gets or sets the last submission error.
        /// </summary>
        /// <value>The last submission error.</value>
        public string LastSubmissionError
        {
            get
            {
                return this._lastSubmissionError;
            }
            set
            {
                // Null and empty are different values here, so switching between them still raises
                // a notice.
                SetNotifyingProperty<string>(ref this._lastSubmissionError, value, "LastSubmissionError");
            }
        }
        /// <summary>
        /// Gets or sets the date created.
        /// </summary>
        /// <value>The date created.</value>
        public DateTime DateCreated
        {
            get
            {
                return this._dateCreated;
            }
            set
            {
                SetNotifyingProperty<DateTime>(ref this._dateCreated, value, "DateCreated");
            }
        }
    }
}
