/*
 * Holds compatibility search names and values for a vehicle type; SiteID here is a long, not
 * SiteCodeType.
 */
using eBayAPIManager.ebaySvc;

namespace DataObject
{
    public class eBayCompatibilitySearchValuesDOType : Common.DataObject.BaseDOType
    {
        public long SiteID { get; set; }
        public string CompatibleVehicleType { get; set; }
        public string NamesAndValues { get; set; }
    }
}
