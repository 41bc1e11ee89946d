using System.Collections.Generic;

namespace DataObject
{
    /// <summary>
    /// The shipping details of one listing as eBay sent them. A value eBay did not send stays
    /// null.
    /// </summary>
    public class ShippingProfileDOType
    {
        public double? CalculatedShippingRate_InternationalPackagingHandlingCosts { get; set; }
        public string CalculatedShippingRate_MeasurementUnit { get; set; }
        public string CalculatedShippingRate_OriginatingPostalCode { get; set; }
        public double? CalculatedShippingRate_PackagingHandlingCosts { get; set; }
        public bool? CalculatedShippingRate_ShippingIrregular { get; set; }
        /// <summary>
        /// The excluded locations, each followed by a comma.
        /// </summary>
        public string ExcludeShipToLocation { get; set; }
        public bool? GlobalShipping { get; set; }
        public bool? InternationalPromotionalShippingDiscount { get; set; }
        public string InternationalShippingDiscountProfileID { get; set; }
        public string PaymentInstructions { get; set; }
        public bool? PromotionalShippingDiscount { get; set; }
        public double? SalesTax_SalesTaxPercent { get; set; }
        public string SalesTax_SalesTaxState { get; set; }
        public bool? SalesTax_ShippingIncludedInTax { get; set; }
        public string ShippingDiscountProfileID { get; set; }
        public string ShippingType { get; set; }
        /// <summary>
        /// The ship-to locations, each followed by a comma.
        /// </summary>
        public string ShipToLocation { get; set; }
        /// <summary>
        /// Domestic options first, then international ones, told apart by IsDomestic.
        /// </summary>
        public List<ShippingServiceOptionDOType> ShippingServiceOptions { get; set; }
    }

    /// <summary>
    /// One shipping service offered on a listing, domestic or international.
    /// </summary>
    public class ShippingServiceOptionDOType
    {
        public bool IsDomestic { get; set; }
        public bool? ExpeditedService { get; set; }
        public bool? FreeShipping { get; set; }
        public double? ShippingInsuranceCost { get; set; }
        public string ShippingService { get; set; }
        public double? ShippingServiceAdditionalCost { get; set; }
        public double? ShippingServiceCost { get; set; }
        public int? ShippingServicePriority { get; set; }
        public int? ShippingTimeMax { get; set; }
        public int? ShippingTimeMin { get; set; }
        /// <summary>
        /// The international ship-to locations, as comma-separated text.
        /// </summary>
        public string ShipToLocation { get; set; }
    }
}
