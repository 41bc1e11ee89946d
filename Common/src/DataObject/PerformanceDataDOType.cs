using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.DataObject
{
    /// <summary>
    /// The timing record of one job: what ran (entity type and name), with which input, when and
    /// for how long. The desktop program saves it, with its children, in the PerformanceData table.
    /// </summary>
    public partial class PerformanceDataDOType
    {
        private readonly List<KeyValuePair<string, string>> _inputs = new List<KeyValuePair<string, string>>();

        public PerformanceDataDOType(EntityTypeEnum entityType)
        {
            EntityType = entityType;
            EntityName = EntityNameEnum.Other;
            ReferenceID = Guid.NewGuid().ToString();
            StartTime = DateTime.UtcNow;
            TotalNumInvocations = 1;
        }

        /// <summary>
        /// Ties the rows of one job together: the children are saved under their parent's ID.
        /// </summary>
        public string ReferenceID { get; set; }

        public EntityTypeEnum EntityType { get; set; }

        public EntityNameEnum EntityName { get; set; }

        public int TotalNumInvocations { get; set; }

        public double TotalExecutionTimeInMS { get; set; }

        /// <summary>
        /// UTC time at which the record was made, that is when the job started.
        /// </summary>
        public DateTime StartTime { get; set; }

        public List<PerformanceDataDOType> ChildrenPerformanceDataDOs { get; } = new List<PerformanceDataDOType>();

        /// <summary>
        /// The inputs in the order they were added, as "name=value" pairs joined by "; ".
        /// </summary>
        public string Input
        {
            get
            {
                return string.Join("; ", _inputs.Select(input => input.Key + "=" + input.Value));
            }
        }

        /// <summary>
        /// Records one named input of the job.
        /// </summary>
        public void AddInput(string name, string value)
        {
            _inputs.Add(new KeyValuePair<string, string>(name, value));
        }
    }
}
