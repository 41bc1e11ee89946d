/*
 * Holds one sold line item as a flat record: eBay order and transaction identifiers, payment, fee,
 * feedback, status, tax and variation details, plus the program's own consignor, cost and folder
 * bookkeeping. Underscore prefixes such as Status_, Variation_ or FeedbackLeft_ group related
 * values into single properties. All members are independent auto-properties, so nothing here
 * keeps totals, converted amounts or tax fields consistent with each other.
 */
using eBayAPIManager.ebaySvc;
using System;

namespace DataObject
{
    public class TransactionDOType : Common.DataObject.BaseDOType
    {
        /// <summary>
        /// OrderLineItemID, ItemID, TransactionID and OrderID are separate strings; none is derived
        /// from the others here.
        /// </summary>
        public string OrderLineItemID { get; set; }
        public string ItemID { get; set; }
        public string TransactionID { get; set; }
        public string OrderID { get; set; }
        /// <summary>
        /// Money amounts are non-nullable doubles that default to 0, so an amount that was never
        /// filled reads the same as a real zero.
        /// </summary>
        public double ActualHandlingCost { get; set; }
        public double ActualShippingCost { get; set; }
        public double AdjustmentAmount { get; set; }
        public double AmountPaid { get; set; }
        public bool? BestOfferSale { get; set; }
        public string BuyerCheckoutMessage { get; set; }
        public double BuyerGuaranteePrice { get; set; }
        public string BuyerPaidStatus { get; set; }
        public double ConvertedAdjustmentAmount { get; set; }
        public double ConvertedAmountPaid { get; set; }
        public double ConvertedTransactionPrice { get; set; }
        /// <summary>
        /// Dates and several flags are nullable, so an unknown value stays null rather than
        /// becoming DateTime.MinValue or false.
        /// </summary>
        public DateTime? CreatedDate { get; set; }
        public string DepositType { get; set; }
        public bool FeedbackLeft { get; set; }
        public string FeedbackLeft_CommentText { get; set; }
        public string FeedbackLeft_CommentType { get; set; }
        public bool FeedbackReceived { get; set; }
        public string FeedbackReceived_CommentText { get; set; }
        public string FeedbackReceived_CommentType { get; set; }
        public double TotaleBayFees { get; set; }
        public double FinalValueFee { get; set; }
        public bool? IntangibleItem { get; set; }
        public DateTime? InvoiceSentTime { get; set; }
        public bool? IsMultiLegShipping { get; set; }
        public string LCRP_ProStoresStoreName { get; set; }
        public string LCRP_SellerThirdPartyUsername { get; set; }
        public string PaisaPayID { get; set; }
        public string PayPalEmailAddress { get; set; }
        public string Platform { get; set; }
        public int? QuantityPurchased { get; set; }
        public double RefundAmount { get; set; }
        public bool? SellerContactBuyerByEmail { get; set; }
        public string SellerPaidStatus { get; set; }
        public string ShipmentTrackingDetails { get; set; }
        public bool? Status_BuyerSelectedShipping { get; set; }
        public string Status_CheckoutStatus { get; set; }
        public string Status_CompleteStatus { get; set; }
        public string Status_eBayPaymentStatus { get; set; }
        public bool? Status_IntegratedMerchantCreditCardEnabled { get; set; }
        public DateTime? Status_LastTimeModified { get; set; }
        public string Status_PaymentHoldStatus { get; set; }
        public string Status_PaymentMethodUsed { get; set; }
        public double Taxes_TotalTaxAmount { get; set; }
        public double TotalPrice { get; set; }
        public double TotalTransactionPrice { get; set; }
        public double TransactionPrice { get; set; }
        /// <summary>
        /// TransactionSiteID and ListingSiteID both use SiteCodeType from the eBay service
        /// reference and are set separately, so they can differ.
        /// </summary>
        public SiteCodeType? TransactionSiteID { get; set; }
        public string UnpaidItem_Status { get; set; }
        public string UnpaidItem_Type { get; set; }
        public int? Variation_Quantity { get; set; }
        public string Variation_SKU { get; set; }
        public double Variation_StartPrice { get; set; }
        public double Variation_UnitCost { get; set; }
        public int? Variation_UnitsAvailable { get; set; }
        public string Variation_Specifics { get; set; }
        /// <summary>
        /// Sale, consignor and policy links are nullable longs, so null means no such link has been
        /// assigned.
        /// </summary>
        public long? BTSaleID { get; set; }
        public string BuyerEmailAddress { get; set; }
        public long? ConsignorID { get; set; }
        public long? ConsignorPolicyID { get; set; }
        /// <summary>
        /// ConsignorCommission and AmountPayableToConsignor are stored values, not computed from
        /// TotalPrice or from each other.
        /// </summary>
        public double ConsignorCommission { get; set; }
        public double AmountPayableToConsignor { get; set; }
        public string DisputeID { get; set; }
        public bool? IsConsignorPaid { get; set; }
        public string Notes { get; set; }
        public double InsuranceCost { get; set; }
        public double InsuranceValue { get; set; }
        public double ItemCost { get; set; }
        public double ShippingCost { get; set; }
        public double PaypalFees { get; set; }
        public double AdjustmentCost { get; set; }
        /// <summary>
        /// ExchangeRate and ExchangeRate2 are two independent values; no relation between them is
        /// enforced here.
        /// </summary>
        public double ExchangeRate { get; set; }
        public double ExchangeRate2 { get; set; }
        public string SaleStatus { get; set; }
        public long FolderID { get; set; }
        public string CFNamesAndValues { get; set; }
        public SiteCodeType? ListingSiteID { get; set; }
        public bool eBayCollectAndRemitTax { get; set; }
        /// <summary>
        /// TotalTaxAmount is a decimal, separate from the double Taxes_TotalTaxAmount above;
        /// setting one leaves the other unchanged.
        /// </summary>
        public decimal TotalTaxAmount { get; set; }
    }
}
