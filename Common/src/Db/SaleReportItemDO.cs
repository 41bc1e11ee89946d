using System;
using Common.DataObject;

namespace DataObject
{
    /// <summary>
    /// One sold line item as the sales report shows it, with the consignor's commission. The
    /// Original* values keep what was loaded, so that an edit in the report can be told apart.
    /// </summary>
    public class SaleReportItemDO : BaseDOType
    {
        public string SellerUserID { get; set; }
        public string SellerEmailAddress { get; set; }
        public string BuyerUserID { get; set; }
        public string BuyerEmailAddress { get; set; }
        public string OrderID { get; set; }
        public string OrderLineItemID { get; set; }
        public string ItemID { get; set; }
        public string TransactionID { get; set; }
        public string ItemTitle { get; set; }
        public string SKU { get; set; }
        public DateTime SaleDate { get; set; }
        public string ListingSiteID { get; set; }
        public string TransactionCurrency { get; set; }
        public string CheckoutStatus_Status { get; set; }
        public int Quantity { get; set; }

        /// <summary>
        /// Unit price times quantity.
        /// </summary>
        public double OrderSubTotal { get; set; }
        public double ItemCost { get; set; }
        public double OriginalItemCost { get; set; }
        public double CMP_ShippingServiceCost { get; set; }
        public double CMP_SalesTaxAmount { get; set; }
        public double CMP_AdjustmentAmount { get; set; }
        public double CMP_TotaleBayFees { get; set; }
        public double CMP_PayPalFees { get; set; }
        public double CMP_FinalValueFee { get; set; }
        public double CMP_HandlingCostToSeller { get; set; }
        public double Original_CMP_HandlingCostToSeller { get; set; }
        public double CMP_ShippingCostToSeller { get; set; }
        public double Original_CMP_ShippingCostToSeller { get; set; }

        /// <summary>
        /// What the buyer paid without the taxes: the sub-total and the shipping.
        /// </summary>
        public double TotalInExcludingTaxes
        {
            get { return OrderSubTotal + CMP_ShippingServiceCost; }
        }

        /// <summary>
        /// What the sale cost the seller: eBay's and PayPal's fees, and the shipping and handling
        /// the seller paid.
        /// </summary>
        public double TotalOut
        {
            get { return CMP_TotaleBayFees + CMP_PayPalFees + CMP_ShippingCostToSeller + CMP_HandlingCostToSeller; }
        }

        public bool IsConsignorSale { get; set; }
        public long? ConsignorID { get; set; }
        public long? OriginalConsignorID { get; set; }
        public string ConsignorName { get; set; }
        public long? ConsignorPolicyID { get; set; }
        public long? OriginalConsignorPolicyID { get; set; }
        public string PolicyName { get; set; }
        public string PolicyType { get; set; }
        public double PercentOrAmount { get; set; }
        public double AdditionalAmountToChargeForPercentBasedSlabRate { get; set; }
        public double? AmountToChargeForEachListing { get; set; }
        public int NumTimesListed { get; set; }
        public double SaleAmountUsedForCalculatingCommission { get; set; }
        public double ConsignorCommission { get; set; }
        public double AmountPayableToConsignor { get; set; }
        public bool IsConsignorPaid { get; set; }
        public bool OriginalIsConsignorPaid { get; set; }

        public string Name { get; set; }
        public string Street { get; set; }
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string CityName { get; set; }
        public string StateOrProvince { get; set; }
        public string CountryName { get; set; }
        public string PostalCode { get; set; }
        public string Phone { get; set; }

        /// <summary>
        /// Set when a value was changed after loading.
        /// </summary>
        public bool IsDirty { get; set; }
    }
}
