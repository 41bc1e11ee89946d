// Stand-in for the proxy generated from eBay's Business Policies Management API WSDL
// (SellerProfilesManagementService, SOA, SOAP 1.1 document/literal), which is not in the
// repository. Only the operations, types and members that 001 and 003 use, under the schema's own
// element names.
namespace eBayAPIManager.SellerProfilesManagementService
{
    [System.Web.Services.WebServiceBindingAttribute(Name = "SellerProfilesManagementServiceSOAPBinding", Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseResponse))]
    public partial class SellerProfilesManagementService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public SellerProfilesManagementService()
        {
            this.Url = "https://svcs.ebay.com/services/selling/v1/SellerProfilesManagementService";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.ebay.com/marketplace/selling/v1/services/getSellerProfiles", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getSellerProfilesResponse", Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
        public GetSellerProfilesResponse getSellerProfiles([System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")] GetSellerProfilesRequest getSellerProfilesRequest)
        {
            object[] results = this.Invoke("getSellerProfiles", new object[] { getSellerProfilesRequest });
            return (GetSellerProfilesResponse)results[0];
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class BaseRequest
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class BaseResponse
    {
        public AckValue ack { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ackSpecified { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("error", IsNullable = false)]
        public ErrorData[] errorMessage { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class ErrorData
    {
        public ErrorSeverity severity { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool severitySpecified { get; set; }

        public string message { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public enum AckValue
    {
        Success,
        Warning,
        Failure,
        PartialFailure
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public enum ErrorSeverity
    {
        Error,
        Warning
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class GetSellerProfilesRequest : BaseRequest
    {
        [System.Xml.Serialization.XmlElementAttribute("profileId")]
        public long[] profileId { get; set; }

        public bool includeDetails { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool includeDetailsSpecified { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class GetSellerProfilesResponse : BaseResponse
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class PaymentProfile
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class ReturnPolicyProfile
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class ShippingPolicyProfile
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class ShippingPolicyInfoService
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public partial class CategoryGroup
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/selling/v1/services")]
    public enum ProfileType
    {
        PAYMENT,
        RETURN_POLICY,
        SHIPPING
    }
}
