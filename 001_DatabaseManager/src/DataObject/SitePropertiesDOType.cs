using System;
using eBayAPIManager.ebaySvc;

namespace DataObject
{
    /// <summary>
    /// One row of the eBaySiteProperties table: what eBay's site details say about one site.
    /// </summary>
    public class SitePropertiesDOType
    {
        public SiteCodeType SiteCode { get; set; }

        public string LatestCategoryVersion { get; set; }

        public decimal? MinimumReservePrice { get; set; }

        public bool? ReduceReserveAllowed { get; set; }

        public bool? ReservePriceAllowed { get; set; }

        public DateTime? LastUpdatedOn { get; set; }

        public string AttributeSystemVersion { get; set; }
    }
}
