/*
 * Holds an eBay item's compatibility data as strings plus a deleted flag, outside BaseDOType.
 */
namespace DataObject
{
    public class EBayListingCompatibilityDOType
    {
        public string eBayItemID { get; set; }
        public string CompatibilityNamesAndValues { get; set; }
        public string CompatibilityNotes { get; set; }
        public bool isDeleted { get; set; }
    }
}
