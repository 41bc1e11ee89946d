/*
 * Holds the buyer-requirement settings of one eBay listing, keyed by EBayItemId.
 */
namespace DataObject
{
    public class EBayListingBRDDOType : Common.DataObject.BaseDOType
    {
        public string EBayItemId { get; set; }
        /// <summary>
        /// Nullable values let a setting that was never given be told apart from false or zero; the
        /// two Period values are kept as strings.
        /// </summary>
        public bool? LinkedPayPalAccount { get; set; }
        public int? MaximumBuyerPolicyViolationsCount { get; set; }
        public string MaximumBuyerPolicyViolationsPeriod { get; set; }
        public int? MaximumItemRequirementsItemCount { get; set; }
        public int? MaximumItemRequirementsMinFeedbackScore { get; set; }
        public int? MaximumUnpaidItemStrikesCount { get; set; }
        public string MaximumUnpaidItemStrikesPeriod { get; set; }
        public int? MinimumFeedbackScore { get; set; }
        public bool? ShipToRegistrationCountry { get; set; }
        public int? VerifiedUserRequirementsMinimumFeedbackScore { get; set; }
        public bool? VerifiedUserRequirementsVerifiedUser { get; set; }
        public bool? ZeroFeedbackScore { get; set; }
    }
}
