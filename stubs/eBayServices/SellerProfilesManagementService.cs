// Stand-in for the proxy generated from eBay's Business Policies Management API WSDL
// (SellerProfilesManagementService, SOA, SOAP 1.1 document/literal), which is not in the
// repository. Only the operations, types and members that 001 and 003 use, under the schema's own
// element names.
using System;
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace eBayAPIManager.SellerProfilesManagementService
{
    [WebServiceBinding(Name = "SellerProfilesManagementServiceSOAPBinding", Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    [XmlInclude(typeof(BaseRequest))]
    [XmlInclude(typeof(BaseResponse))]
    public partial class SellerProfilesManagementService : SoapHttpClientProtocol
    {
        public SellerProfilesManagementService()
        {
            this.Url = "https://svcs.ebay.com/services/selling/v1/SellerProfilesManagementService";
        }

        [SoapDocumentMethod("http://www.ebay.com/marketplace/selling/v1/services/getSellerProfiles", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("getSellerProfilesResponse", Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
        public GetSellerProfilesResponse getSellerProfiles([XmlElement(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")] GetSellerProfilesRequest getSellerProfilesRequest)
        {
            object[] results = this.Invoke("getSellerProfiles", new object[] { getSellerProfilesRequest });
            return (GetSellerProfilesResponse)results[0];
        }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class BaseRequest
    {
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class BaseResponse
    {
        /// <summary>
        /// Only ack and errorMessage are mapped on this base response in the stub. Other elements
        /// that eBay's base response carries are skipped by XmlSerializer when a reply is read.
        /// </summary>
        public AckValue ack { get; set; }
        [XmlIgnore] public bool ackSpecified { get; set; }

        [XmlArrayItem("error", IsNullable = false)]
        public ErrorData[] errorMessage { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class ErrorData
    {
        public ErrorSeverity severity { get; set; }
        [XmlIgnore] public bool severitySpecified { get; set; }

        public string message { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public enum AckValue
    {
        Success,
        Warning,
        Failure,
        PartialFailure
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public enum ErrorSeverity
    {
        Error,
        Warning
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class GetSellerProfilesRequest : BaseRequest
    {
        [XmlElement("profileId")]
        public long[] profileId { get; set; }

        public bool includeDetails { get; set; }
        [XmlIgnore] public bool includeDetailsSpecified { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class GetSellerProfilesResponse : BaseResponse
    {
        [XmlArrayItem("PaymentProfile", IsNullable = false)]
        public PaymentProfile[] paymentProfileList { get; set; }

        [XmlArrayItem("ReturnPolicyProfile", IsNullable = false)]
        public ReturnPolicyProfile[] returnPolicyProfileList { get; set; }

        [XmlArrayItem("ShippingPolicyProfile", IsNullable = false)]
        public ShippingPolicyProfile[] shippingPolicyProfile { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class PaymentProfile
    {
        [XmlArrayItem("categoryGroup", IsNullable = false)]
        public CategoryGroup[] categoryGroups { get; set; }

        public DateTime deletedDate { get; set; }
        [XmlIgnore] public bool deletedDateSpecified { get; set; }

        public string profileDesc { get; set; }

        public long profileId { get; set; }
        [XmlIgnore] public bool profileIdSpecified { get; set; }

        public string profileName { get; set; }

        public int profileVersion { get; set; }
        [XmlIgnore] public bool profileVersionSpecified { get; set; }

        public PaymentInfo paymentInfo { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class ReturnPolicyProfile
    {
        [XmlArrayItem("categoryGroup", IsNullable = false)]
        public CategoryGroup[] categoryGroups { get; set; }

        public DateTime deletedDate { get; set; }
        [XmlIgnore] public bool deletedDateSpecified { get; set; }

        public string profileDesc { get; set; }

        public long profileId { get; set; }
        [XmlIgnore] public bool profileIdSpecified { get; set; }

        public string profileName { get; set; }

        public int profileVersion { get; set; }
        [XmlIgnore] public bool profileVersionSpecified { get; set; }

        public ReturnPolicyInfo returnPolicyInfo { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class ShippingPolicyProfile
    {
        [XmlArrayItem("categoryGroup", IsNullable = false)]
        public CategoryGroup[] categoryGroups { get; set; }

        public DateTime deletedDate { get; set; }
        [XmlIgnore] public bool deletedDateSpecified { get; set; }

        public string profileDesc { get; set; }

        public long profileId { get; set; }
        [XmlIgnore] public bool profileIdSpecified { get; set; }

        public string profileName { get; set; }

        public int profileVersion { get; set; }
        [XmlIgnore] public bool profileVersionSpecified { get; set; }

        public ShippingPolicyInfo shippingPolicyInfo { get; set; }
    }

    /// <summary>
    /// Not part of eBay's schema: the column names of the eBayReturnPolicyProfiles table, which 001
    /// (BaseSQLServerDatabaseManagerType.eBaySchema.cs) takes as nameof(ReturnPolicyProfile.X).
    /// </summary>
    public partial class ReturnPolicyProfile
    {
        /// <summary>
        /// These are const fields, so XmlSerializer neither writes nor reads them. Adding them
        /// leaves the XML of a ReturnPolicyProfile the same as the schema's.
        /// </summary>
        public const string SiteID = nameof(SiteID);
        public const string ProfileID = nameof(ProfileID);
        public const string eBayUserID = nameof(eBayUserID);
        public const string WLProfileID = nameof(WLProfileID);
        public const string ProfileName = nameof(ProfileName);
        public const string GivenName = nameof(GivenName);
        public const string ProfileVersion = nameof(ProfileVersion);
        public const string ProfileDesc = nameof(ProfileDesc);
        public const string DeletedDate = nameof(DeletedDate);
        public const string DefaultCategoryGroupName = nameof(DefaultCategoryGroupName);
        public const string CategoryGroupNamesAsCSV = nameof(CategoryGroupNamesAsCSV);
        public const string Description = nameof(Description);
        public const string ReturnsAcceptedOption = nameof(ReturnsAcceptedOption);
        public const string RefundOption = nameof(RefundOption);
        public const string ReturnsWithinOption = nameof(ReturnsWithinOption);
        public const string ShippingCostPaidByOption = nameof(ShippingCostPaidByOption);
        public const string RestockingFeeValueOption = nameof(RestockingFeeValueOption);
        public const string WarrantyOfferedOption = nameof(WarrantyOfferedOption);
        public const string WarrantyDurationOption = nameof(WarrantyDurationOption);
        public const string WarrantyTypeOption = nameof(WarrantyTypeOption);
        public const string ExtendedHolidayReturns = nameof(ExtendedHolidayReturns);
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class CategoryGroup
    {
        public string name { get; set; }

        public bool @default { get; set; }
        [XmlIgnore] public bool defaultSpecified { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class ReturnPolicyInfo
    {
        public string description { get; set; }

        public string refundOption { get; set; }

        public string restockingFeeValue { get; set; }

        public string returnsAcceptedOption { get; set; }

        public string returnsWithinOption { get; set; }

        public string shippingCostPaidByOption { get; set; }

        public string warrantyDurationOption { get; set; }

        public string warrantyOfferedOption { get; set; }

        public string warrantyTypeOption { get; set; }

        public string holidayReturns { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class PaymentInfo
    {
        [XmlElement("acceptedPaymentMethod")]
        public string[] acceptedPaymentMethod { get; set; }

        public int daysToFullPayment { get; set; }
        [XmlIgnore] public bool daysToFullPaymentSpecified { get; set; }

        public DepositDetails depositDetails { get; set; }

        public bool immediatePay { get; set; }
        [XmlIgnore] public bool immediatePaySpecified { get; set; }

        public string paymentInstructions { get; set; }

        public string paypalEmailAddress { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class DepositDetails
    {
        public Amount depositAmount { get; set; }

        public int hoursToDeposit { get; set; }
        [XmlIgnore] public bool hoursToDepositSpecified { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class ShippingPolicyInfo
    {
        [XmlElement("domesticShippingPolicyInfoService")]
        public ShippingPolicyInfoService[] domesticShippingPolicyInfoService { get; set; }

        [XmlElement("intlShippingPolicyInfoService")]
        public ShippingPolicyInfoService[] intlShippingPolicyInfoService { get; set; }

        public string shippingPolicyCurrency { get; set; }

        public bool GlobalShipping { get; set; }
        [XmlIgnore] public bool GlobalShippingSpecified { get; set; }

        public int dispatchTimeMax { get; set; }
        [XmlIgnore] public bool dispatchTimeMaxSpecified { get; set; }

        public string dispatchTimeReason { get; set; }

        [XmlElement("excludeShipToLocation")]
        public string[] excludeShipToLocation { get; set; }

        [XmlElement("shipToLocations")]
        public string[] shipToLocations { get; set; }

        public string shippingOption { get; set; }

        public string domesticShippingType { get; set; }

        public string intlShippingType { get; set; }

        public Amount packagingHandlingCosts { get; set; }

        public Amount internationalPackagingHandlingCosts { get; set; }

        public string domesticRateTable { get; set; }

        public string intlRateTable { get; set; }

        public ShippingProfileDiscountInfo shippingProfileDiscountInfo { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class ShippingProfileDiscountInfo
    {
        public bool applyDomesticPromoShippingProfile { get; set; }
        [XmlIgnore] public bool applyDomesticPromoShippingProfileSpecified { get; set; }

        public bool applyIntlPromoShippingProfile { get; set; }
        [XmlIgnore] public bool applyIntlPromoShippingProfileSpecified { get; set; }

        public long domesticFlatCalcDiscountProfileId { get; set; }
        [XmlIgnore] public bool domesticFlatCalcDiscountProfileIdSpecified { get; set; }

        public long intlFlatCalcDiscountProfileId { get; set; }
        [XmlIgnore] public bool intlFlatCalcDiscountProfileIdSpecified { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class ShippingPolicyInfoService
    {
        public bool buyerResponsibleForPickup { get; set; }
        [XmlIgnore] public bool buyerResponsibleForPickupSpecified { get; set; }

        public bool buyerResponsibleForShipping { get; set; }
        [XmlIgnore] public bool buyerResponsibleForShippingSpecified { get; set; }

        public Amount codFee { get; set; }

        public bool fastShipping { get; set; }
        [XmlIgnore] public bool fastShippingSpecified { get; set; }

        public bool freeShipping { get; set; }
        [XmlIgnore] public bool freeShippingSpecified { get; set; }

        [XmlElement("shipToLocation")]
        public string[] shipToLocation { get; set; }

        public string shippingService { get; set; }

        public Amount shippingServiceAdditionalCost { get; set; }

        public Amount shippingServiceCost { get; set; }

        public Amount shippingSurcharge { get; set; }

        public int sortOrderId { get; set; }
        [XmlIgnore] public bool sortOrderIdSpecified { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class Amount
    {
        [XmlAttribute]
        public string currencyId { get; set; }

        [XmlText]
        public double Value { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public enum ProfileType
    {
        PAYMENT,
        RETURN_POLICY,
        SHIPPING
    }
}
