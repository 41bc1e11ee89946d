using Common.DataObject;
using System;

namespace DataObject
{
    /// <summary>
    /// Represents a row in the "AutoListRuleTable" table
    /// </summary>
    public class AutoListRuleDO : BaseDOType
    {
        /// <summary>
        /// PK. Auto increment
        /// </summary>
        public long RuleID { get; set; }

        public string RuleName { get; set; }

        /// <summary>
        /// DateTime in local timezone
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// DateTime in local timezone. Can be null if there is no end
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// How many days we need to wait before we need to run the rule again
        /// </summary>
        public uint ExecutionIntervalInDays { get; set; }

        /// <summary>
        /// If set to true, this will not be executed when the scheduler runs
        /// </summary>
        public bool IsDisabled { get; set; }

        /// <summary>
        /// Nothing in this class derives this from StartTime or ExecutionIntervalInDays; it is set
        /// from outside.
        /// </summary>
        public DateTime NextExecutionTime { get; set; }

        #region Standard Properties
        // ********************************************

        public DateTime DateCreated { get; set; }

        public DateTime DateLastUpdated { get; set; }
        #endregion
    }
}
