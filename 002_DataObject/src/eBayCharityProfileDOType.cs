/*
 * Holds a charity profile with its charity, donation percent, logo and status.
 */
namespace DataObject
{
    public class eBayCharityProfileDOType : Common.DataObject.BaseDOType
    {
        /// <summary>
        /// This is a public field, not a property, so code that reads only properties will not see
        /// it.
        /// </summary>
        public long CharityProfileID;
        public string CharityID { get; set; }
        public string CharityName { get; set; }
        public int? CharityNumber { get; set; }
        public float? DonationPercent { get; set; }
        public string LogoURL { get; set; }
        public string Status { get; set; }
    }
}
