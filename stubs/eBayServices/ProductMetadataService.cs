// Stand-in for the proxy generated from eBay's Product Metadata API WSDL (ProductMetadataService,
// SOA, SOAP 1.1 document/literal), which is not in the repository. Only the operations, types and
// members that 003 uses, under the schema's own element names.
namespace eBayAPIManager.ProductMetadataService
{
    [System.Web.Services.WebServiceBindingAttribute(Name = "ProductMetadataServiceSOAPBinding", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseServiceRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseServiceResponse))]
    public partial class ProductMetadataService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public ProductMetadataService()
        {
            this.Url = "https://svcs.ebay.com/services/marketplacecatalog/ProductMetadataService/v1";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/getCompatibilitySearchDataVersion", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getCompatibilitySearchDataVersionResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public GetProductSearchDataVersionResponse getCompatibilitySearchDataVersion([System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] GetProductSearchDataVersionRequest getCompatibilitySearchDataVersionRequest)
        {
            object[] results = this.Invoke("getCompatibilitySearchDataVersion", new object[] { getCompatibilitySearchDataVersionRequest });
            return (GetProductSearchDataVersionResponse)results[0];
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/getCompatibilitySearchNames", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getCompatibilitySearchNamesResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public GetProductSearchNamesResponse getCompatibilitySearchNames([System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] GetCompatibilitySearchNamesRequest getCompatibilitySearchNamesRequest)
        {
            object[] results = this.Invoke("getCompatibilitySearchNames", new object[] { getCompatibilitySearchNamesRequest });
            return (GetProductSearchNamesResponse)results[0];
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/getCompatibilitySearchValuesBulk", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getCompatibilitySearchValuesBulkResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public GetCompatibilitySearchValuesBulkResponse getCompatibilitySearchValuesBulk([System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] GetProductSearchValuesBulkRequest getCompatibilitySearchValuesBulkRequest)
        {
            object[] results = this.Invoke("getCompatibilitySearchValuesBulk", new object[] { getCompatibilitySearchValuesBulkRequest });
            return (GetCompatibilitySearchValuesBulkResponse)results[0];
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/getProductSearchNames", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getProductSearchNamesResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public GetProductSearchNamesResponse getProductSearchNames([System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] GetProductSearchNamesRequest getProductSearchNamesRequest)
        {
            object[] results = this.Invoke("getProductSearchNames", new object[] { getProductSearchNamesRequest });
            return (GetProductSearchNamesResponse)results[0];
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class BaseServiceRequest
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class BaseServiceResponse
    {
        public AckValue ack { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ackSpecified { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("error", IsNullable = false)]
        public ErrorData[] errorMessage { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class ErrorData
    {
        public ErrorSeverity severity { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool severitySpecified { get; set; }

        public string message { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public enum AckValue
    {
        Success,
        Warning,
        Failure,
        PartialFailure
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public enum ErrorSeverity
    {
        Error,
        Warning
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductSearchDataVersionRequest : BaseServiceRequest
    {
        public string categoryId { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductSearchDataVersionResponse : BaseServiceResponse
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetCompatibilitySearchNamesRequest : BaseServiceRequest
    {
        public string categoryId { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("dataset")]
        public string[] dataset { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductSearchNamesRequest : BaseServiceRequest
    {
        public string categoryId { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("dataset")]
        public string[] dataset { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductSearchNamesResponse : BaseServiceResponse
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductSearchValuesBulkRequest : BaseServiceRequest
    {
        public string categoryId { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("propertyName")]
        public string[] propertyName { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetCompatibilitySearchValuesBulkResponse : BaseServiceResponse
    {
    }
}
