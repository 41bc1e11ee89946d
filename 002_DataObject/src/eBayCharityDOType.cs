/*
 * Holds one eBay charity's details for a site: identifiers, domain and region codes, description,
 * logos, mission, popularity index and a checkout display flag.
 */
using eBayAPIManager.ebaySvc;

namespace DataObject
{
    public class eBayCharityDOType : Common.DataObject.BaseDOType
    {
        public SiteCodeType SiteID { get; set; }
        public string CharityID { get; set; }
        /// <summary>
        /// Domain and region values are kept as longs exactly as supplied; nothing here interprets
        /// them.
        /// </summary>
        public long CharityDomain1 { get; set; }
        public long CharityDomain2 { get; set; }
        public long CharityDomain3 { get; set; }
        public long CharityRegion { get; set; }
        public string Description { get; set; }
        public string ExternalID { get; set; }
        public string LogoURL { get; set; }
        public string LogoURLSelling { get; set; }
        public string Mission { get; set; }
        public string Name { get; set; }
        public bool ShowMultipleDonationAmountInCheckout { get; set; }
        public int PopularityIndex { get; set; }
        public string EIN { get; set; }
    }
}
