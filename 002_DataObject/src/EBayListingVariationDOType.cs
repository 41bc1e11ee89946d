/*
 * Holds one variation of an eBay listing, keyed by EBayItemID and SKU, with its price, stock,
 * product codes and pricing-treatment details.
 */
namespace DataObject
{
    public class EBayListingVariationDOType : Common.DataObject.BaseDOType
    {
        public string EBayItemID { get; set; }
        public string SKU { get; set; }
        /// <summary>
        /// Price fields are nullable decimals while UnitCost is a nullable double, so arithmetic
        /// mixing them needs an explicit conversion.
        /// </summary>
        public decimal? StartPrice { get; set; }
        public int? Quantity { get; set; }
        public string VariationSpecifics { get; set; }
        public int? QuantitySold { get; set; }
        public double? UnitCost { get; set; }
        public int? UnitsAvailable { get; set; }
        public string EAN { get; set; }
        public string ISBN { get; set; }
        public string UPC { get; set; }
        public decimal? MadeForOutletComparisonPrice { get; set; }
        public decimal? MinimumAdvertisedPrice { get; set; }
        public string MinimumAdvertisedPriceExposure { get; set; }
        public decimal? OriginalRetailPrice { get; set; }
        public string PricingTreatment { get; set; }
        /// <summary>
        /// SoldOffeBay and SoldOneBay are independent non-nullable flags that default to false.
        /// </summary>
        public bool SoldOffeBay { get; set; }
        public bool SoldOneBay { get; set; }
        public string MPN { get; set; }
    }
}
