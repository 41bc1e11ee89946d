/*
 * Pairs an old and a new eBay category ID for one site code.
 */
using eBayAPIManager.ebaySvc;

namespace DataObject
{
    public class eBayCategoryMappingsDOType : Common.DataObject.BaseDOType
    {
        public SiteCodeType SiteID { get; set; }
        public string OldCategoryID { get; set; }
        public string NewCategoryID { get; set; }
    }
}
