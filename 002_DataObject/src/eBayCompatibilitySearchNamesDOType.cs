/*
 * Holds one compatibility search name for a site and vehicle type, with a display name and a
 * DisplaySequence that orders it.
 */
using eBayAPIManager.ebaySvc;

namespace DataObject
{
    public class eBayCompatibilitySearchNamesDOType : Common.DataObject.BaseDOType
    {
        public SiteCodeType SiteID { get; set; }
        public string CompatibleVehicleType { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public int DisplaySequence { get; set; }
    }
}
