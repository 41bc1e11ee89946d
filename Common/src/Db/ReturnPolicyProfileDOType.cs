/*
 * A plain holder of string properties: a description plus one option code for each refund,
 * returns, shipping-cost, warranty and restocking-fee setting. Nothing here checks the codes, so
 * any string, null included, is stored as given.
 */
namespace DataObject
{
    /// <summary>
    /// The return policy of one listing, as eBay's option codes.
    /// </summary>
    public class ReturnPolicyProfileDOType
    {
        public string Description { get; set; }
        public string RefundOption { get; set; }
        public string ReturnsAcceptedOption { get; set; }
        public string ReturnsWithinOption { get; set; }
        public string ShippingCostPaidByOption { get; set; }
        public string WarrantyDurationOption { get; set; }
        public string WarrantyOfferedOption { get; set; }
        public string WarrantyTypeOption { get; set; }
        public string RestockingFeeValueOption { get; set; }
    }
}
