/*
 * Holds a consignor policy's ID, name, creation time and a last-update time that is null until
 * set.
 */
using System;

namespace DataObject
{
    public class ConsignorPolicyDO : Common.DataObject.BaseDOType
    {
        public long ConsignorPolicyID { get; set; }
        public string PolicyName { get; set; }

        public DateTime DateCreated { get; set; }
        public DateTime? DateLastUpdated { get; set; }
    }
}
