/*
 * Holds one name-value item specific of an eBay listing, its source, and a nullable flag for
 * variation use.
 */
namespace DataObject
{
    public class EBayListingItemSpecificsDOType : Common.DataObject.BaseDOType
    {
        public string EBayItemID { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Source { get; set; }
        public bool? IsUsedByVariations { get; set; }
    }
}
