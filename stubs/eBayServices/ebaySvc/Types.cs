// Stand-in for the request, response and data classes of eBay's Trading API proxy (generated
// from eBaySvc.wsdl, namespace urn:ebay:apis:eBLBaseComponents), which is not in the repository.
// Only the types and members that 001, 002 and 003 use, plus the main payload of each response;
// names are the schema's own, so XmlSerializer reads and writes what the Trading API sends.
using System;
using System.Xml.Serialization;

namespace eBayAPIManager.ebaySvc
{
    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    [XmlRoot("RequesterCredentials", Namespace = "urn:ebay:apis:eBLBaseComponents", IsNullable = false)]
    public partial class CustomSecurityHeaderType : System.Web.Services.Protocols.SoapHeader
    {
        public string eBayAuthToken { get; set; }

        public UserIdPasswordType Credentials { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class UserIdPasswordType
    {
        public string AppId { get; set; }

        public string DevId { get; set; }

        /// <summary>
        /// UserIdPasswordType carries only AppId, DevId and AuthCert in this stub, while the
        /// generated Trading API class also carries Username and Password, so those two credentials
        /// cannot be set through it.
        /// </summary>
        public string AuthCert { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AbstractRequestType
    {
        [XmlElement("DetailLevel")]
        public DetailLevelCodeType[] DetailLevel { get; set; }

        /// <summary>
        /// AbstractRequestType carries only DetailLevel and Version in this stub, while the
        /// generated class also exposes request fields such as ErrorLanguage, MessageID,
        /// WarningLevel and OutputSelector. Callers built against this stub cannot set them, and
        /// XmlSerializer never writes them.
        /// </summary>
        public string Version { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AbstractResponseType
    {
        public DateTime Timestamp { get; set; }
        [XmlIgnore] public bool TimestampSpecified { get; set; }

        public AckCodeType Ack { get; set; }
        [XmlIgnore] public bool AckSpecified { get; set; }

        /// <summary>
        /// AbstractResponseType keeps only Timestamp, Ack and Errors in this stub. Other response
        /// elements that the generated class exposes, such as Version, Build and CorrelationID, are
        /// unknown here, so XmlSerializer skips them when it reads a response and they are lost.
        /// </summary>
        [XmlElement("Errors")]
        public ErrorType[] Errors { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ErrorType
    {
        /// <summary>
        /// ErrorType has no ShortMessage in this stub, unlike the generated class, so only
        /// LongMessage, ErrorCode, SeverityCode and ErrorParameters survive deserialization of an
        /// error.
        /// </summary>
        public string LongMessage { get; set; }

        public string ErrorCode { get; set; }

        public SeverityCodeType SeverityCode { get; set; }
        [XmlIgnore] public bool SeverityCodeSpecified { get; set; }

        [XmlElement("ErrorParameters")]
        public ErrorParameterType[] ErrorParameters { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ErrorParameterType
    {
        public string Value { get; set; }

        [XmlAttribute]
        public string ParamID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AmountType
    {
        [XmlAttribute]
        public CurrencyCodeType currencyID { get; set; }

        [XmlText]
        public double Value { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class PaginationType
    {
        public int EntriesPerPage { get; set; }
        [XmlIgnore] public bool EntriesPerPageSpecified { get; set; }

        public int PageNumber { get; set; }
        [XmlIgnore] public bool PageNumberSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ItemType
    {
        public string ItemID { get; set; }

        public string UUID { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string SellerProvidedTitle { get; set; }

        public string Description { get; set; }

        public string SKU { get; set; }

        public ListingTypeCodeType ListingType { get; set; }
        [XmlIgnore] public bool ListingTypeSpecified { get; set; }

        public string ListingDuration { get; set; }

        public ListingSubtypeCodeType ListingSubtype2 { get; set; }
        [XmlIgnore] public bool ListingSubtype2Specified { get; set; }

        [XmlElement("ListingEnhancement")]
        public ListingEnhancementsCodeType[] ListingEnhancement { get; set; }

        public ListingDetailsType ListingDetails { get; set; }

        public SiteCodeType Site { get; set; }
        [XmlIgnore] public bool SiteSpecified { get; set; }

        public CountryCodeType Country { get; set; }
        [XmlIgnore] public bool CountrySpecified { get; set; }

        public CurrencyCodeType Currency { get; set; }
        [XmlIgnore] public bool CurrencySpecified { get; set; }

        public string Location { get; set; }

        public string PostalCode { get; set; }

        [XmlElement("PaymentMethods")]
        public BuyerPaymentMethodCodeType[] PaymentMethods { get; set; }

        public string PayPalEmailAddress { get; set; }

        public CategoryType PrimaryCategory { get; set; }

        public CategoryType SecondaryCategory { get; set; }

        public FreeAddedCategoryType FreeAddedCategory { get; set; }

        public int Quantity { get; set; }
        [XmlIgnore] public bool QuantitySpecified { get; set; }

        public QuantityRestrictionPerBuyerInfoType QuantityRestrictionPerBuyer { get; set; }

        public AmountType StartPrice { get; set; }

        public AmountType BuyItNowPrice { get; set; }

        public AmountType ReservePrice { get; set; }

        public AmountType CeilingPrice { get; set; }

        public AmountType FloorPrice { get; set; }

        public SellingStatusType SellingStatus { get; set; }

        public UserType Seller { get; set; }

        public ShippingDetailsType ShippingDetails { get; set; }

        [XmlElement("ShipToLocations")]
        public string[] ShipToLocations { get; set; }

        public ShipPackageDetailsType ShippingPackageDetails { get; set; }

        public ShippingServiceCostOverrideListType ShippingServiceCostOverrideList { get; set; }

        public ReturnPolicyType ReturnPolicy { get; set; }

        public PictureDetailsType PictureDetails { get; set; }

        public ProductListingDetailsType ProductListingDetails { get; set; }

        [XmlArrayItem("NameValueList", IsNullable = false)]
        public NameValueListType[] ItemSpecifics { get; set; }

        public ItemCompatibilityListType ItemCompatibilityList { get; set; }

        public int ItemCompatibilityCount { get; set; }
        [XmlIgnore] public bool ItemCompatibilityCountSpecified { get; set; }

        public VariationsType Variations { get; set; }

        public int ConditionID { get; set; }
        [XmlIgnore] public bool ConditionIDSpecified { get; set; }

        public string ConditionDisplayName { get; set; }

        public string ConditionDescription { get; set; }

        public ConditionDescriptorsType ConditionDescriptors { get; set; }

        public int DispatchTimeMax { get; set; }
        [XmlIgnore] public bool DispatchTimeMaxSpecified { get; set; }

        public bool AutoPay { get; set; }
        [XmlIgnore] public bool AutoPaySpecified { get; set; }

        public bool BuyerResponsibleForShipping { get; set; }
        [XmlIgnore] public bool BuyerResponsibleForShippingSpecified { get; set; }

        public bool CategoryMappingAllowed { get; set; }
        [XmlIgnore] public bool CategoryMappingAllowedSpecified { get; set; }

        public bool DisableBuyerRequirements { get; set; }
        [XmlIgnore] public bool DisableBuyerRequirementsSpecified { get; set; }

        public bool GetItFast { get; set; }
        [XmlIgnore] public bool GetItFastSpecified { get; set; }

        public bool HideFromSearch { get; set; }
        [XmlIgnore] public bool HideFromSearchSpecified { get; set; }

        public ReasonHideFromSearchCodeType ReasonHideFromSearch { get; set; }
        [XmlIgnore] public bool ReasonHideFromSearchSpecified { get; set; }

        public bool IntegratedMerchantCreditCardEnabled { get; set; }
        [XmlIgnore] public bool IntegratedMerchantCreditCardEnabledSpecified { get; set; }

        public bool PrivateListing { get; set; }
        [XmlIgnore] public bool PrivateListingSpecified { get; set; }

        public bool TopRatedListing { get; set; }
        [XmlIgnore] public bool TopRatedListingSpecified { get; set; }

        public bool UseTaxTable { get; set; }
        [XmlIgnore] public bool UseTaxTableSpecified { get; set; }

        public bool AvailableForPickupDropOff { get; set; }
        [XmlIgnore] public bool AvailableForPickupDropOffSpecified { get; set; }

        public bool eBayPlus { get; set; }
        [XmlIgnore] public bool eBayPlusSpecified { get; set; }

        public bool eMailDeliveryAvailable { get; set; }
        [XmlIgnore] public bool eMailDeliveryAvailableSpecified { get; set; }

        public long HitCount { get; set; }
        [XmlIgnore] public bool HitCountSpecified { get; set; }

        public long WatchCount { get; set; }
        [XmlIgnore] public bool WatchCountSpecified { get; set; }

        public long TotalQuestionCount { get; set; }
        [XmlIgnore] public bool TotalQuestionCountSpecified { get; set; }

        public long RelistParentID { get; set; }
        [XmlIgnore] public bool RelistParentIDSpecified { get; set; }

        public DateTime ScheduleTime { get; set; }
        [XmlIgnore] public bool ScheduleTimeSpecified { get; set; }

        public InventoryTrackingMethodCodeType InventoryTrackingMethod { get; set; }
        [XmlIgnore] public bool InventoryTrackingMethodSpecified { get; set; }

        public BestOfferDetailsType BestOfferDetails { get; set; }

        public BiddingDetailsType BiddingDetails { get; set; }

        public BuyerRequirementDetailsType BuyerRequirementDetails { get; set; }

        public CharityType Charity { get; set; }

        public DigitalGoodInfoType DigitalGoodInfo { get; set; }

        public DiscountPriceInfoType DiscountPriceInfo { get; set; }

        public ItemPolicyViolationType ItemPolicyViolation { get; set; }

        public PickupInStoreDetailsType PickupInStoreDetails { get; set; }

        public SellerProfilesType SellerProfiles { get; set; }

        public StorefrontType Storefront { get; set; }

        public VATDetailsType VATDetails { get; set; }

        [XmlElement("CrossBorderTrade")]
        public string[] CrossBorderTrade { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class NameValueListType
    {
        public string Name { get; set; }

        [XmlElement("Value")]
        public string[] Value { get; set; }

        public ItemSpecificSourceCodeType Source { get; set; }
        [XmlIgnore] public bool SourceSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ItemCompatibilityListType
    {
        /// <summary>
        /// ItemCompatibilityListType holds only the Compatibility entries in this stub, while the
        /// generated class also has a ReplaceAll flag, which cannot be sent through it.
        /// </summary>
        [XmlElement("Compatibility")]
        public ItemCompatibilityType[] Compatibility { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ItemCompatibilityType
    {
        [XmlElement("NameValueList")]
        public NameValueListType[] NameValueList { get; set; }

        public string CompatibilityNotes { get; set; }

        public bool Delete { get; set; }
        [XmlIgnore] public bool DeleteSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ConditionDescriptorsType
    {
        [XmlElement("ConditionDescriptor")]
        public ConditionDescriptorType[] ConditionDescriptor { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ConditionDescriptorType
    {
        public string Name { get; set; }

        [XmlElement("Value")]
        public string[] Value { get; set; }

        public string AdditionalInfo { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class VariationsType
    {
        [XmlElement("Variation")]
        public VariationType[] Variation { get; set; }

        [XmlElement("Pictures")]
        public PicturesType[] Pictures { get; set; }

        [XmlArrayItem("NameValueList", IsNullable = false)]
        public NameValueListType[] VariationSpecificsSet { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class VariationType
    {
        public string SKU { get; set; }

        public AmountType StartPrice { get; set; }

        public int Quantity { get; set; }
        [XmlIgnore] public bool QuantitySpecified { get; set; }

        [XmlArrayItem("NameValueList", IsNullable = false)]
        public NameValueListType[] VariationSpecifics { get; set; }

        public int UnitsAvailable { get; set; }
        [XmlIgnore] public bool UnitsAvailableSpecified { get; set; }

        public SellingStatusType SellingStatus { get; set; }

        public DiscountPriceInfoType DiscountPriceInfo { get; set; }

        public VariationProductListingDetailsType VariationProductListingDetails { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class PicturesType
    {
        public string VariationSpecificName { get; set; }

        [XmlElement("VariationSpecificPictureSet")]
        public VariationSpecificPictureSetType[] VariationSpecificPictureSet { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class VariationSpecificPictureSetType
    {
        public string VariationSpecificValue { get; set; }

        [XmlElement("PictureURL")]
        public string[] PictureURL { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ShippingServiceCostOverrideListType
    {
        [XmlElement("ShippingServiceCostOverride")]
        public ShippingServiceCostOverrideType[] ShippingServiceCostOverride { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ShippingServiceCostOverrideType
    {
        public int ShippingServicePriority { get; set; }
        [XmlIgnore] public bool ShippingServicePrioritySpecified { get; set; }

        public ShippingServiceType ShippingServiceType { get; set; }
        [XmlIgnore] public bool ShippingServiceTypeSpecified { get; set; }

        public AmountType ShippingServiceCost { get; set; }

        public AmountType ShippingServiceAdditionalCost { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ShippingDetailsType
    {
        public CalculatedShippingRateType CalculatedShippingRate { get; set; }

        public string PaymentInstructions { get; set; }

        public SalesTaxType SalesTax { get; set; }

        [XmlElement("ShippingServiceOptions")]
        public ShippingServiceOptionsType[] ShippingServiceOptions { get; set; }

        [XmlElement("InternationalShippingServiceOption")]
        public InternationalShippingServiceOptionsType[] InternationalShippingServiceOption { get; set; }

        /// <summary>
        /// TaxJurisdictionType has an empty body in this stub, unlike the generated class, which
        /// carries members such as JurisdictionID, SalesTaxPercent and ShippingIncludedInTax. Each
        /// TaxJurisdiction read into TaxTable therefore yields an object with no data, and writing
        /// TaxTable back sends empty elements.
        /// </summary>
        [XmlArrayItem("TaxJurisdiction", IsNullable = false)]
        public TaxJurisdictionType[] TaxTable { get; set; }

        public ShippingTypeCodeType ShippingType { get; set; }
        [XmlIgnore] public bool ShippingTypeSpecified { get; set; }

        public int SellingManagerSalesRecordNumber { get; set; }
        [XmlIgnore] public bool SellingManagerSalesRecordNumberSpecified { get; set; }

        [XmlElement("ShipmentTrackingDetails")]
        public ShipmentTrackingDetailsType[] ShipmentTrackingDetails { get; set; }

        [XmlElement("ExcludeShipToLocation")]
        public string[] ExcludeShipToLocation { get; set; }

        public bool GlobalShipping { get; set; }
        [XmlIgnore] public bool GlobalShippingSpecified { get; set; }

        public string ShippingDiscountProfileID { get; set; }

        public string InternationalShippingDiscountProfileID { get; set; }

        public bool PromotionalShippingDiscount { get; set; }
        [XmlIgnore] public bool PromotionalShippingDiscountSpecified { get; set; }

        public bool InternationalPromotionalShippingDiscount { get; set; }
        [XmlIgnore] public bool InternationalPromotionalShippingDiscountSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ShippingServiceOptionsType
    {
        public string ShippingService { get; set; }

        public AmountType ShippingServiceCost { get; set; }

        public AmountType ShippingServiceAdditionalCost { get; set; }

        public int ShippingServicePriority { get; set; }
        [XmlIgnore] public bool ShippingServicePrioritySpecified { get; set; }

        public bool ExpeditedService { get; set; }
        [XmlIgnore] public bool ExpeditedServiceSpecified { get; set; }

        public int ShippingTimeMin { get; set; }
        [XmlIgnore] public bool ShippingTimeMinSpecified { get; set; }

        public int ShippingTimeMax { get; set; }
        [XmlIgnore] public bool ShippingTimeMaxSpecified { get; set; }

        public bool FreeShipping { get; set; }
        [XmlIgnore] public bool FreeShippingSpecified { get; set; }

        public AmountType ShippingInsuranceCost { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class InternationalShippingServiceOptionsType
    {
        public string ShippingService { get; set; }

        public AmountType ShippingServiceCost { get; set; }

        public AmountType ShippingServiceAdditionalCost { get; set; }

        [XmlElement("ShipToLocation")]
        public string[] ShipToLocation { get; set; }

        public int ShippingServicePriority { get; set; }
        [XmlIgnore] public bool ShippingServicePrioritySpecified { get; set; }

        public AmountType ShippingInsuranceCost { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ShipmentType
    {
        public DateTime ShippedTime { get; set; }
        [XmlIgnore] public bool ShippedTimeSpecified { get; set; }

        [XmlElement("ShipmentTrackingDetails")]
        public ShipmentTrackingDetailsType[] ShipmentTrackingDetails { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ShipmentTrackingDetailsType
    {
        public string ShippingCarrierUsed { get; set; }

        public string ShipmentTrackingNumber { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class OrderType
    {
        public string OrderID { get; set; }

        public OrderStatusCodeType OrderStatus { get; set; }
        [XmlIgnore] public bool OrderStatusSpecified { get; set; }

        public AmountType AdjustmentAmount { get; set; }

        public AmountType AmountPaid { get; set; }

        public AmountType AmountSaved { get; set; }

        public CheckoutStatusType CheckoutStatus { get; set; }

        public ShippingDetailsType ShippingDetails { get; set; }

        public TradingRoleCodeType CreatingUserRole { get; set; }
        [XmlIgnore] public bool CreatingUserRoleSpecified { get; set; }

        public DateTime CreatedTime { get; set; }
        [XmlIgnore] public bool CreatedTimeSpecified { get; set; }

        [XmlElement("PaymentMethods")]
        public BuyerPaymentMethodCodeType[] PaymentMethods { get; set; }

        public AddressType ShippingAddress { get; set; }

        public ShippingServiceOptionsType ShippingServiceSelected { get; set; }

        public AmountType Subtotal { get; set; }

        public AmountType Total { get; set; }

        [XmlElement("ExternalTransaction")]
        public ExternalTransactionType[] ExternalTransaction { get; set; }

        [XmlArrayItem("Transaction", IsNullable = false)]
        public TransactionType[] TransactionArray { get; set; }

        public string BuyerUserID { get; set; }

        public DateTime PaidTime { get; set; }
        [XmlIgnore] public bool PaidTimeSpecified { get; set; }

        public DateTime ShippedTime { get; set; }
        [XmlIgnore] public bool ShippedTimeSpecified { get; set; }

        public bool IntegratedMerchantCreditCardEnabled { get; set; }
        [XmlIgnore] public bool IntegratedMerchantCreditCardEnabledSpecified { get; set; }

        public string BuyerCheckoutMessage { get; set; }

        public PaymentHoldStatusCodeType PaymentHoldStatus { get; set; }
        [XmlIgnore] public bool PaymentHoldStatusSpecified { get; set; }

        public PaymentHoldDetailsType PaymentHoldDetails { get; set; }

        public AmountType RefundAmount { get; set; }

        public string RefundStatus { get; set; }

        public bool IsMultiLegShipping { get; set; }
        [XmlIgnore] public bool IsMultiLegShippingSpecified { get; set; }

        public MultiLegShippingDetailsType MultiLegShippingDetails { get; set; }

        public PaymentsInformationType MonetaryDetails { get; set; }

        public string SellerUserID { get; set; }

        public CancelStatusCodeType CancelStatus { get; set; }
        [XmlIgnore] public bool CancelStatusSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ExternalTransactionType
    {
        public string ExternalTransactionID { get; set; }

        public PaymentTransactionStatusCodeType ExternalTransactionStatus { get; set; }
        [XmlIgnore] public bool ExternalTransactionStatusSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class PaymentsInformationType
    {
        public PaymentInformationType Payments { get; set; }

        public RefundInformationType Refunds { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class PaymentInformationType
    {
        [XmlElement("Payment")]
        public PaymentTransactionType[] Payment { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class RefundInformationType
    {
        [XmlElement("Refund")]
        public RefundTransactionInfoType[] Refund { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class PaymentTransactionType
    {
        public AmountType PaymentAmount { get; set; }

        public AmountType FeeOrCreditAmount { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class RefundTransactionInfoType
    {
        public AmountType RefundAmount { get; set; }

        public AmountType FeeOrCreditAmount { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class TransactionType
    {
        public AmountType AmountPaid { get; set; }

        public AmountType AdjustmentAmount { get; set; }

        public AmountType ConvertedAdjustmentAmount { get; set; }

        public UserType Buyer { get; set; }

        public ShippingDetailsType ShippingDetails { get; set; }

        public AmountType ConvertedAmountPaid { get; set; }

        public AmountType ConvertedTransactionPrice { get; set; }

        public DateTime CreatedDate { get; set; }
        [XmlIgnore] public bool CreatedDateSpecified { get; set; }

        public DepositTypeCodeType DepositType { get; set; }
        [XmlIgnore] public bool DepositTypeSpecified { get; set; }

        public ItemType Item { get; set; }

        public int QuantityPurchased { get; set; }
        [XmlIgnore] public bool QuantityPurchasedSpecified { get; set; }

        public TransactionStatusType Status { get; set; }

        public string TransactionID { get; set; }

        public AmountType TransactionPrice { get; set; }

        public bool BestOfferSale { get; set; }
        [XmlIgnore] public bool BestOfferSaleSpecified { get; set; }

        public decimal VATPercent { get; set; }
        [XmlIgnore] public bool VATPercentSpecified { get; set; }

        public AmountType FinalValueFee { get; set; }

        public FeedbackInfoType FeedbackLeft { get; set; }

        public FeedbackInfoType FeedbackReceived { get; set; }

        public OrderType ContainingOrder { get; set; }

        public string PayPalEmailAddress { get; set; }

        public string PaisaPayID { get; set; }

        public AmountType BuyerGuaranteePrice { get; set; }

        public VariationType Variation { get; set; }

        public string BuyerCheckoutMessage { get; set; }

        public AmountType TotalPrice { get; set; }

        public TaxesType Taxes { get; set; }

        public AmountType ActualShippingCost { get; set; }

        public AmountType ActualHandlingCost { get; set; }

        public string OrderLineItemID { get; set; }

        public bool IntangibleItem { get; set; }
        [XmlIgnore] public bool IntangibleItemSpecified { get; set; }

        public PaidStatusCodeType SellerPaidStatus { get; set; }
        [XmlIgnore] public bool SellerPaidStatusSpecified { get; set; }

        public PaidStatusCodeType BuyerPaidStatus { get; set; }
        [XmlIgnore] public bool BuyerPaidStatusSpecified { get; set; }

        public DateTime InvoiceSentTime { get; set; }
        [XmlIgnore] public bool InvoiceSentTimeSpecified { get; set; }

        public ListingCheckoutRedirectPreferenceType ListingCheckoutRedirectPreference { get; set; }

        public AmountType RefundAmount { get; set; }

        public SiteCodeType TransactionSiteID { get; set; }
        [XmlIgnore] public bool TransactionSiteIDSpecified { get; set; }

        public TransactionPlatformCodeType Platform { get; set; }
        [XmlIgnore] public bool PlatformSpecified { get; set; }

        public UnpaidItemType UnpaidItem { get; set; }

        public bool IsMultiLegShipping { get; set; }
        [XmlIgnore] public bool IsMultiLegShippingSpecified { get; set; }

        public bool SellerContactBuyerByEmail { get; set; }
        [XmlIgnore] public bool SellerContactBuyerByEmailSpecified { get; set; }

        public bool eBayCollectAndRemitTax { get; set; }
        [XmlIgnore] public bool eBayCollectAndRemitTaxSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AddressType
    {
        public string Name { get; set; }

        public string Street { get; set; }

        public string Street1 { get; set; }

        public string Street2 { get; set; }

        public string CityName { get; set; }

        public string County { get; set; }

        public string StateOrProvince { get; set; }

        public CountryCodeType Country { get; set; }
        [XmlIgnore] public bool CountrySpecified { get; set; }

        public string CountryName { get; set; }

        public string Phone { get; set; }

        public CountryCodeType PhoneCountryCode { get; set; }
        [XmlIgnore] public bool PhoneCountryCodeSpecified { get; set; }

        public string PhoneCountryPrefix { get; set; }

        public string PhoneAreaOrCityCode { get; set; }

        public string PhoneLocalNumber { get; set; }

        public string Phone2 { get; set; }

        public string PostalCode { get; set; }

        public string AddressID { get; set; }

        public AddressOwnerCodeType AddressOwner { get; set; }
        [XmlIgnore] public bool AddressOwnerSpecified { get; set; }

        public string ExternalAddressID { get; set; }

        public string InternationalName { get; set; }

        public string InternationalStateAndCity { get; set; }

        public string InternationalStreet { get; set; }

        public string CompanyName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public AddressUsageCodeType AddressUsage { get; set; }
        [XmlIgnore] public bool AddressUsageSpecified { get; set; }

        public string ReferenceID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class UserType
    {
        public string Email { get; set; }

        public int FeedbackScore { get; set; }
        [XmlIgnore] public bool FeedbackScoreSpecified { get; set; }

        public FeedbackRatingStarCodeType FeedbackRatingStar { get; set; }
        [XmlIgnore] public bool FeedbackRatingStarSpecified { get; set; }

        public AddressType RegistrationAddress { get; set; }

        public DateTime RegistrationDate { get; set; }
        [XmlIgnore] public bool RegistrationDateSpecified { get; set; }

        public SiteCodeType Site { get; set; }
        [XmlIgnore] public bool SiteSpecified { get; set; }

        public string UserID { get; set; }

        public bool UserIDChanged { get; set; }
        [XmlIgnore] public bool UserIDChangedSpecified { get; set; }

        public SellerType SellerInfo { get; set; }

        public PayPalAccountLevelCodeType PayPalAccountLevel { get; set; }
        [XmlIgnore] public bool PayPalAccountLevelSpecified { get; set; }

        public PayPalAccountTypeCodeType PayPalAccountType { get; set; }
        [XmlIgnore] public bool PayPalAccountTypeSpecified { get; set; }

        public PayPalAccountStatusCodeType PayPalAccountStatus { get; set; }
        [XmlIgnore] public bool PayPalAccountStatusSpecified { get; set; }

        [XmlElement("UserSubscription")]
        public EBaySubscriptionTypeCodeType[] UserSubscription { get; set; }

        [XmlElement("SkypeID")]
        public string[] SkypeID { get; set; }

        public string BillingEmail { get; set; }

        public BuyerType BuyerInfo { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class BuyerType
    {
        public AddressType ShippingAddress { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AccountEntryType
    {
        public AccountDetailEntryCodeType AccountDetailsEntryType { get; set; }
        [XmlIgnore] public bool AccountDetailsEntryTypeSpecified { get; set; }

        public string Description { get; set; }

        public AmountType Balance { get; set; }

        public DateTime Date { get; set; }
        [XmlIgnore] public bool DateSpecified { get; set; }

        public AmountType GrossDetailAmount { get; set; }

        public string ItemID { get; set; }

        public string Memo { get; set; }

        public AmountType ConversionRate { get; set; }

        public AmountType NetDetailAmount { get; set; }

        public string RefNumber { get; set; }

        public decimal VATPercent { get; set; }
        [XmlIgnore] public bool VATPercentSpecified { get; set; }

        public string Title { get; set; }

        public string OrderLineItemID { get; set; }

        public string TransactionID { get; set; }

        public bool ReceivedTopRatedDiscount { get; set; }
        [XmlIgnore] public bool ReceivedTopRatedDiscountSpecified { get; set; }

        public string OrderId { get; set; }

        public bool Netted { get; set; }
        [XmlIgnore] public bool NettedSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class BestOfferType
    {
        public string BestOfferID { get; set; }

        public DateTime ExpirationTime { get; set; }
        [XmlIgnore] public bool ExpirationTimeSpecified { get; set; }

        public UserType Buyer { get; set; }

        public AmountType Price { get; set; }

        public BestOfferStatusCodeType Status { get; set; }
        [XmlIgnore] public bool StatusSpecified { get; set; }

        public int Quantity { get; set; }
        [XmlIgnore] public bool QuantitySpecified { get; set; }

        public string BuyerMessage { get; set; }

        public BestOfferTypeCodeType BestOfferCodeType { get; set; }
        [XmlIgnore] public bool BestOfferCodeTypeSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ItemBestOffersArrayType
    {
        [XmlElement("ItemBestOffers")]
        public ItemBestOffersType[] ItemBestOffers { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ItemBestOffersType
    {
        [XmlArrayItem("BestOffer", IsNullable = false)]
        public BestOfferType[] BestOfferArray { get; set; }

        public ItemType Item { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class FeedbackDetailType
    {
        public string CommentText { get; set; }

        public CommentTypeCodeType CommentType { get; set; }
        [XmlIgnore] public bool CommentTypeSpecified { get; set; }

        public TradingRoleCodeType Role { get; set; }
        [XmlIgnore] public bool RoleSpecified { get; set; }

        public string OrderLineItemID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ItemListCustomizationType
    {
        public bool Include { get; set; }
        [XmlIgnore] public bool IncludeSpecified { get; set; }

        public ItemSortTypeCodeType Sort { get; set; }
        [XmlIgnore] public bool SortSpecified { get; set; }

        public int DurationInDays { get; set; }
        [XmlIgnore] public bool DurationInDaysSpecified { get; set; }

        public bool IncludeNotes { get; set; }
        [XmlIgnore] public bool IncludeNotesSpecified { get; set; }

        public PaginationType Pagination { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ShippingServiceDetailsType
    {
        public string Description { get; set; }

        public bool ExpeditedService { get; set; }
        [XmlIgnore] public bool ExpeditedServiceSpecified { get; set; }

        public bool InternationalService { get; set; }
        [XmlIgnore] public bool InternationalServiceSpecified { get; set; }

        public string ShippingService { get; set; }

        public int ShippingServiceID { get; set; }
        [XmlIgnore] public bool ShippingServiceIDSpecified { get; set; }

        public int ShippingTimeMax { get; set; }
        [XmlIgnore] public bool ShippingTimeMaxSpecified { get; set; }

        public int ShippingTimeMin { get; set; }
        [XmlIgnore] public bool ShippingTimeMinSpecified { get; set; }

        public ShippingServiceCodeType ShippingServiceCode { get; set; }
        [XmlIgnore] public bool ShippingServiceCodeSpecified { get; set; }

        [XmlElement("ServiceType")]
        public ShippingTypeCodeType[] ServiceType { get; set; }

        [XmlElement("ShippingPackage")]
        public ShippingPackageCodeType[] ShippingPackage { get; set; }

        public bool DimensionsRequired { get; set; }
        [XmlIgnore] public bool DimensionsRequiredSpecified { get; set; }

        public bool ValidForSellingFlow { get; set; }
        [XmlIgnore] public bool ValidForSellingFlowSpecified { get; set; }

        public bool SurchargeApplicable { get; set; }
        [XmlIgnore] public bool SurchargeApplicableSpecified { get; set; }

        [XmlElement("ShippingCarrier")]
        public ShippingCarrierCodeType[] ShippingCarrier { get; set; }

        public bool CODService { get; set; }
        [XmlIgnore] public bool CODServiceSpecified { get; set; }

        public int MappedToShippingServiceID { get; set; }
        [XmlIgnore] public bool MappedToShippingServiceIDSpecified { get; set; }

        public CostGroupFlatCodeType CostGroupFlat { get; set; }
        [XmlIgnore] public bool CostGroupFlatSpecified { get; set; }

        public bool WeightRequired { get; set; }
        [XmlIgnore] public bool WeightRequiredSpecified { get; set; }

        public string ShippingCategory { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ReturnPolicyDetailsType
    {
        [XmlElement("Refund")]
        public RefundDetailsType[] Refund { get; set; }

        [XmlElement("ReturnsWithin")]
        public ReturnsWithinDetailsType[] ReturnsWithin { get; set; }

        [XmlElement("ReturnsAccepted")]
        public ReturnsAcceptedDetailsType[] ReturnsAccepted { get; set; }

        public bool Description { get; set; }
        [XmlIgnore] public bool DescriptionSpecified { get; set; }

        [XmlElement("WarrantyOffered")]
        public WarrantyOfferedDetailsType[] WarrantyOffered { get; set; }

        [XmlElement("WarrantyType")]
        public WarrantyTypeDetailsType[] WarrantyType { get; set; }

        [XmlElement("WarrantyDuration")]
        public WarrantyDurationDetailsType[] WarrantyDuration { get; set; }

        public bool EAN { get; set; }
        [XmlIgnore] public bool EANSpecified { get; set; }

        [XmlElement("ShippingCostPaidBy")]
        public ShippingCostPaidByDetailsType[] ShippingCostPaidBy { get; set; }

        [XmlElement("RestockingFeeValue")]
        public RestockingFeeValueDetailsType[] RestockingFeeValue { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class RefundDetailsType
    {
        public string RefundOption { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ReturnsWithinDetailsType
    {
        public string ReturnsWithinOption { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ReturnsAcceptedDetailsType
    {
        public string ReturnsAcceptedOption { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class WarrantyOfferedDetailsType
    {
        public string WarrantyOfferedOption { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class WarrantyTypeDetailsType
    {
        public string WarrantyTypeOption { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class WarrantyDurationDetailsType
    {
        public string WarrantyDurationOption { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ShippingCostPaidByDetailsType
    {
        public string ShippingCostPaidByOption { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class RestockingFeeValueDetailsType
    {
        public string RestockingFeeValueOption { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ThemeGroupType
    {
        public int GroupID { get; set; }
        [XmlIgnore] public bool GroupIDSpecified { get; set; }

        public string GroupName { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class DescriptionTemplateType
    {
        public int GroupID { get; set; }
        [XmlIgnore] public bool GroupIDSpecified { get; set; }

        public int ID { get; set; }
        [XmlIgnore] public bool IDSpecified { get; set; }

        public string ImageURL { get; set; }

        public string Name { get; set; }

        public string TemplateXML { get; set; }

        public DescriptionTemplateCodeType Type { get; set; }
        [XmlIgnore] public bool TypeSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class StoreType
    {
        public string Name { get; set; }

        [XmlArrayItem("CustomCategory", IsNullable = false)]
        public StoreCustomCategoryType[] CustomCategories { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class StoreCustomCategoryType
    {
        public long CategoryID { get; set; }
        [XmlIgnore] public bool CategoryIDSpecified { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }
        [XmlIgnore] public bool OrderSpecified { get; set; }

        [XmlElement("ChildCategory")]
        public StoreCustomCategoryType[] ChildCategory { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ConditionValuesType
    {
        [XmlElement("Condition")]
        public ConditionType[] Condition { get; set; }

        public string ConditionHelpURL { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ConditionType
    {
        public int ID { get; set; }
        [XmlIgnore] public bool IDSpecified { get; set; }

        public string DisplayName { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ListingDurationReferenceType
    {
        [XmlAttribute]
        public ListingTypeCodeType type { get; set; }
        [XmlIgnore] public bool typeSpecified { get; set; }

        [XmlText]
        public int Value { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ListingEnhancementDurationReferenceType
    {
        [XmlElement("Duration")]
        public string[] Duration { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class StoreOwnerExtendedListingDurationsType
    {
        [XmlElement("Duration")]
        public string[] Duration { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class FeatureDefinitionsType
    {
        public ListingDurationDefinitionsType ListingDurations { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ListingDurationDefinitionsType
    {
        [XmlElement("ListingDuration")]
        public ListingDurationDefinitionType[] ListingDuration { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SellerProfilePreferencesType
    {
        public bool SellerProfileOptedIn { get; set; }
        [XmlIgnore] public bool SellerProfileOptedInSpecified { get; set; }

        /// <summary>
        /// SupportedSellerProfileType has an empty body in this stub, unlike the generated class,
        /// which carries profile details such as ProfileID, ProfileType and ProfileName. Entries
        /// read into SupportedSellerProfiles keep only their count, not their content.
        /// </summary>
        [XmlArrayItem("SupportedSellerProfile", IsNullable = false)]
        public SupportedSellerProfileType[] SupportedSellerProfiles { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class FlatShippingDiscountType
    {
        public DiscountNameCodeType DiscountName { get; set; }
        [XmlIgnore] public bool DiscountNameSpecified { get; set; }

        [XmlElement("DiscountProfile")]
        public DiscountProfileType[] DiscountProfile { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class CalculatedShippingDiscountType
    {
        public DiscountNameCodeType DiscountName { get; set; }
        [XmlIgnore] public bool DiscountNameSpecified { get; set; }

        [XmlElement("DiscountProfile")]
        public DiscountProfileType[] DiscountProfile { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ListingDetailsType
    {
        public bool Adult { get; set; }
        [XmlIgnore] public bool AdultSpecified { get; set; }

        public bool BindingAuction { get; set; }
        [XmlIgnore] public bool BindingAuctionSpecified { get; set; }

        public bool CheckoutEnabled { get; set; }
        [XmlIgnore] public bool CheckoutEnabledSpecified { get; set; }

        public AmountType ConvertedStartPrice { get; set; }

        public bool HasReservePrice { get; set; }
        [XmlIgnore] public bool HasReservePriceSpecified { get; set; }

        public DateTime StartTime { get; set; }
        [XmlIgnore] public bool StartTimeSpecified { get; set; }

        public DateTime EndTime { get; set; }
        [XmlIgnore] public bool EndTimeSpecified { get; set; }

        public string ViewItemURL { get; set; }

        public bool HasUnansweredQuestions { get; set; }
        [XmlIgnore] public bool HasUnansweredQuestionsSpecified { get; set; }

        public bool HasPublicMessages { get; set; }
        [XmlIgnore] public bool HasPublicMessagesSpecified { get; set; }

        public string SecondChanceOriginalItemID { get; set; }

        public AmountType BestOfferAutoAcceptPrice { get; set; }

        public AmountType MinimumBestOfferPrice { get; set; }

        public bool PayPerLeadEnabled { get; set; }
        [XmlIgnore] public bool PayPerLeadEnabledSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class CategoryType
    {
        /// <summary>
        /// CategoryType carries only CategoryID in this stub. The generated class also has members
        /// such as CategoryName, CategoryLevel and CategoryParentID, which XmlSerializer drops here
        /// when it reads a category.
        /// </summary>
        public string CategoryID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class FreeAddedCategoryType
    {
        public string CategoryID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class QuantityRestrictionPerBuyerInfoType
    {
        public int MaximumQuantity { get; set; }
        [XmlIgnore] public bool MaximumQuantitySpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SellingStatusType
    {
        public int BidCount { get; set; }
        [XmlIgnore] public bool BidCountSpecified { get; set; }

        public AmountType ConvertedCurrentPrice { get; set; }

        public AmountType CurrentPrice { get; set; }

        public int LeadCount { get; set; }
        [XmlIgnore] public bool LeadCountSpecified { get; set; }

        public AmountType MinimumToBid { get; set; }

        public int QuantitySold { get; set; }
        [XmlIgnore] public bool QuantitySoldSpecified { get; set; }

        public bool ReserveMet { get; set; }
        [XmlIgnore] public bool ReserveMetSpecified { get; set; }

        public bool SecondChanceEligible { get; set; }
        [XmlIgnore] public bool SecondChanceEligibleSpecified { get; set; }

        public ListingStatusCodeType ListingStatus { get; set; }
        [XmlIgnore] public bool ListingStatusSpecified { get; set; }

        public PromotionalSaleDetailsType PromotionalSaleDetails { get; set; }

        public bool AdminEnded { get; set; }
        [XmlIgnore] public bool AdminEndedSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ShipPackageDetailsType
    {
        public MeasurementSystemCodeType MeasurementUnit { get; set; }
        [XmlIgnore] public bool MeasurementUnitSpecified { get; set; }

        public MeasureType PackageDepth { get; set; }

        public MeasureType PackageLength { get; set; }

        public MeasureType PackageWidth { get; set; }

        public bool ShippingIrregular { get; set; }
        [XmlIgnore] public bool ShippingIrregularSpecified { get; set; }

        public ShippingPackageCodeType ShippingPackage { get; set; }
        [XmlIgnore] public bool ShippingPackageSpecified { get; set; }

        public MeasureType WeightMajor { get; set; }

        public MeasureType WeightMinor { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class MeasureType
    {
        [XmlAttribute]
        public string unit { get; set; }

        [XmlAttribute]
        public MeasurementSystemCodeType measurementSystem { get; set; }
        [XmlIgnore] public bool measurementSystemSpecified { get; set; }

        [XmlText]
        public decimal Value { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ReturnPolicyType
    {
        public string RefundOption { get; set; }

        public string ReturnsWithinOption { get; set; }

        public string ReturnsAcceptedOption { get; set; }

        public string Description { get; set; }

        public string WarrantyOfferedOption { get; set; }

        public string WarrantyTypeOption { get; set; }

        public string WarrantyDurationOption { get; set; }

        public string ShippingCostPaidByOption { get; set; }

        public string RestockingFeeValueOption { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class PictureDetailsType
    {
        public GalleryTypeCodeType GalleryType { get; set; }
        [XmlIgnore] public bool GalleryTypeSpecified { get; set; }

        public string GalleryURL { get; set; }

        [XmlElement("PictureURL")]
        public string[] PictureURL { get; set; }

        public PictureSourceCodeType PictureSource { get; set; }
        [XmlIgnore] public bool PictureSourceSpecified { get; set; }

        public GalleryStatusCodeType GalleryStatus { get; set; }
        [XmlIgnore] public bool GalleryStatusSpecified { get; set; }

        public string GalleryErrorInfo { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ProductListingDetailsType
    {
        public bool IncludeStockPhotoURL { get; set; }
        [XmlIgnore] public bool IncludeStockPhotoURLSpecified { get; set; }

        public bool UseStockPhotoURLAsGallery { get; set; }
        [XmlIgnore] public bool UseStockPhotoURLAsGallerySpecified { get; set; }

        public string StockPhotoURL { get; set; }

        public string ProductReferenceID { get; set; }

        public string DetailsURL { get; set; }

        public string ISBN { get; set; }

        public string UPC { get; set; }

        public string EAN { get; set; }

        public BrandMPNType BrandMPN { get; set; }

        public bool IncludeeBayProductDetails { get; set; }
        [XmlIgnore] public bool IncludeeBayProductDetailsSpecified { get; set; }

        [XmlElement("NameValueList")]
        public NameValueListType[] NameValueList { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class VariationProductListingDetailsType
    {
        public string ISBN { get; set; }

        public string UPC { get; set; }

        public string EAN { get; set; }

        [XmlElement("NameValueList")]
        public NameValueListType[] NameValueList { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class BestOfferDetailsType
    {
        public int BestOfferCount { get; set; }
        [XmlIgnore] public bool BestOfferCountSpecified { get; set; }

        public bool BestOfferEnabled { get; set; }
        [XmlIgnore] public bool BestOfferEnabledSpecified { get; set; }

        public AmountType BestOffer { get; set; }

        public BestOfferStatusCodeType BestOfferStatus { get; set; }
        [XmlIgnore] public bool BestOfferStatusSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class BiddingDetailsType
    {
        public AmountType MaxBid { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class BuyerRequirementDetailsType
    {
        public bool ShipToRegistrationCountry { get; set; }
        [XmlIgnore] public bool ShipToRegistrationCountrySpecified { get; set; }

        public bool ZeroFeedbackScore { get; set; }
        [XmlIgnore] public bool ZeroFeedbackScoreSpecified { get; set; }

        public MaximumItemRequirementsType MaximumItemRequirements { get; set; }

        public MaximumUnpaidItemStrikesInfoType MaximumUnpaidItemStrikesInfo { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class CharityType
    {
        public string CharityName { get; set; }

        public float DonationPercent { get; set; }
        [XmlIgnore] public bool DonationPercentSpecified { get; set; }

        public string CharityID { get; set; }

        public string LogoURL { get; set; }

        public CharityStatusCodeType Status { get; set; }
        [XmlIgnore] public bool StatusSpecified { get; set; }

        public bool CharityListing { get; set; }
        [XmlIgnore] public bool CharityListingSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class DigitalGoodInfoType
    {
        public bool DigitalDelivery { get; set; }
        [XmlIgnore] public bool DigitalDeliverySpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class DiscountPriceInfoType
    {
        public AmountType OriginalRetailPrice { get; set; }

        public AmountType MinimumAdvertisedPrice { get; set; }

        public MinimumAdvertisedPriceExposureCodeType MinimumAdvertisedPriceExposure { get; set; }
        [XmlIgnore] public bool MinimumAdvertisedPriceExposureSpecified { get; set; }

        public PricingTreatmentCodeType PricingTreatment { get; set; }
        [XmlIgnore] public bool PricingTreatmentSpecified { get; set; }

        public bool SoldOneBay { get; set; }
        [XmlIgnore] public bool SoldOneBaySpecified { get; set; }

        public bool SoldOffeBay { get; set; }
        [XmlIgnore] public bool SoldOffeBaySpecified { get; set; }

        public AmountType MadeForOutletComparisonPrice { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ItemPolicyViolationType
    {
        public long PolicyID { get; set; }
        [XmlIgnore] public bool PolicyIDSpecified { get; set; }

        public string PolicyText { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class PickupInStoreDetailsType
    {
        public bool EligibleForPickupInStore { get; set; }
        [XmlIgnore] public bool EligibleForPickupInStoreSpecified { get; set; }

        public bool EligibleForPickupDropOff { get; set; }
        [XmlIgnore] public bool EligibleForPickupDropOffSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SellerProfilesType
    {
        public SellerShippingProfileType SellerShippingProfile { get; set; }

        public SellerReturnProfileType SellerReturnProfile { get; set; }

        public SellerPaymentProfileType SellerPaymentProfile { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class StorefrontType
    {
        public long StoreCategoryID { get; set; }
        [XmlIgnore] public bool StoreCategoryIDSpecified { get; set; }

        public long StoreCategory2ID { get; set; }
        [XmlIgnore] public bool StoreCategory2IDSpecified { get; set; }

        public string StoreURL { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class VATDetailsType
    {
        public bool BusinessSeller { get; set; }
        [XmlIgnore] public bool BusinessSellerSpecified { get; set; }

        public bool RestrictedToBusiness { get; set; }
        [XmlIgnore] public bool RestrictedToBusinessSpecified { get; set; }

        public float VATPercent { get; set; }
        [XmlIgnore] public bool VATPercentSpecified { get; set; }

        public string VATSite { get; set; }

        public string VATID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class CheckoutStatusType
    {
        public PaymentStatusCodeType eBayPaymentStatus { get; set; }
        [XmlIgnore] public bool eBayPaymentStatusSpecified { get; set; }

        public DateTime LastModifiedTime { get; set; }
        [XmlIgnore] public bool LastModifiedTimeSpecified { get; set; }

        public BuyerPaymentMethodCodeType PaymentMethod { get; set; }
        [XmlIgnore] public bool PaymentMethodSpecified { get; set; }

        public CompleteStatusCodeType Status { get; set; }
        [XmlIgnore] public bool StatusSpecified { get; set; }

        public bool IntegratedMerchantCreditCardEnabled { get; set; }
        [XmlIgnore] public bool IntegratedMerchantCreditCardEnabledSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class PaymentHoldDetailsType
    {
        public DateTime ExpectedReleaseDate { get; set; }
        [XmlIgnore] public bool ExpectedReleaseDateSpecified { get; set; }

        [XmlArrayItem("RequiredSellerAction", IsNullable = false)]
        public RequiredSellerActionCodeType[] RequiredSellerActionArray { get; set; }

        public int NumOfReqSellerActions { get; set; }
        [XmlIgnore] public bool NumOfReqSellerActionsSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class MultiLegShippingDetailsType
    {
        public MultiLegShipmentType SellerShipmentToLogisticsProvider { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class TransactionStatusType
    {
        public PaymentStatusCodeType eBayPaymentStatus { get; set; }
        [XmlIgnore] public bool eBayPaymentStatusSpecified { get; set; }

        public CheckoutStatusCodeType CheckoutStatus { get; set; }
        [XmlIgnore] public bool CheckoutStatusSpecified { get; set; }

        public DateTime LastTimeModified { get; set; }
        [XmlIgnore] public bool LastTimeModifiedSpecified { get; set; }

        public BuyerPaymentMethodCodeType PaymentMethodUsed { get; set; }
        [XmlIgnore] public bool PaymentMethodUsedSpecified { get; set; }

        public CompleteStatusCodeType CompleteStatus { get; set; }
        [XmlIgnore] public bool CompleteStatusSpecified { get; set; }

        public bool BuyerSelectedShipping { get; set; }
        [XmlIgnore] public bool BuyerSelectedShippingSpecified { get; set; }

        public PaymentHoldStatusCodeType PaymentHoldStatus { get; set; }
        [XmlIgnore] public bool PaymentHoldStatusSpecified { get; set; }

        public bool IntegratedMerchantCreditCardEnabled { get; set; }
        [XmlIgnore] public bool IntegratedMerchantCreditCardEnabledSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class FeedbackInfoType
    {
        public string CommentText { get; set; }

        public CommentTypeCodeType CommentType { get; set; }
        [XmlIgnore] public bool CommentTypeSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class TaxesType
    {
        public AmountType TotalTaxAmount { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ListingCheckoutRedirectPreferenceType
    {
        public string ProStoresStoreName { get; set; }

        public string SellerThirdPartyUsername { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class UnpaidItemType
    {
        public UnpaidItemCaseStatusTypeCodeType Status { get; set; }
        [XmlIgnore] public bool StatusSpecified { get; set; }

        public UnpaidItemCaseOpenTypeCodeType Type { get; set; }
        [XmlIgnore] public bool TypeSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SellerType
    {
        public bool StoreOwner { get; set; }
        [XmlIgnore] public bool StoreOwnerSpecified { get; set; }

        public string StoreURL { get; set; }

        public SiteCodeType StoreSite { get; set; }
        [XmlIgnore] public bool StoreSiteSpecified { get; set; }

        public FeatureEligibilityType FeatureEligibility { get; set; }

        public bool TopRatedSeller { get; set; }
        [XmlIgnore] public bool TopRatedSellerSpecified { get; set; }

        public bool DomesticRateTable { get; set; }
        [XmlIgnore] public bool DomesticRateTableSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ListingDurationDefinitionType
    {
        [XmlElement("Duration")]
        public string[] Duration { get; set; }

        [XmlAttribute]
        public int durationSetID { get; set; }
        [XmlIgnore] public bool durationSetIDSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class PromotionalSaleDetailsType
    {
        public AmountType OriginalPrice { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class MaximumItemRequirementsType
    {
        public int MaximumItemCount { get; set; }
        [XmlIgnore] public bool MaximumItemCountSpecified { get; set; }

        public int MinimumFeedbackScore { get; set; }
        [XmlIgnore] public bool MinimumFeedbackScoreSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class MaximumUnpaidItemStrikesInfoType
    {
        public int Count { get; set; }
        [XmlIgnore] public bool CountSpecified { get; set; }

        public PeriodCodeType Period { get; set; }
        [XmlIgnore] public bool PeriodSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class CalculatedShippingRateType
    {
        public string OriginatingPostalCode { get; set; }

        public MeasurementSystemCodeType MeasurementUnit { get; set; }
        [XmlIgnore] public bool MeasurementUnitSpecified { get; set; }

        public AmountType PackagingHandlingCosts { get; set; }

        public bool ShippingIrregular { get; set; }
        [XmlIgnore] public bool ShippingIrregularSpecified { get; set; }

        public AmountType InternationalPackagingHandlingCosts { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SalesTaxType
    {
        public float SalesTaxPercent { get; set; }
        [XmlIgnore] public bool SalesTaxPercentSpecified { get; set; }

        public string SalesTaxState { get; set; }

        public bool ShippingIncludedInTax { get; set; }
        [XmlIgnore] public bool ShippingIncludedInTaxSpecified { get; set; }

        public AmountType SalesTaxAmount { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class TaxJurisdictionType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class BrandMPNType
    {
        public string Brand { get; set; }

        public string MPN { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class DiscountProfileType
    {
        public string DiscountProfileID { get; set; }

        public string DiscountProfileName { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class MultiLegShipmentType
    {
        public AddressType ShipToAddress { get; set; }

        public MultiLegShippingServiceType ShippingServiceDetails { get; set; }

        public int ShippingTimeMin { get; set; }
        [XmlIgnore] public bool ShippingTimeMinSpecified { get; set; }

        public int ShippingTimeMax { get; set; }
        [XmlIgnore] public bool ShippingTimeMaxSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class MultiLegShippingServiceType
    {
        public string ShippingService { get; set; }

        public AmountType TotalShippingCost { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class FeatureEligibilityType
    {
        public bool QualifiesForBuyItNow { get; set; }
        [XmlIgnore] public bool QualifiesForBuyItNowSpecified { get; set; }

        public bool QualifiesForBuyItNowMultiple { get; set; }
        [XmlIgnore] public bool QualifiesForBuyItNowMultipleSpecified { get; set; }

        public bool QualifiedForAuctionOneDayDuration { get; set; }
        [XmlIgnore] public bool QualifiedForAuctionOneDayDurationSpecified { get; set; }

        public bool QualifiesForVariations { get; set; }
        [XmlIgnore] public bool QualifiesForVariationsSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SupportedSellerProfileType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SellerShippingProfileType
    {
        public long ShippingProfileID { get; set; }
        [XmlIgnore] public bool ShippingProfileIDSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SellerReturnProfileType
    {
        public long ReturnProfileID { get; set; }
        [XmlIgnore] public bool ReturnProfileIDSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SellerPaymentProfileType
    {
        public long PaymentProfileID { get; set; }
        [XmlIgnore] public bool PaymentProfileIDSpecified { get; set; }
    }

    /// <summary>
    /// A name and value pair that 003's FindProducts and FindCompatibilitiesBySpecification take as
    /// search filters (eBayAPIManagerType.ProductServicesAndSellerProfiles.cs); it is copied into
    /// the product service's PropertyValue and never sent as it is.
    /// </summary>
    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class NameValuePairType
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class CategoryFeatureType : SiteDefaultsType
    {
        /// <summary>
        /// CategoryFeatureType derives from SiteDefaultsType in this stub, while the generated
        /// class stands on its own with its own member list. XmlSerializer writes a base class's
        /// members before the derived class's, so an instance serialized from this stub puts
        /// CategoryID after every SiteDefaultsType element rather than first.
        /// </summary>
        public string CategoryID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SiteDefaultsType
    {
        public AdFormatEnabledCodeType AdFormatEnabled { get; set; }
        [XmlIgnore] public bool AdFormatEnabledSpecified { get; set; }

        public AttributeConversionEnabledCodeType AttributeConversionEnabled { get; set; }
        [XmlIgnore] public bool AttributeConversionEnabledSpecified { get; set; }

        public bool BestOfferAutoAcceptEnabled { get; set; }
        [XmlIgnore] public bool BestOfferAutoAcceptEnabledSpecified { get; set; }

        public bool BestOfferAutoDeclineEnabled { get; set; }
        [XmlIgnore] public bool BestOfferAutoDeclineEnabledSpecified { get; set; }

        public bool BestOfferCounterEnabled { get; set; }
        [XmlIgnore] public bool BestOfferCounterEnabledSpecified { get; set; }

        public bool BestOfferEnabled { get; set; }
        [XmlIgnore] public bool BestOfferEnabledSpecified { get; set; }

        public bool BuyerGuaranteeEnabled { get; set; }
        [XmlIgnore] public bool BuyerGuaranteeEnabledSpecified { get; set; }

        public bool ClassifiedAdAutoAcceptEnabled { get; set; }
        [XmlIgnore] public bool ClassifiedAdAutoAcceptEnabledSpecified { get; set; }

        public bool ClassifiedAdAutoDeclineEnabled { get; set; }
        [XmlIgnore] public bool ClassifiedAdAutoDeclineEnabledSpecified { get; set; }

        public ClassifiedAdBestOfferEnabledCodeType ClassifiedAdBestOfferEnabled { get; set; }
        [XmlIgnore] public bool ClassifiedAdBestOfferEnabledSpecified { get; set; }

        public bool ClassifiedAdCompanyNameEnabled { get; set; }
        [XmlIgnore] public bool ClassifiedAdCompanyNameEnabledSpecified { get; set; }

        public bool ClassifiedAdContactByAddressEnabled { get; set; }
        [XmlIgnore] public bool ClassifiedAdContactByAddressEnabledSpecified { get; set; }

        public bool ClassifiedAdContactByEmailEnabled { get; set; }
        [XmlIgnore] public bool ClassifiedAdContactByEmailEnabledSpecified { get; set; }

        public bool ClassifiedAdContactByPhoneEnabled { get; set; }
        [XmlIgnore] public bool ClassifiedAdContactByPhoneEnabledSpecified { get; set; }

        public bool ClassifiedAdCounterOfferEnabled { get; set; }
        [XmlIgnore] public bool ClassifiedAdCounterOfferEnabledSpecified { get; set; }

        public ClassifiedAdPaymentMethodEnabledCodeType ClassifiedAdPaymentMethodEnabled { get; set; }
        [XmlIgnore] public bool ClassifiedAdPaymentMethodEnabledSpecified { get; set; }

        public bool ClassifiedAdPayPerLeadEnabled { get; set; }
        [XmlIgnore] public bool ClassifiedAdPayPerLeadEnabledSpecified { get; set; }

        public int ClassifiedAdPhoneCount { get; set; }
        [XmlIgnore] public bool ClassifiedAdPhoneCountSpecified { get; set; }

        public bool ClassifiedAdShippingMethodEnabled { get; set; }
        [XmlIgnore] public bool ClassifiedAdShippingMethodEnabledSpecified { get; set; }

        public int ClassifiedAdStreetCount { get; set; }
        [XmlIgnore] public bool ClassifiedAdStreetCountSpecified { get; set; }

        public bool CombinedFixedPriceTreatmentEnabled { get; set; }
        [XmlIgnore] public bool CombinedFixedPriceTreatmentEnabledSpecified { get; set; }

        public string CompatibleVehicleType { get; set; }

        public ConditionEnabledCodeType ConditionEnabled { get; set; }
        [XmlIgnore] public bool ConditionEnabledSpecified { get; set; }

        public ConditionValuesType ConditionValues { get; set; }

        public bool CrossBorderTradeAustraliaEnabled { get; set; }
        [XmlIgnore] public bool CrossBorderTradeAustraliaEnabledSpecified { get; set; }

        public bool CrossBorderTradeGBEnabled { get; set; }
        [XmlIgnore] public bool CrossBorderTradeGBEnabledSpecified { get; set; }

        public bool CrossBorderTradeNorthAmericaEnabled { get; set; }
        [XmlIgnore] public bool CrossBorderTradeNorthAmericaEnabledSpecified { get; set; }

        public bool DepositSupported { get; set; }
        [XmlIgnore] public bool DepositSupportedSpecified { get; set; }

        public bool DutchBINEnabled { get; set; }
        [XmlIgnore] public bool DutchBINEnabledSpecified { get; set; }

        public AdFormatEnabledCodeType eBayMotorsProAdFormatEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProAdFormatEnabledSpecified { get; set; }

        public bool eBayMotorsProAutoAcceptEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProAutoAcceptEnabledSpecified { get; set; }

        public bool eBayMotorsProAutoDeclineEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProAutoDeclineEnabledSpecified { get; set; }

        public ClassifiedAdBestOfferEnabledCodeType eBayMotorsProBestOfferEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProBestOfferEnabledSpecified { get; set; }

        public bool eBayMotorsProCompanyNameEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProCompanyNameEnabledSpecified { get; set; }

        public bool eBayMotorsProContactByAddressEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProContactByAddressEnabledSpecified { get; set; }

        public bool eBayMotorsProContactByEmailEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProContactByEmailEnabledSpecified { get; set; }

        public bool eBayMotorsProContactByPhoneEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProContactByPhoneEnabledSpecified { get; set; }

        public bool eBayMotorsProCounterOfferEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProCounterOfferEnabledSpecified { get; set; }

        public ClassifiedAdPaymentMethodEnabledCodeType eBayMotorsProPaymentMethodCheckOutEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProPaymentMethodCheckOutEnabledSpecified { get; set; }

        public int eBayMotorsProPhoneCount { get; set; }
        [XmlIgnore] public bool eBayMotorsProPhoneCountSpecified { get; set; }

        public bool eBayMotorsProSellerContactDetailsEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProSellerContactDetailsEnabledSpecified { get; set; }

        public bool eBayMotorsProShippingMethodEnabled { get; set; }
        [XmlIgnore] public bool eBayMotorsProShippingMethodEnabledSpecified { get; set; }

        public int eBayMotorsProStreetCount { get; set; }
        [XmlIgnore] public bool eBayMotorsProStreetCountSpecified { get; set; }

        public bool ExpressConditionRequired { get; set; }
        [XmlIgnore] public bool ExpressConditionRequiredSpecified { get; set; }

        public bool ExpressEnabled { get; set; }
        [XmlIgnore] public bool ExpressEnabledSpecified { get; set; }

        public bool ExpressPicturesRequired { get; set; }
        [XmlIgnore] public bool ExpressPicturesRequiredSpecified { get; set; }

        public bool FreeGalleryPlusEnabled { get; set; }
        [XmlIgnore] public bool FreeGalleryPlusEnabledSpecified { get; set; }

        public bool FreePicturePackEnabled { get; set; }
        [XmlIgnore] public bool FreePicturePackEnabledSpecified { get; set; }

        public ListingEnhancementDurationReferenceType GalleryFeaturedDurations { get; set; }

        public bool GlobalShippingEnabled { get; set; }
        [XmlIgnore] public bool GlobalShippingEnabledSpecified { get; set; }

        public AmountType Group1MaxFlatShippingCost { get; set; }

        public AmountType Group2MaxFlatShippingCost { get; set; }

        public AmountType Group3MaxFlatShippingCost { get; set; }

        public bool HandlingTimeEnabled { get; set; }
        [XmlIgnore] public bool HandlingTimeEnabledSpecified { get; set; }

        public bool HomePageFeaturedEnabled { get; set; }
        [XmlIgnore] public bool HomePageFeaturedEnabledSpecified { get; set; }

        public INEscrowWorkflowTimelineCodeType INEscrowWorkflowTimeline { get; set; }
        [XmlIgnore] public bool INEscrowWorkflowTimelineSpecified { get; set; }

        public ItemCompatibilityEnabledCodeType ItemCompatibilityEnabled { get; set; }
        [XmlIgnore] public bool ItemCompatibilityEnabledSpecified { get; set; }

        public ItemSpecificsEnabledCodeType ItemSpecificsEnabled { get; set; }
        [XmlIgnore] public bool ItemSpecificsEnabledSpecified { get; set; }

        [XmlElement("ListingDuration")]
        public ListingDurationReferenceType[] ListingDuration { get; set; }

        public AdFormatEnabledCodeType LocalMarketAdFormatEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketAdFormatEnabledSpecified { get; set; }

        public bool LocalMarketAutoAcceptEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketAutoAcceptEnabledSpecified { get; set; }

        public bool LocalMarketAutoDeclineEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketAutoDeclineEnabledSpecified { get; set; }

        public ClassifiedAdBestOfferEnabledCodeType LocalMarketBestOfferEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketBestOfferEnabledSpecified { get; set; }

        public bool LocalMarketCompanyNameEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketCompanyNameEnabledSpecified { get; set; }

        public bool LocalMarketContactByAddressEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketContactByAddressEnabledSpecified { get; set; }

        public bool LocalMarketContactByEmailEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketContactByEmailEnabledSpecified { get; set; }

        public bool LocalMarketContactByPhoneEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketContactByPhoneEnabledSpecified { get; set; }

        public bool LocalMarketCounterOfferEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketCounterOfferEnabledSpecified { get; set; }

        public bool LocalMarketNonSubscription { get; set; }
        [XmlIgnore] public bool LocalMarketNonSubscriptionSpecified { get; set; }

        public ClassifiedAdPaymentMethodEnabledCodeType LocalMarketPaymentMethodCheckOutEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketPaymentMethodCheckOutEnabledSpecified { get; set; }

        public int LocalMarketPhoneCount { get; set; }
        [XmlIgnore] public bool LocalMarketPhoneCountSpecified { get; set; }

        public bool LocalMarketPremiumSubscription { get; set; }
        [XmlIgnore] public bool LocalMarketPremiumSubscriptionSpecified { get; set; }

        public bool LocalMarketRegularSubscription { get; set; }
        [XmlIgnore] public bool LocalMarketRegularSubscriptionSpecified { get; set; }

        public bool LocalMarketSellerContactDetailsEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketSellerContactDetailsEnabledSpecified { get; set; }

        public bool LocalMarketShippingMethodEnabled { get; set; }
        [XmlIgnore] public bool LocalMarketShippingMethodEnabledSpecified { get; set; }

        public bool LocalMarketSpecialitySubscription { get; set; }
        [XmlIgnore] public bool LocalMarketSpecialitySubscriptionSpecified { get; set; }

        public int LocalMarketStreetCount { get; set; }
        [XmlIgnore] public bool LocalMarketStreetCountSpecified { get; set; }

        public AmountType MaxFlatShippingCost { get; set; }

        public int MaxGranularFitmentCount { get; set; }
        [XmlIgnore] public bool MaxGranularFitmentCountSpecified { get; set; }

        public int MaxItemCompatibility { get; set; }
        [XmlIgnore] public bool MaxItemCompatibilitySpecified { get; set; }

        public double MinimumReservePrice { get; set; }
        [XmlIgnore] public bool MinimumReservePriceSpecified { get; set; }

        public int MinItemCompatibility { get; set; }
        [XmlIgnore] public bool MinItemCompatibilitySpecified { get; set; }

        public GeographicExposureCodeType NonSubscription { get; set; }
        [XmlIgnore] public bool NonSubscriptionSpecified { get; set; }

        public bool PaisaPayFullEscrowEnabled { get; set; }
        [XmlIgnore] public bool PaisaPayFullEscrowEnabledSpecified { get; set; }

        [XmlElement("PaymentMethod")]
        public BuyerPaymentMethodCodeType[] PaymentMethod { get; set; }

        public PaymentOptionsGroupEnabledCodeType PaymentOptionsGroup { get; set; }
        [XmlIgnore] public bool PaymentOptionsGroupSpecified { get; set; }

        public ProfileCategoryGroupCodeType PaymentProfileCategoryGroup { get; set; }
        [XmlIgnore] public bool PaymentProfileCategoryGroupSpecified { get; set; }

        public bool PayPalBuyerProtectionEnabled { get; set; }
        [XmlIgnore] public bool PayPalBuyerProtectionEnabledSpecified { get; set; }

        public bool PayPalRequired { get; set; }
        [XmlIgnore] public bool PayPalRequiredSpecified { get; set; }

        public bool PayPalRequiredForStoreOwner { get; set; }
        [XmlIgnore] public bool PayPalRequiredForStoreOwnerSpecified { get; set; }

        public GeographicExposureCodeType PremiumSubscription { get; set; }
        [XmlIgnore] public bool PremiumSubscriptionSpecified { get; set; }

        public ProductCreationEnabledCodeType ProductCreationEnabled { get; set; }
        [XmlIgnore] public bool ProductCreationEnabledSpecified { get; set; }

        public bool ProPackEnabled { get; set; }
        [XmlIgnore] public bool ProPackEnabledSpecified { get; set; }

        public bool ProPackPlusEnabled { get; set; }
        [XmlIgnore] public bool ProPackPlusEnabledSpecified { get; set; }

        public GeographicExposureCodeType RegularSubscription { get; set; }
        [XmlIgnore] public bool RegularSubscriptionSpecified { get; set; }

        public bool ReturnPolicyEnabled { get; set; }
        [XmlIgnore] public bool ReturnPolicyEnabledSpecified { get; set; }

        public ProfileCategoryGroupCodeType ReturnPolicyProfileCategoryGroup { get; set; }
        [XmlIgnore] public bool ReturnPolicyProfileCategoryGroupSpecified { get; set; }

        public bool RevisePriceAllowed { get; set; }
        [XmlIgnore] public bool RevisePriceAllowedSpecified { get; set; }

        public bool ReviseQuantityAllowed { get; set; }
        [XmlIgnore] public bool ReviseQuantityAllowedSpecified { get; set; }

        public bool SafePaymentRequired { get; set; }
        [XmlIgnore] public bool SafePaymentRequiredSpecified { get; set; }

        public bool SellerContactDetailsEnabled { get; set; }
        [XmlIgnore] public bool SellerContactDetailsEnabledSpecified { get; set; }

        public ProfileCategoryGroupCodeType ShippingProfileCategoryGroup { get; set; }
        [XmlIgnore] public bool ShippingProfileCategoryGroupSpecified { get; set; }

        public bool ShippingTermsRequired { get; set; }
        [XmlIgnore] public bool ShippingTermsRequiredSpecified { get; set; }

        public bool SkypeMeNonTransactionalEnabled { get; set; }
        [XmlIgnore] public bool SkypeMeNonTransactionalEnabledSpecified { get; set; }

        public bool SkypeMeTransactionalEnabled { get; set; }
        [XmlIgnore] public bool SkypeMeTransactionalEnabledSpecified { get; set; }

        public GeographicExposureCodeType SpecialitySubscription { get; set; }
        [XmlIgnore] public bool SpecialitySubscriptionSpecified { get; set; }

        public bool StoreInventoryEnabled { get; set; }
        [XmlIgnore] public bool StoreInventoryEnabledSpecified { get; set; }

        public StoreOwnerExtendedListingDurationsType StoreOwnerExtendedListingDurations { get; set; }

        public bool TransactionConfirmationRequestEnabled { get; set; }
        [XmlIgnore] public bool TransactionConfirmationRequestEnabledSpecified { get; set; }

        public bool UserConsentRequired { get; set; }
        [XmlIgnore] public bool UserConsentRequiredSpecified { get; set; }

        public bool ValueCategory { get; set; }
        [XmlIgnore] public bool ValueCategorySpecified { get; set; }

        public bool VariationsEnabled { get; set; }
        [XmlIgnore] public bool VariationsEnabledSpecified { get; set; }

        public bool VINSupported { get; set; }
        [XmlIgnore] public bool VINSupportedSpecified { get; set; }

        public bool VRMSupported { get; set; }
        [XmlIgnore] public bool VRMSupportedSpecified { get; set; }

        public bool ValuePackEnabled { get; set; }
        [XmlIgnore] public bool ValuePackEnabledSpecified { get; set; }

        public bool AdditionalCompatibilityEnabled { get; set; }
        [XmlIgnore] public bool AdditionalCompatibilityEnabledSpecified { get; set; }

        public bool BrandMPNIdentifierEnabled { get; set; }
        [XmlIgnore] public bool BrandMPNIdentifierEnabledSpecified { get; set; }

        public ProductIdentiferEnabledCodeType EANEnabled { get; set; }
        [XmlIgnore] public bool EANEnabledSpecified { get; set; }

        public ProductIdentiferEnabledCodeType ISBNEnabled { get; set; }
        [XmlIgnore] public bool ISBNEnabledSpecified { get; set; }

        public bool PickupDropOffEnabled { get; set; }
        [XmlIgnore] public bool PickupDropOffEnabledSpecified { get; set; }

        public bool SellerProvidedTitleSupported { get; set; }
        [XmlIgnore] public bool SellerProvidedTitleSupportedSpecified { get; set; }

        public bool StoreOwnerExtendedListingDurationsEnabled { get; set; }
        [XmlIgnore] public bool StoreOwnerExtendedListingDurationsEnabledSpecified { get; set; }

        public ProductIdentiferEnabledCodeType UPCEnabled { get; set; }
        [XmlIgnore] public bool UPCEnabledSpecified { get; set; }
    }
}
